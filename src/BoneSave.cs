/*
 * In the editor, fills a name list once with the bones of the SkinnedMeshRenderer on the same
 * object.
 */
using UnityEngine;
using System.Collections.Generic;
   
[ExecuteInEditMode]
public class BoneSave : MonoBehaviour {
	public List<string> list = new List<string>();
	void Start () {
		if (Application.isEditor && list.Count == 0)
		{
			SkinnedMeshRenderer smr = GetComponent<SkinnedMeshRenderer>();
			foreach(Transform t in smr.bones)
			{
				list.Add(t.name);		
			}
		}	
	}
}
