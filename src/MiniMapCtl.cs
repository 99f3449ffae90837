using System.Collections.Generic;
using UnityEngine;

// Play-map minimap: MapCamera looks down on the whole map and draws into MapRenderTex. Each NPC and scene item
// the map was built with gets a mark object named by its kind and id (e.g. NPC_12), kept over it every frame
// until RecycleMinimap or OnNpcDie drops it.
public class MiniMapCtl : SingletonUnity<MiniMapCtl>
{
	private const float MarkHeight = 10f;

	public Texture MapRenderTex;

	public Camera MapCamera;

	private Dictionary<int, Obj> mMarkObjDic = new Dictionary<int, Obj>();

	private Dictionary<int, Transform> mMarkDic = new Dictionary<int, Transform>();

	public void Reset()
	{
		SceneManager sceneManager = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager;
		MapData mapData = sceneManager.CurMapData;
		RenderTexture renderTex = new RenderTexture(mapData.MiniMapSizeX, mapData.MiniMapSizeY, 16);
		MapRenderTex = renderTex;
		MapCamera.targetTexture = renderTex;
		// MapSizeY is in tenths of a metre: from this height the camera's view spans the map.
		MapCamera.transform.position = Vector3.up * (mapData.MapSizeY / 20f / Mathf.Tan(MapCamera.fieldOfView * 0.5f * Mathf.Deg2Rad));
		MapCamera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);

		for (int i = 0; i < sceneManager.CurSceneNpcList.Count; i++)
		{
			AddMark(sceneManager.CurSceneNpcList[i]);
		}
		for (int i = 0; i < sceneManager.CurSceneItemObjList.Count; i++)
		{
			AddMark(sceneManager.CurSceneItemObjList[i]);
		}
		LateUpdate();
	}

	private void AddMark(Obj obj)
	{
		GameObject mark = new GameObject(obj.ObjType + "_" + obj.ID);
		mark.transform.parent = transform;
		mMarkObjDic[obj.ID] = obj;
		mMarkDic[obj.ID] = mark.transform;
	}

	void LateUpdate()
	{
		foreach (KeyValuePair<int, Obj> pair in new List<KeyValuePair<int, Obj>>(mMarkObjDic))
		{
			// An object destroyed without being recycled takes its mark with it.
			if (pair.Value == null)
			{
				RecycleMinimap(pair.Key);
				continue;
			}
			mMarkDic[pair.Key].position = pair.Value.Position + Vector3.up * MarkHeight;
		}
	}

	public void RecycleMinimap(int id)
	{
		Transform mark;
		if (mMarkDic.TryGetValue(id, out mark))
		{
			Destroy(mark.gameObject);
			mMarkDic.Remove(id);
			mMarkObjDic.Remove(id);
		}
	}

	public void OnNpcDie(int id)
	{
		RecycleMinimap(id);
	}
}
