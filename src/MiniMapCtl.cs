using System.Collections.Generic;
using UnityEngine;

// Play-map minimap: the map picture and the ids of the NPCs still marked on it.
public class MiniMapCtl : SingletonUnity<MiniMapCtl>
{
	public Texture MapRenderTex;

	private HashSet<int> mMarkIdSet = new HashSet<int>();

	public void Reset()
	{
		SceneManager sceneManager = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager;
		MapRenderTex = Resources.Load<Texture>("MiniMap/" + sceneManager.CurMapData.MiniMapPic);
		mMarkIdSet.Clear();
		for (int i = 0; i < sceneManager.CurSceneNpcList.Count; i++)
		{
			mMarkIdSet.Add(sceneManager.CurSceneNpcList[i].ID);
		}
	}

	public void RecycleMinimap(int id)
	{
		mMarkIdSet.Remove(id);
	}

	public void OnNpcDie(int id)
	{
		mMarkIdSet.Remove(id);
	}
}
