/*
 * Base class for world-space buttons. It keeps an icon and label beside a target, turned to the
 * camera and scaled by distance, and runs a click callback only once the start tutorial is
 * finished.
 */
using UnityEngine;

public class InSceneIcon : MonoBehaviour
{
    public Transform mCameraTransform;
    public UISprite IconPic;
    public Transform TargetObj;
    public Vector3 DeltaPos;
    public UILabel BtnLabel;

    private DelegateDefine.NoParamDelegate onClickIcon;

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

    public void Reset(Transform target, Vector3 deltaPos, string iconPic, string btnStr,
        DelegateDefine.NoParamDelegate clickIcon, 
        int width=0, int height=0)
    {
        TargetObj = target;
        DeltaPos = deltaPos;

        onClickIcon = clickIcon;

        IconPic.spriteName = iconPic;
        // The pixel-perfect size is applied first, so a width and height given with width above
        // zero override it.
        IconPic.MakePixelPerfect();
        BtnLabel.text = btnStr;

        if (width > 0)
        {
            IconPic.width = width;
            IconPic.height = height;
        }

        // Runs the placement at once so the icon is not drawn at a stale spot for a frame.
        LateUpdate();
    }

    public virtual void OnClickIcon()
    {
        // Clicks are dropped until START_TUTORIAL is finished, and a null callback is skipped.
        if (!SingletonDontDestoryUnity<GameManager>.Instance.IsTutorialFinish(TUTORIAL_TYPE.START_TUTORIAL))
        {
            return;
        }
        if (onClickIcon != null)
        {
            onClickIcon();
        }
    }
	// Update is called once per frame
    void LateUpdate()
    {
        // DeltaPos.y runs along world up, while x and z follow the camera's right and forward. The
        // scale goes from 0.2 up to 1 over ten units of camera distance.
        transform.position = TargetObj.transform.position + Vector3.up*DeltaPos.y + mCameraTransform.rotation * Vector3.right * DeltaPos.x +
                             mCameraTransform.rotation * Vector3.forward * DeltaPos.z;

        transform.localRotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
        var upVec = mCameraTransform.rotation * Vector3.up;
        transform.LookAt(transform.position + mCameraTransform.rotation * Vector3.back, upVec);
        transform.Rotate(Vector3.up * 180);

        var dist = Vector3.Distance(transform.position, mCameraTransform.position);
        transform.localScale = Vector3.Lerp(new Vector3(0.2f, 0.2f, 0.2f), Vector3.one, dist / 10.0f);
    }
}
