/*
 * Plays DataList as a chain of steps: each moves toward TargetPos over UseTime, turns in half a
 * second, cross-fades AnimaName, then schedules the next step after UseTime.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class DoodleAnimaListTool : MonoBehaviour 
{
	public List<AnimaListData> DataList;
	public bool IsLoop = true;

	int mCurIndex;

	void Start()
	{
		mCurIndex = 0;

		PlayAnima ();
	}

	public void PlayAnima()
	{
		if (mCurIndex < DataList.Count)
		{
			AnimaListData data = DataList [mCurIndex];

			transform.DOMove (data.TargetPos, data.UseTime);
			transform.DORotate (data.TargetAngle, 0.5f);
			
			animation.CrossFade (data.AnimaName, 0.3f);

			mCurIndex++;
			// Wrapping restarts the list forever; without it the chain stops once the index
			// reaches Count, and an empty list does nothing.
			if (IsLoop)
			{
				//保证不爆指针;
				mCurIndex = mCurIndex % DataList.Count;
			}
			
			vp_Timer.In (data.UseTime, delegate
			             {
				PlayAnima ();
			});
		}
	}
}

[System.Serializable]
public class AnimaListData
{
	public Vector3 TargetPos;
	public Vector3 TargetAngle;
	public float UseTime;
	public string AnimaName;
}
