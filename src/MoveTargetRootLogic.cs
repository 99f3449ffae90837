/*
 * On-screen goal pointer: ShowMoveTarget sets a transform to follow. Each LateUpdate projects a
 * point 1.5 units above that transform into a 480-unit-high UI space, clamps it inside the screen
 * edges and moves TargetPicRoot there. An optional scene marker is parented to the target, and an
 * optional callback fires once when the main player comes within the given squared distance of
 * that marker.
 */
using UnityEngine;
using static DelegateDefine;

public class MoveTargetRootLogic : UIBase<MoveTargetRootLogic>
{
	public Transform FollowTarget;

	public Transform TargetPicRoot;

	public GameObject MoveTargetObj;

	public UISprite TargetPic;

	int screenWidth;

	Camera mMainCamera;

	NoParamDelegate OnArriveTarget;

	Transform mPlayerPos;

	float mCheckSqrDis;

	int delayCheck;

	void Awake(){
		base.Awake();
		// UI width in the same 480-high units; for example, 1920x1080 gives 853.
		screenWidth = Mathf.RoundToInt(480f * ((float)Screen.width / (float)Screen.height));
		mMainCamera = Camera.main;
		if(ObjManager.Instance.MainPlayer != null){
			mPlayerPos = ObjManager.Instance.MainPlayer.transform;
		}
	}

	public void ShowMoveTarget(Transform target, bool isShowSceneTip = false, NoParamDelegate onArriveTarget = null , float checkSqrDis = 9, bool isShowUITip = true){

		FollowTarget = target;
		if(isShowSceneTip){
			MoveTargetObj.SetActive(true);
			MoveTargetObj.transform.parent = target;
			MoveTargetObj.transform.localPosition = Vector3.zero;
			MoveTargetObj.transform.localRotation = Quaternion.identity; 
			NGUITools.SetLayer(MoveTargetObj,0);
		}else{
			MoveTargetObj.SetActive(false);		
		}

		if(!isShowUITip){
			TargetPic.enabled = false;
		}else{
			TargetPic.enabled = true;		
		}

		if(ObjManager.Instance.MainPlayer != null){
			mPlayerPos = ObjManager.Instance.MainPlayer.transform;
		}
		OnArriveTarget = onArriveTarget;
		mCheckSqrDis = checkSqrDis;
		delayCheck = 0;
		// Running LateUpdate at once places the pointer this frame and counts as the first of the
		// two frames needed before arrival can fire.
		LateUpdate();
	}
	
	public void HideMoveTarget(){
		if(MoveTargetObj != null && MoveTargetObj.activeInHierarchy && gameObject != null && transform != null){
			MoveTargetObj.SetActive(false);
			// Moving the marker back under this object keeps it from staying under the old target
			// and being destroyed along with it.
			MoveTargetObj.transform.parent = transform;
		}
	}
	
	void LateUpdate ()
	{
		if(FollowTarget != null){
			//将3D物体坐标映射到2D UI坐标
			Vector3 FollowTargetPos = mMainCamera.WorldToViewportPoint (FollowTarget.position + Vector3.up * 1.5f);
			Vector3 UIPos = Vector3.zero;
			if(FollowTargetPos.z > 0){
				UIPos = new Vector3 (Mathf.Clamp (FollowTargetPos.x * screenWidth, 10f, screenWidth -10), Mathf.Clamp(FollowTargetPos.y * 480f, 10f, 450f), 0);
			}else{
				// Behind the camera, the viewport x is mirrored and y is pinned to the bottom
				// edge.
				FollowTargetPos.x = 1 - FollowTargetPos.x;
				UIPos = new Vector3 (Mathf.Clamp (FollowTargetPos.x * screenWidth, 10f, screenWidth -10), 10, 0);
			}
			
			// At a side limit the pointer is pushed a further 10 units inward; for example, x
			// clamped to 10 ends at 20.
			if(UIPos.x >= screenWidth - 10){
				TargetPicRoot.transform.localPosition = UIPos + Vector3.left * 10;	
			}else if(UIPos.x <= 10){
				TargetPicRoot.transform.localPosition = UIPos + Vector3.right * 10;		
			}else{
				TargetPicRoot.transform.localPosition = UIPos;	
			}

			if(OnArriveTarget != null){
				delayCheck ++;
				// Distance is measured from MoveTargetObj, which sits on the target only when the
				// scene tip was shown; the default of 9 means within 3 units. The callback is
				// cleared before it runs, so it fires once and may register a new one.
				if(delayCheck >= 2 && Vector3.SqrMagnitude(MoveTargetObj.transform.position - mPlayerPos.position) < mCheckSqrDis){
					NoParamDelegate action = OnArriveTarget;
					OnArriveTarget = null;
					action();
					
				}
			}
		}
	}

}
