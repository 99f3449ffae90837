/*
 * Turns touch deltas into rotation of LookTarget every frame and moves the child camera between
 * this rig and other transforms. UpdateDeltaPos stores scaled deltas, Update applies them, and the
 * Lerp methods reparent and snap the camera.
 */
using UnityEngine;
using DG.Tweening;

public class CameraCtl : SingletonUnity<CameraCtl>
{
    public Transform LookTarget;
    private Transform mCamTrans;

    private float mDeltaX;
    private float mDeltaY;
    // Use this for initialization
    void Start () 
    {
        if (LookTarget == null)
        {
            LookTarget = GameObject.Find("CameraTargetObj").transform;
        }
        mCamTrans = transform.GetChild(0);
	}

    void Update()
    {
        // Deltas are not cleared here, so the last values keep rotating the target each frame;
        // pitch is scaled by 0.2 and roll forced to zero.
        LookTarget.eulerAngles = new Vector3(LookTarget.eulerAngles.x - mDeltaY * 0.2f, LookTarget.eulerAngles.y + mDeltaX, 0);
    }

    public void SetLookAtLerp(Vector3 targetPos, float lerpTime)
    {
        LookTarget.DOLookAt(targetPos, lerpTime);
    }

    public void UpdateDeltaPos(Vector2 pos)
    {
        //确保这个值可以调整灵敏度
        mDeltaX = pos.x * GameDefine.xSensitiveVal[GameSettingData.SensitiveVal];
        // GameSettingData.SensitiveVal indexes both tables, so it must be in range for each.
        mDeltaY = pos.y * GameDefine.ySensitiveVal[GameSettingData.SensitiveVal];
    }

    public void LerpToTarget(Transform target)
    {
        // DOTween.Clear kills every running tween, not only camera ones; the zero-duration tweens
        // then snap the camera to its new parent's origin.
        DOTween.Clear();
        mCamTrans.parent = target;
        mCamTrans.DOLocalMove(Vector3.zero, 0.0f).SetUpdate(true);
        mCamTrans.DOLocalRotateQuaternion(Quaternion.identity, 0.0f).SetUpdate(true); 
    }

    public void LerpBack()
    {
        DOTween.Clear();
        mCamTrans.parent = transform;
        mCamTrans.DOLocalMove(Vector3.zero, 0.0f);
        mCamTrans.DOLocalRotateQuaternion(Quaternion.identity, 0.0f);
    }

}
