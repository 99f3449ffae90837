/*
 * Warms the main player once per second while they stand within 3 units of the fire, calling
 * BreakCold and keeping IsNearFire in step; Reset must run before Update so mMainPlayer is set.
 */
using UnityEngine;

public class SceneFireObj : BuildingItemObj
{
    MainPlayerCtl mMainPlayer;

    float checkTime = 0;

    bool mIsPlayerNear = false;

    public override void Reset(SceneItemGameData data)
    {
        base.Reset(data);

        mMainPlayer = Singleton<ObjManager>.Instance.MainPlayer;
    }

    void Update()
    {
        checkTime += Time.deltaTime;
        if (checkTime > 1)
        {
            // Subtracting rather than zeroing keeps the leftover time, so checks stay one second
            // apart.
            checkTime -= 1;
            if (Vector3.SqrMagnitude(transform.position - mMainPlayer.transform.position) < 3 * 3)
            {
                mMainPlayer.BreakCold();

                mIsPlayerNear = true;
                mMainPlayer.PlayerData.IsNearFire = true;
            }
            else if (mIsPlayerNear)
            {
                mIsPlayerNear = false;
                mMainPlayer.PlayerData.IsNearFire = false;
            }
        }
    }
}
