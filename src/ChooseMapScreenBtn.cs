/*
 * Pins a world-anchored button group to a map object on screen and switches which sub-parts are
 * visible: run button with a value, enter button, countdown, lock and new markers. Reset binds the
 * follow target and click callbacks and hides every part. The Update* methods then show the wanted
 * state. LateUpdate projects the target each frame into a UI space 480 units high. A single
 * tutorial callback can be registered and fires at most once.
 */
using UnityEngine;

public class ChooseMapScreenBtn : MonoBehaviour {

   protected TutorialManager.OnClickTutorialBtn mOnClickTutorialBtn;
    
    public Transform FollowTarget;
    public Transform RootObj;

    public GameObject RunBtnRoot;
    public UILabel RunBtnLabel;

	public GameObject EnterBtnRoot;

    public GameObject RestTimeRoot;
    public UILabel RestTimeLabel;

	public GameObject LockPicRoot;
	public GameObject NewPicRoot;

    public float DeltaPos;

    DelegateDefine.NoParamDelegate onClickRunBtn;
	DelegateDefine.NoParamDelegate onClickEnterBtn;

    private Camera mMainCamera;
    
    private float screenWidth ;

    public void RegisterTutorialEvent(TutorialManager.OnClickTutorialBtn tutorialEvent)
    {
        mOnClickTutorialBtn = tutorialEvent; 
    }
    
    protected void CheckTutorialEvent(TUTORIAL_STEP targetStep)
    {
        if (mOnClickTutorialBtn != null && TutorialManager.CurStep == targetStep)
        {
            // The field is cleared before the call, so the callback fires once; if it registers a
            // new callback during the call, that one is kept.
            TutorialManager.OnClickTutorialBtn tempEvent = mOnClickTutorialBtn;
            mOnClickTutorialBtn = null;
            tempEvent(false);
        }
    }
    
    public void ClearTutorialEvent()
    {
        mOnClickTutorialBtn = null;
    }
    
    void Awake()
    {
        // Setup runs in Awake, so the camera and the scaled width are ready before Reset or the
        // first LateUpdate.
        Init ();
    }

    void Init()
    {
        if (mMainCamera == null)
        {
            mMainCamera = Camera.mainCamera;
        }
        // Width of a UI space fixed at 480 high: 1920x1080 gives round(480 * 1.778) = 853.
        screenWidth = Mathf.RoundToInt( 480 * ((float)Screen.width / (float)Screen.height)); 
    }

    public void Reset(Transform target,DelegateDefine.NoParamDelegate clickRunBtn,DelegateDefine.NoParamDelegate clickEnterBtn)
    {
        FollowTarget = target;
		onClickRunBtn = clickRunBtn;
		onClickEnterBtn = clickEnterBtn;

        NGUITools.SetActive (RestTimeRoot, false);
		NGUITools.SetActive(EnterBtnRoot,false);
		NGUITools.SetActive (RunBtnRoot, false);
		NGUITools.SetActive (NewPicRoot, false);
		NGUITools.SetActive (LockPicRoot, false);
        // Positions the button at once, so it doesn't show at its old spot for a frame before the
        // next LateUpdate.
        LateUpdate ();
    }

	public void UpdateLockPic(bool isActive)
	{
		NGUITools.SetActive (LockPicRoot, isActive);
	}

	public void UpdateNewPic(bool isActive)
	{
		NGUITools.SetActive (NewPicRoot, isActive);
	}

	public void HideBtn()
	{
		NGUITools.SetActive(EnterBtnRoot,false);
		NGUITools.SetActive(RunBtnRoot,false);
        NGUITools.SetActive (RestTimeRoot, false);
	}

	public void UpdateBtn(bool isRun,int val)
	{
        NGUITools.SetActive (RestTimeRoot, false);
		// isRun false shows only the enter button; true shows the run button labelled with val.
		if(isRun == false)
		{
			NGUITools.SetActive(RunBtnRoot,false);
			NGUITools.SetActive(EnterBtnRoot,true);
		}
		else
		{
			NGUITools.SetActive(RunBtnRoot,true);
			NGUITools.SetActive(EnterBtnRoot,false);
			RunBtnLabel.text = string.Format("{0}",val);
		}
	}

    public void UpdateTimeLabel( int restTime )
    {
        NGUITools.SetActive(RunBtnRoot,false);
        NGUITools.SetActive(EnterBtnRoot,false);

        // Activating only when inactive avoids re-toggling the countdown on every per-tick call.
        if (RestTimeRoot.activeInHierarchy == false)
        {
            NGUITools.SetActive(RestTimeRoot, true);
        }

        RestTimeLabel.text = TimeTools.GetMinSecStr(restTime);
    }

	public void OnClickRunBtn()
	{
		if(onClickRunBtn != null)
		{
			onClickRunBtn();
		}
	}

	public void OnClickEnterBtn()
	{
		if(onClickEnterBtn != null)
		{
			onClickEnterBtn();
		}
	}

    void LateUpdate()
    {
        if (FollowTarget != null)
        {
            // DeltaPos raises the anchor point along world up before projecting, so the button
            // sits above the object.
            Vector3 result = mMainCamera.WorldToViewportPoint(FollowTarget.position + Vector3.up * DeltaPos);

            // Viewport 0..1 is scaled to the 480-high space: viewport (0.5, 0.5) on a 853-wide
            // space becomes (426.5, 240).
            RootObj.transform.localPosition = new Vector3(result.x * screenWidth, result.y * 480, 0);
        }
    }

}
