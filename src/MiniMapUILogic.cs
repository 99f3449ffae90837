/*
 * Minimap panel: Reset shows the current map name and builds a single textured quad on MapPicObj.
 * UpdateTexture then points the quad's material at MiniMapCtl's render texture. Reset has to run
 * first because it caches the mesh and the material.
 */
using UnityEngine;

public class MiniMapUILogic : UIBase<MiniMapUILogic> {

	public GameObject MapPicObj;

	private Mesh mMapMesh;

	private Material mMapMat;

	public float MapSize;
	
	public UILabel MapNameLabel;
	
	public void Reset(){
		MapNameLabel.text = GameManager.Instance.CurSceneManager.CurMapData.Name;
		MeshFilter filter = MapPicObj.GetComponent<MeshFilter>();
		if(filter.mesh == null){
			filter.mesh = new Mesh();
		} 
		mMapMesh = filter.mesh;
		mMapMat = MapPicObj.renderer.sharedMaterial;
		GenerateMesh();
	}

	public void UpdateTexture(){
		// Setting the texture on sharedMaterial changes every renderer that uses this material.
		mMapMat.SetTexture("_MainTex",MiniMapCtl.Instance.MapRenderTex);
	}
	
	private void GenerateMesh(){
		mMapMesh.Clear();
		Vector3[] vertices = new Vector3[4];
		int[] triangles = new int[6];
		Vector3[] normals = new Vector3[4];
		Vector2[] uv = new Vector2[4];
		
		// The quad's top-right corner sits at this transform's localPosition and spans MapSize
		// left and down. With MapSize 100 at (0,0), it runs from (-100,-100) to (0,0).
		float halfMapSize = MapSize/2;
		vertices[0] = new Vector3(transform.localPosition.x - 2 * halfMapSize,transform.localPosition.y -  2 * halfMapSize,0);
		vertices[1] = new Vector3(transform.localPosition.x ,transform.localPosition.y - 2 * halfMapSize,0);
		vertices[2] = new Vector3(transform.localPosition.x ,transform.localPosition.y,0);
		vertices[3] = new Vector3(transform.localPosition.x- 2 * halfMapSize,transform.localPosition.y,0);
		mMapMesh.vertices = vertices;
		
		// Both triangles wind clockwise as seen from the negative z side, which matches the
		// normals. The UVs stretch the whole texture once over the quad.
		triangles[0] = 0;triangles[1]=2;triangles[2]=1;triangles[3]=0;triangles[4]=3;triangles[5]=2;
		mMapMesh.triangles = triangles;
		
		normals[0] = -Vector3.forward;
		normals[1] = -Vector3.forward;
		normals[2] = -Vector3.forward;
		normals[3] = -Vector3.forward;
		mMapMesh.normals = normals;
		
		uv[0] = new Vector2(0f,0f);
		uv[1] = new Vector2(1f,0f);
		uv[2] = new Vector2(1f,1f);
		uv[3] = new Vector2(0f,1f);
		mMapMesh.uv = uv;
	}

}
