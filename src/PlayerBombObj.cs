/*
 * Drives one pooled thrown bomb. ResetLogicPlayerBomb arms it. Update then flies it on a ballistic
 * arc for mMoveTime seconds and holds it at the target until the timer reaches mExploreTime.
 * Explode then damages every NPC that GetNpcInRange returns around the target and plays the
 * effect. The timer restarts at the blast, and the exploded branch later hands the bomb back to
 * BulletPool.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerBombObj : MonoBehaviour
{
    public ParticleSystem ExplosionEffect;
    public GameObject MeshObj;

    private Vector3 mStartPos;
    private Vector3 mTargetPos;
    private Vector3 mVelocity;
    private float mRadius;
    private float mExploreTime;
    private float mMoveTime;
    private int mAtk;
    private float mTimeCount;
    private bool mIsExploded;

    public void ResetLogicPlayerBomb(Vector3 startPos, Vector3 targetPos, Vector3 velocity, float radius, float exploreTime, int atk, float moveTime)
    {
        mStartPos = startPos;
        mTargetPos = targetPos;
        mVelocity = velocity;
        mRadius = radius;
        mExploreTime = exploreTime;
        mAtk = atk;
        mMoveTime = moveTime;
        mTimeCount = 0;
        mIsExploded = false;
        transform.position = startPos;
        MeshObj.SetActive(true);
        ExplosionEffect.gameObject.SetActive(false);
    }

    void Update()
    {
        mTimeCount += Time.deltaTime;
        if (mIsExploded)
        {
            // 爆炸特效播放1秒后回收
            if (mTimeCount > 1)
            {
                SingletonUnity<BulletPool>.Instance.RecyclePlayerBomb(this);
            }
            return;
        }
        if (mTimeCount < mMoveTime)
        {
            // Projectile formula p0 + v t + g t²/2. With the default gravity of -9.81, at t = 1
            // the bomb sits 4.905 below the straight-line path.
            transform.position = mStartPos + mVelocity * mTimeCount + Physics.gravity * mTimeCount * mTimeCount / 2;
            return;
        }
        // After the flight the bomb is pinned at the target, whatever point the arc reached. If
        // mExploreTime is not above mMoveTime, it blows up in the same frame.
        transform.position = mTargetPos;
        if (mTimeCount >= mExploreTime)
        {
            Explode();
        }
    }

    private void Explode()
    {
        mIsExploded = true;
        // The exploded branch of Update reuses the timer, so the recycle delay counts from the
        // blast, not from the launch.
        mTimeCount = 0;
        MeshObj.SetActive(false);
        ExplosionEffect.gameObject.SetActive(true);
        ExplosionEffect.Play();
        List<CharacterRootCtl> targetList = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager.GetNpcInRange(mTargetPos, mRadius);
        if (targetList != null)
        {
            for (int i = 0; i < targetList.Count; i++)
            {
                targetList[i].ChangeHpDamage(mAtk);
            }
        }
    }
}
