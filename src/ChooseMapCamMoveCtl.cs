/*
 * Moves the camera over the map in one of two modes, chosen by mIsMoving. Move sets a per-frame
 * velocity that Update adds to the position, clamps to the bounds and decays to zero. MoveTo
 * starts a one-second glide to a target. Drag input is ignored until the glide ends, and then an
 * optional callback fires once.
 */
using UnityEngine;
public class ChooseMapCamMoveCtl :SingletonUnity<ChooseMapCamMoveCtl>
{
    public float XMax = 0f; //x the max range that camera can move
    public float XMin = 0f; //x the min range that camera can move
    /// <summary>
    /// Despite the Y names, YMin and YMax clamp the world z axis.
    /// </summary>
    public float YMax = 0f; //z the max range that camera can move
    public float YMin = 0f; //z the min range that camera can move

    private Vector3 mMoveSpeed = new Vector3();
    public Vector3 MoveSpeed
    {
        get { return mMoveSpeed; }
        set { mMoveSpeed = value; }
    }

    private bool mIsMoving = false;
    private Vector3 mMoveTarget = new Vector3();
    private float mAutoMoveTime = 0;
    /// <summary>
    /// While a glide runs, this input is dropped; otherwise it replaces the velocity and restarts
    /// the decay.
    /// </summary>
    public void Move(Vector2 delta)
    {
        if (mIsMoving == false)
        {
            mIsMoving = false;
            mMoveTime = 0;
            mMoveSpeed = new Vector3(delta.x, 0, delta.y);
            mOnMove = null;
        }
    }

    private DelegateDefine.NoParamDelegate mOnMove = null;

    public void MoveTo(Vector3 moveTarget, DelegateDefine.NoParamDelegate onMove = null)
    {
        mIsMoving = true;
        mMoveTarget = moveTarget;
        mAutoMoveTime = 1f;
        mMoveSpeed = Vector3.zero;
        mOnMove = onMove;
    }
    float mMoveTime = 0f;
    void Update()
    {
        if (mIsMoving == false)
        {
            if (mMoveSpeed.sqrMagnitude > 0)
            {
                transform.position = transform.position + mMoveSpeed;
                if (transform.position.x < XMin)
                {
                    transform.position = new Vector3(XMin, transform.position.y, transform.position.z);
                }
                else if (transform.position.x > XMax)
                {
                    transform.position = new Vector3(XMax, transform.position.y, transform.position.z);
                }

                if (transform.position.z < YMin)
                {
                    transform.position = new Vector3(transform.position.x, transform.position.y, YMin);
                }
                else if (transform.position.z > YMax)
                {
                    transform.position = new Vector3(transform.position.x, transform.position.y, YMax);
                }

                // Lerp clamps its factor to 0..1, so the decay grows stronger each frame. With
                // mMoveTime rising by half of deltaTime, the velocity reaches zero after about two
                // seconds.
                mMoveSpeed = Vector3.Lerp(mMoveSpeed, Vector3.zero, mMoveTime);
                mMoveTime += Time.deltaTime/2;
            }
        }
        else
        {
            mAutoMoveTime -= Time.deltaTime;
            // mAutoMoveTime falls from 1 toward 0, so each frame blends further toward the target.
            // At or below 0 the clamped factor puts the camera exactly on the target. Bounds are
            // not applied here.
            transform.position = Vector3.Lerp(mMoveTarget, transform.position, mAutoMoveTime);
            if (mAutoMoveTime <= 0)
            {
                mIsMoving = false;
                if (mOnMove != null)
                { 
                    mOnMove();
                    mOnMove = null;
                }
            }
        }
    }
}
