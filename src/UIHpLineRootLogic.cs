/*
 * Hands out health bars from a pool, cloning the first enabled bar whenever the disabled list is
 * empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIHpLineRootLogic : SingletonUnity<UIHpLineRootLogic>
{
	public List<UIHpLineLogic> EnableHpLineList;
	public List<UIHpLineLogic> DisableHpLineList;

	public UIHpLineLogic GetHpLine()
	{
		if(DisableHpLineList.Count == 0)
		{
			// Needs at least one entry in EnableHpLineList; the clone shares its parent and gets
			// zero position and unit scale.
			GameObject AddObj = Instantiate(EnableHpLineList[0].gameObject);
			AddObj.transform.parent = EnableHpLineList[0].transform.parent;
			AddObj.transform.localPosition = Vector3.zero;
			AddObj.transform.localScale = Vector3.one;
			DisableHpLineList.Add(AddObj.GetComponent<UIHpLineLogic>());
		}
		UIHpLineLogic item = DisableHpLineList[0];
		DisableHpLineList.RemoveAt(0);
		EnableHpLineList.Add(item);
		return item;
	}
}
