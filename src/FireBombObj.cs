/*
 * Throws a fire bomb along an arc to a target, then leaves a burning zone that damages the main
 * player. ResetLogicFireBomb sets up the flight and reactivates the pooled object. Update moves
 * the bomb along the arc and switches to burning on landing. While burning, it deals damage at
 * intervals while the player stands in range, and at the end it deactivates the bomb and returns
 * it to the BulletPool.
 */
using UnityEngine;

public class FireBombObj : MonoBehaviour
{
    private float mMoveTime;
    private Vector3 mStartPos;
    private Vector3 mTargetPos;
    private float mMoveTimeCount;
    private float bVal;
    private float cVal;
    private Vector3 mHorDir;
    private bool mIsMoving;

    private int mAtk;
    private int mNpcId;
    private float mBurningTime;
    private float mBurningTimeCount;

    public ParticleSystem BurningEffect;
    public ParticleSystem ExplosionEffect;
    public GameObject MeshObj;
    public ParticleSystem TrailEffect;
    private bool mBurningFlag;
    private MainPlayerCtl mMainPlayer;
    private float mInCircleTimeCount;
    private float mBurningRange;

    public void ResetLogicFireBomb(Vector3 startPos, Vector3 targetPos, float burningRange, float burningTime, int atk, int npcId, float speed=20f)
    {
        mStartPos = startPos;
        mTargetPos = targetPos;
        mMoveTimeCount = 0;
        var deltaY = mTargetPos.y - mStartPos.y;
        // Chosen so the height curve g*s^2 + 2*g*b*s used in Update equals deltaY at s = 1. For
        // example, deltaY 0 with g -9.81 gives b = -0.5, and the peak is 2.45 above the start at
        // half the flight.
        bVal = (deltaY - Physics.gravity.y) / (2 * Physics.gravity.y);
        cVal = -Physics.gravity.y*bVal*bVal;
        mHorDir = targetPos - startPos;
        var dist = mHorDir.magnitude;
        mMoveTime = dist/speed;
        mHorDir = mHorDir - Vector3.up*mHorDir.y;
        transform.position = startPos;
        gameObject.SetActive(true);
        mIsMoving = true;

        mBurningTime = burningTime;
        mAtk = atk;
        mNpcId = npcId;

        BurningEffect.gameObject.SetActive(false);
        ExplosionEffect.gameObject.SetActive(false);

        mBurningFlag = false;

        mMainPlayer = Singleton<ObjManager>.Instance.MainPlayer;
        mBurningTimeCount = 0;
        // Starting at 0.5 lets the first hit come 0.5 s sooner than later hits, which each wait a
        // full FireBombAttackInterval.
        mInCircleTimeCount = 0.5f;
        mBurningRange = burningRange;

        MeshObj.SetActive(true);
        TrailEffect.Clear();
        TrailEffect.Play();
    }

    // Update is called once per frame
    void Update ()
    {
        if (mIsMoving)
        {
            mMoveTimeCount += Time.deltaTime;
            var scale = mMoveTimeCount/mMoveTime;
            var yOffset = Physics.gravity.y*(scale + bVal)*(scale + bVal) - Physics.gravity.y*bVal*bVal;
            var horOffset = Vector3.Lerp(Vector3.zero, mHorDir, scale);
            transform.position = horOffset + Vector3.up*yOffset + mStartPos;
            // The bomb bursts where it is once 95% of the flight time has passed, a little short
            // of the target point.
            if (scale > 0.95f)
            {
                mIsMoving = false;

                ExplosionEffect.gameObject.SetActive(true);
                ExplosionEffect.Play();
                BurningEffect.gameObject.SetActive(true);
                BurningEffect.Play();

                mBurningFlag = true;
                MeshObj.SetActive(false);
            }
        }
        if (mBurningFlag)
        {
            mBurningTimeCount += Time.deltaTime;
            if (Vector3.Distance(mMainPlayer.Position, transform.position) < mBurningRange)
            {
                mInCircleTimeCount += Time.deltaTime;
                if (mInCircleTimeCount > GameDefine.FireBombAttackInterval)
                {
                    mInCircleTimeCount = 0;
                    mMainPlayer.FireHitDamage(mAtk, mNpcId);
                }
            }
            else
            {
                // Leaving the range resets the count, so a player who re-enters waits a full
                // interval before the next hit.
                mInCircleTimeCount = 0;
            }
            if (mBurningTimeCount > mBurningTime)
            {
                mBurningFlag = false;
                gameObject.SetActive(false);
                SingletonUnity<BulletPool>.Instance.RecycleFireBomb(this);
            }
        }
    }
}
