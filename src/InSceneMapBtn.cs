/*
 * Map-location button built on InSceneIcon. It shows one of four states: a Run button with a cost,
 * an Enter button, a rest countdown, or nothing, plus lock and new badges. Reset hides every part.
 * The caller then picks a state through UpdateBtn, UpdateTimeLabel or HideBtn, and a click runs
 * whichever callback matches the visible button.
 */
using UnityEngine;

public class InSceneMapBtn : InSceneIcon
{
    public GameObject RunBtnRoot;
    public UILabel RunBtnLabel;

    public GameObject EnterBtnRoot;

    public GameObject RestTimeRoot;
    public UILabel RestTimeLabel;

    public GameObject LockPicRoot;

    public GameObject NewPicRoot;

    private DelegateDefine.NoParamDelegate onClickRunBtn;
    private DelegateDefine.NoParamDelegate onClickEnterBtn;

    void Awake()
    {
        Init();
    }

    private void Init()
    {
        if (mCameraTransform == null)
        {
            mCameraTransform = Camera.mainCamera.transform;
        }
    }

    /// <summary>
    /// Only the run and enter callbacks are stored here; the base click callback and icon sprite
    /// are not set.
    /// </summary>
    public void Reset(Transform target, Vector3 deltaPos, 
        DelegateDefine.NoParamDelegate clickRunBtn, DelegateDefine.NoParamDelegate clickEnterBtn)
    {
        TargetObj = target;
        DeltaPos = deltaPos;

        onClickRunBtn = clickRunBtn;
        onClickEnterBtn = clickEnterBtn;

        NGUITools.SetActive(RestTimeRoot, false);
        NGUITools.SetActive(EnterBtnRoot, false);
        NGUITools.SetActive(RunBtnRoot, false);
        NGUITools.SetActive(NewPicRoot, false);
        NGUITools.SetActive(LockPicRoot, false);

        Update();
    }

    public void UpdateLockPic(bool isActive)
    {
        NGUITools.SetActive(LockPicRoot, isActive);
    }

    public void UpdateNewPic(bool isActive)
    {
        NGUITools.SetActive(NewPicRoot, isActive);
    }

    public void HideBtn()
    {
        NGUITools.SetActive(EnterBtnRoot, false);
        NGUITools.SetActive(RunBtnRoot, false);
        NGUITools.SetActive(RestTimeRoot, false);
    }

    /// <summary>
    /// The countdown is always hidden. When isRun is true, Run is shown labelled with val (val 5
    /// gives "Run -5"); otherwise Enter is shown.
    /// </summary>
    public void UpdateBtn(bool isRun, int val)
    {
        NGUITools.SetActive(RestTimeRoot, false);
        if (!isRun)
        {
            NGUITools.SetActive(RunBtnRoot, false);
            NGUITools.SetActive(EnterBtnRoot, true);
        }
        else
        {
            NGUITools.SetActive(RunBtnRoot, true);
            NGUITools.SetActive(EnterBtnRoot, false);
            RunBtnLabel.text = string.Format("Run -{0}", val);
        }
    }

    public void UpdateTimeLabel(int restTime)
    {
        NGUITools.SetActive(RunBtnRoot, false);
        NGUITools.SetActive(EnterBtnRoot, false);

        // Activating the root only when it is hidden avoids toggling it on every countdown tick.
        if (!RestTimeRoot.activeInHierarchy)
        {
            NGUITools.SetActive(RestTimeRoot, true);
        }

        RestTimeLabel.text = TimeTools.GetMinSecStr(restTime);
    }

    /// <summary>
    /// This override does not call the base handler, so the tutorial check does not apply here. Run
    /// takes priority if both buttons are shown, and a click during the countdown or with
    /// everything hidden does nothing.
    /// </summary>
    public override void OnClickIcon()
    {
        if (RunBtnRoot.activeInHierarchy)
        {
            if (onClickRunBtn != null)
            {
                onClickRunBtn();
            }
        }
        else if (EnterBtnRoot.activeInHierarchy)
        {
            if (onClickEnterBtn != null)
            {
                onClickEnterBtn();
            }
        }     
    }

    // Update is called once per frame
    void Update()
    {
        // Runs each frame to keep the button beside its target, parallel to the screen, and scaled
        // from 0.2 to 1 over ten units of camera distance.
        transform.position = TargetObj.transform.position + Vector3.up * DeltaPos.y + mCameraTransform.rotation * Vector3.right * DeltaPos.x +
                             mCameraTransform.rotation * Vector3.forward * DeltaPos.z;

        transform.localRotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
        var upVec = mCameraTransform.rotation * Vector3.up;
        transform.LookAt(transform.position + mCameraTransform.rotation * Vector3.back, upVec);
        transform.Rotate(Vector3.up * 180);

        var dist = Vector3.Distance(transform.position, mCameraTransform.position);
        transform.localScale = Vector3.Lerp(new Vector3(0.2f, 0.2f, 0.2f), Vector3.one, dist / 10.0f);
    }
}
