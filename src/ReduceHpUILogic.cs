/*
 * Pools floating numbers in a UI space 480 units high: ShowReduceHp maps a world point into it,
 * then reuses a disabled line or clones an active one, and RecycleLine moves a line back. Reset
 * caches the camera and width, so it must run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReduceHpUILogic : UIBase<ReduceHpUILogic>
{
	public List<ReduceHpLine> DisableHpLineList;
	public List<ReduceHpLine> EnableHpLineList;

	private Camera mMainCamera;
	private int screenWidth;

	public void Reset()
	{
		mMainCamera = Camera.main;
		// Width keeps the screen aspect at height 480, e.g. 1920x1080 gives round(853.33) = 853.
		screenWidth = Mathf.RoundToInt(480f * ((float)Screen.width / (float)Screen.height));
		for(int i=0;i<DisableHpLineList.Count;i++)
			DisableHpLineList[i].gameObject.SetActive(false);
	}
	public void ShowReduceHp(Vector3 pos, int num)
	{
		Vector3 viewPos = mMainCamera.WorldToViewportPoint(pos);
		// Viewport 0..1 is scaled into that space and clamped 30 units from the sides and 10 from
		// top and bottom.
		Vector3 ReducePos = new Vector3(Mathf.Clamp(viewPos.x * screenWidth, 30, (screenWidth - 30)), Mathf.Clamp(viewPos.y * 480, 10, 470), 0);
		ReduceHpLine line = null;
		if(DisableHpLineList.Count > 0)
		{
			line = DisableHpLineList[0];
			DisableHpLineList.RemoveAt(0);
		}
		else
		{
			GameObject AddObj = Instantiate(EnableHpLineList[0].gameObject);
			AddObj.transform.parent = EnableHpLineList[0].transform.parent;
			AddObj.transform.localScale = Vector3.zero;
			AddObj.transform.localPosition = Vector3.zero;
			AddObj.transform.localRotation = Quaternion.identity;
			line = AddObj.GetComponent<ReduceHpLine>();
		}
		line.gameObject.SetActive(true);
		EnableHpLineList.Add(line);
		line.Reset(ReducePos, num);
	}

	public void RecycleLine(ReduceHpLine hpLine)
	{
		hpLine.gameObject.SetActive(false);
		EnableHpLineList.Remove(hpLine);
		DisableHpLineList.Add(hpLine);
	}
}
