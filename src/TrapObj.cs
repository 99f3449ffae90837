/*
 * After ResetTrap, waits armTime seconds, then asks the scene each frame for NPCs within its
 * radius. On the first frame any are found, it damages all of them with its atk, stops and returns
 * itself to the BulletPool; until then it keeps waiting.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrapObj : MonoBehaviour
{
    private float mArmTimeCount;
    private float mRadius;
    private int mAtk;
    private bool mIsWorking;

    public void ResetTrap(Vector3 pos, float armTime, float radius, int atk)
    {
        transform.position = pos;
        mArmTimeCount = armTime;
        mRadius = radius;
        mAtk = atk;
        mIsWorking = true;
    }

    void Update()
    {
        if (!mIsWorking)
        {
            return;
        }
        // The frame that uses up the arming time returns before checking, so a trap never fires on
        // the frame it arms.
        if (mArmTimeCount > 0)
        {
            mArmTimeCount -= Time.deltaTime;
            return;
        }
        List<CharacterRootCtl> targetList = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager.GetNpcInRange(transform.position, mRadius);
        if (targetList != null && targetList.Count > 0)
        {
            for (int i = 0; i < targetList.Count; i++)
            {
                targetList[i].ChangeHpDamage(mAtk);
            }
            mIsWorking = false;
            SingletonUnity<BulletPool>.Instance.RecycleTrap(this);
        }
    }
}
