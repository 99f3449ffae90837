/*
 * Health bar that follows a world transform: UpdateHPLine shows it and restarts a 3-second timer,
 * and LateUpdate keeps it 2.1 units above the target in a UI space 480 units high until the timer
 * runs out and hides it.
 */
using UnityEngine;

public class UIHpLineLogic : MonoBehaviour 
{
	public Transform FollowTarget;

	public Transform RootObj;

	private Camera mMainCamera;
	private float DeltaPos = 2.1f;
	private float screenWidth;
	private float HP_SHOW_TIME = 3;
	public Transform TargetObj;
	public HpLineLogic HpLine;
	private float mShowTimeCount = 0;

	void Awake()
	{
		Init();
	}

	private void Init()
	{
		if (mMainCamera == null)
		{
			mMainCamera = Camera.mainCamera;
		}
		screenWidth = Mathf.RoundToInt(480f * ((float)Screen.width / (float)Screen.height));
	}

	public void Reset(Transform target)
	{
		FollowTarget = target;
	}

	void LateUpdate()
	{
		if(mShowTimeCount > 0)
		{
			if (FollowTarget != null)
			{
					// Placed in LateUpdate so the target's movement for this frame is already
					// applied.
					Vector3 viewPos = mMainCamera.WorldToViewportPoint(FollowTarget.position + Vector3.up * DeltaPos);
					Vector3 Pos = Vector3.zero;
					Pos = new Vector3(viewPos.x * screenWidth, viewPos.y * 480, 0);
					RootObj.transform.localPosition = Pos;
			}
			// Scaled time, so the bar stays up while the game is paused.
			mShowTimeCount -= Time.deltaTime;
			if(mShowTimeCount <= 0)
			{
				NGUITools.SetActive(this.gameObject, false);
			}
		}
	}

	public void UpdateHPLine(float newVal, float curVal)
	{
		NGUITools.SetActive(this.gameObject, true);
		mShowTimeCount = HP_SHOW_TIME;
		HpLine.UpdateHp(newVal, curVal);
	}
}
