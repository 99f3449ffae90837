/*
 * Makes this object trail a target found by name, holding the offset and turn it had from the
 * target when first found, both in the target's frame, so it turns with the target. LateUpdate
 * eases position, rotation and offset scale towards that goal each frame, while ResetPos jumps
 * there at once. mViewScale multiplies the offset, so a value of 2 doubles the distance.
 */
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
    public string FollowTargetName = "CameraTargetObj";
    private Transform mFollowTarget;
    public float Damping = 10f;
    public float mViewScale = 1f;
    public float targetScale = 1f;

    private bool mIsInit;
    private Vector3 mPosOffset;
    private Quaternion mRotOffset;

    // 记录与目标的相对位置与朝向，之后按此跟随
    private bool CheckInit()
    {
        if (mFollowTarget == null)
        {
            // GameObject.Find sees only active objects; until one with this name exists, ResetPos
            // and LateUpdate do nothing.
            GameObject target = GameObject.Find(FollowTargetName);
            if (target == null)
            {
                return false;
            }
            mFollowTarget = target.transform;
        }
        if (!mIsInit)
        {
            mIsInit = true;
            Quaternion inverse = Quaternion.Inverse(mFollowTarget.rotation);
            mPosOffset = inverse * (transform.position - mFollowTarget.position);
            mRotOffset = inverse * transform.rotation;
        }
        return true;
    }

    public void ResetPos()
    {
        if (CheckInit())
        {
            mViewScale = targetScale;
            transform.position = GetTargetPos();
            transform.rotation = mFollowTarget.rotation * mRotOffset;
        }
    }

    private Vector3 GetTargetPos()
    {
        return mFollowTarget.position + mFollowTarget.rotation * mPosOffset * mViewScale;
    }

    void LateUpdate()
    {
        if (!CheckInit())
        {
            return;
        }
        // Damping 10 at 60 fps gives t near 0.17 per frame; at 10 fps or slower t reaches 1 and
        // the object snaps to the goal.
        float t = Mathf.Clamp01(Damping * Time.deltaTime);
        mViewScale = Mathf.Lerp(mViewScale, targetScale, t);
        transform.position = Vector3.Lerp(transform.position, GetTargetPos(), t);
        transform.rotation = Quaternion.Slerp(transform.rotation, mFollowTarget.rotation * mRotOffset, t);
    }
}
