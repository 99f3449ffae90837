/*
 * Launches a missile as a physics body and damages the main player on a fast enough hit.
 * ResetPhysicsMissile aims at a target and hands off to ResetPhysicsMissile2, which turns on
 * gravity and sets the launch velocity. The collision handler applies damage at most once per
 * launch.
 */
using UnityEngine;

public class MissileObj : MonoBehaviour {

    private MISSILE_TYPE mMissileType;
    public MISSILE_TYPE MissileType
    {
        get { return mMissileType; }
    }

    private float mSpeed;
    private Vector3 StartDir;

    private float mMoveTime;
    private Vector3 mStartPos;
    private Vector3 mTargetPos;
    private float mMoveTimeCount;
    private float bVal;
    private float cVal;
    private Vector3 mHorDir;

    private Rigidbody mRigidbody;

    private bool mIsMoving;

    private bool mHitFlag;

    private int mAtk;
    private int mNpcId;

    void Awake()
    {
        mRigidbody = this.rigidbody;
    }

    public void ResetPhysicsMissile(Vector3 startPos, Vector3 targetPos, float speed, int atk, int npcId)
    {
        // Adding 0.2 up before normalizing tilts the launch slightly upward, since gravity pulls
        // the missile down during flight.
        var tarDir = (targetPos - startPos +Vector3.up*0.2f).normalized;
        ResetPhysicsMissile2(startPos, tarDir, speed, atk, npcId);
    }

    public void ResetPhysicsMissile2(Vector3 startPos, Vector3 dir, float speed, int atk, int npcId)
    {
        mRigidbody.isKinematic = false;
        mRigidbody.useGravity = true;
        transform.position = startPos;

        mStartPos = startPos;
        mSpeed = speed;
        mRigidbody.velocity = dir*speed;

        mHitFlag = false;

        mAtk = atk;
        mNpcId = npcId;
    }

    void OnCollisionEnter(Collision other)
    {
        // A sqrMagnitude below 100 means a speed under 10 units per second, so slow or rolling
        // missiles do no damage.
        if (mRigidbody.velocity.sqrMagnitude < 100f)
            return;
        var colObject = other.gameObject;
        if (colObject.layer == (int)GAMELAYER.Player)
        {
            if (mHitFlag == false)
            {
                var mainPlayer = Singleton<ObjManager>.Instance.MainPlayer;
                mainPlayer.ChangeHpDamage(mAtk, mNpcId);
                mHitFlag = true;
            }            
        }
    }
}
