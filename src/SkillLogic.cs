/*
 * Runs at most one skill at a time for its sender. UseSkill checks the skill, its action and the
 * target, then faces the target, starts the animation, queues the effect for the action's HitTime
 * and restarts the cooldown. UpdateSkill, called each frame, advances a clock from zero, fires
 * effects once due, and ends the skill when the clock reaches the action's Time, telling the
 * sender.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillLogic
{
    private CharacterRootCtl mSender;
    private SkillData mCurSkillData;
    private ActionData mCurActionData;
    private float mSkillTimeCount;
    private List<SkillEffInfoData> mEffList = new List<SkillEffInfoData>();

    private bool mIsUsingSkill;
    public bool IsUsingSkill
    {
        get { return mIsUsingSkill; }
    }

    public void ResetSkillLogic()
    {
        mIsUsingSkill = false;
        mEffList.Clear();
        mSender = null;
    }

    public void UseSkill(int skillId, CharacterRootCtl sender, CharacterRootCtl target)
    {
        SkillData skillData = DataManager.GetSkillDataById(skillId);
        ActionData actionData = skillData == null ? null : DataManager.GetActionDataByName(skillData.ActionName);
        // Any of these fails the use: the sender is told and no state changes, so a skill already
        // running is never replaced.
        if (mIsUsingSkill || actionData == null || target == null)
        {
            sender.OnSkillUseFail(skillId);
            return;
        }
        mSender = sender;
        mCurSkillData = skillData;
        mCurActionData = actionData;
        mSkillTimeCount = 0;
        mIsUsingSkill = true;

        sender.FaceToPub(target.Position);
        sender.AddPlayAnimationData(skillData.ActionName, 0);
        // An EffInfoId of 0 or less queues nothing, so the skill only plays its animation.
        if (skillData.EffInfoId > 0)
        {
            mEffList.Add(new SkillEffInfoData(skillId, skillData.EffInfoId, actionData.HitTime, target));
        }
        for (int i = 0; i < sender.SkillGameDataList.Count; i++)
        {
            if (sender.SkillGameDataList[i].ID == skillId)
            {
                sender.SkillGameDataList[i].CDTimeCount = skillData.CDSecond;
            }
        }
        sender.OnSkillUseSuccess(skillId);
    }

    public void UpdateSkill()
    {
        if (!mIsUsingSkill)
        {
            return;
        }
        mSkillTimeCount += Time.deltaTime;
        // Counting down lets due entries be removed without skipping the next one.
        for (int i = mEffList.Count - 1; i >= 0; i--)
        {
            if (mEffList[i].DelayTime <= mSkillTimeCount)
            {
                SkillEffInfoData eff = mEffList[i];
                mEffList.RemoveAt(i);
                PlayEff(eff);
            }
        }
        // Effects not yet due are dropped here; for example, HitTime 0.8 with an action Time of
        // 0.5 never fires.
        if (mSkillTimeCount >= mCurActionData.Time)
        {
            mIsUsingSkill = false;
            mEffList.Clear();
            mSender.OnSkillFinished();
        }
    }

    /// <summary>
    /// Unlike the normal end, this does not call OnSkillFinished on the sender.
    /// </summary>
    public void BreakCurSkill()
    {
        mIsUsingSkill = false;
        mEffList.Clear();
    }

    private void PlayEff(SkillEffInfoData eff)
    {
        EffInfoData data = DataManager.GetEffInfoDataById(eff.EffInfoId);
        CharacterRootCtl target = eff.Target;
        if (data == null || target == null || target.IsDie)
        {
            return;
        }
        int atk = mSender.AttributeGameData.CurAtk;
        // The cast needs the sender to be an NPCCtl; its NPC id is passed with every kind of hit.
        int npcId = (mSender as NPCCtl).CurNpcData.ID;
        Vector3 startPos = mSender.Position + Vector3.up * 1.5f + mSender.transform.forward;
        if (data.EffType == 1)
        {
            SingletonUnity<BulletPool>.Instance.GetMissileStone().ResetPhysicsMissile(startPos, target.Position + Vector3.up, data.Speed, atk, npcId);
        }
        else if (data.EffType == 2)
        {
            SingletonUnity<BulletPool>.Instance.GetFireBomb().ResetLogicFireBomb(startPos, target.Position, data.Range, data.LastTime, atk, npcId, data.Speed);
        }
        else if (VectorXZ.Distance(mSender.Position, target.Position) - mSender.ModelRadius - target.ModelRadius <= mCurSkillData.TraceDistanceMeter + data.Range)
        {
            // Other types hit at once when the ground gap between model edges is within
            // TraceDistanceMeter plus Range: centres 3 apart with radii of 0.5 leave a gap of 2,
            // which hits for TraceDistance 15 and Range 0.5.
            target.ChangeHpDamage(atk, npcId);
        }
    }
}
