/*
 * Once, in the editor, lists this object and all its children, inactive ones included. Elsewhere,
 * or once the list is filled, indexes that list by name.
 */
using UnityEngine;
using System.Collections.Generic;
   
[ExecuteInEditMode]
public class TransDicts : MonoBehaviour {
	public List<Transform> boneList = new List<Transform>();
	public Dictionary<string, Transform> TransDict = new Dictionary<string, Transform>();
	void Awake () {
		if (Application.isEditor && boneList.Count == 0)
		{
			Transform[] ts = this.transform.gameObject.GetComponentsInChildren<Transform>(true);
			for (int i=0;i<ts.Length;i++)
			{
				boneList.Add(ts[i]);
			}
		}
		else
		{
			// A duplicate name keeps the last transform of that name in the list.
			if(TransDict.Count==0)
			{
				for (int i=0;i<boneList.Count;i++)
				{
					TransDict[boneList[i].name] = boneList[i];
				}
			}
		}
	}
}
