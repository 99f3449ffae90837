/*
 * Runs an NPC's behaviour each frame with two modes, chasing the main player or wandering near its
 * birth position. ResetAI must run first: it binds the NPCCtl and the AI row, and until a row is
 * found Update does nothing. Being hit sets the chase flag through the OnBeaton callback. While
 * chasing, the NPC keeps casting its first enabled skill. Chasing ends when the player dies or the
 * NPC strays too far from home, and then it walks back to its birth position.
 */
using UnityEngine;

public class AILogic : MonoBehaviour
{
    private NPCCtl mNpc;
    private AIData mAIData;
    private bool mIsChasing;
    private float mWanderTimeCount;

    public void ResetAI(string aiName, int aiId, string aiParam)
    {
        mNpc = GetComponent<NPCCtl>();
        mAIData = DataManager.GetAIDataById(aiId);
        mIsChasing = false;
        // The first wander waits a random time between 0 and WanderInterval, so NPCs reset
        // together do not all move on the same frame.
        mWanderTimeCount = mAIData == null ? 0 : Random.Range(0, mAIData.WanderInterval);
        // Removing the handler before adding it keeps repeated ResetAI calls from stacking
        // OnBeaton.
        mNpc.DeRegisterOnBeaton(OnBeaton);
        mNpc.RegisterOnBeaton(OnBeaton);
    }

    private void OnBeaton()
    {
        mIsChasing = true;
    }

    void Update()
    {
        if (mAIData == null || mNpc.IsDie)
        {
            return;
        }
        MainPlayerCtl player = Singleton<ObjManager>.Instance.MainPlayer;
        bool playerAlive = player != null && !player.IsDie;
        float playerDis = mNpc.MainPlayerDistance();
        // Chasing starts when a live player is closer than ChaseRange (default 10). It stops when
        // the player is dead or the NPC is more than GiveUpRange (default 25) from BornPos on the
        // XZ plane. If neither holds, the current mode carries on.
        if (!mIsChasing && playerAlive && playerDis < mAIData.ChaseRange)
        {
            mIsChasing = true;
        }
        else if (mIsChasing && (!playerAlive || VectorXZ.Distance(mNpc.Position, mNpc.BornPos) > mAIData.GiveUpRange))
        {
            mIsChasing = false;
            mNpc.SelectedTarget = null;
            mNpc.MoveTo(mNpc.BornPos);
            // Returning here skips casting and wandering for the frame in which the NPC gives up.
            return;
        }

        if (mIsChasing)
        {
            if (!mNpc.SkillLogic.IsUsingSkill && mNpc.EnableSkillIDList.Count > 0)
            {
                mNpc.UseSkill(mNpc.EnableSkillIDList[0]);
            }
        }
        else if (!mNpc.IsMoving && mAIData.WanderRadius > 0)
        {
            // The wander timer runs only while the NPC is idle. When it fires, the NPC walks to a
            // random point inside a disc of WanderRadius around BornPos.
            mWanderTimeCount -= Time.deltaTime;
            if (mWanderTimeCount <= 0)
            {
                mWanderTimeCount = mAIData.WanderInterval;
                float angle = Random.Range(0f, Mathf.PI * 2);
                float radius = Random.Range(0f, mAIData.WanderRadius);
                mNpc.WalkMoveTo(mNpc.BornPos + new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle)) * radius);
            }
        }
    }
}
