/*
 * Holds one pending skill effect: the skill and effect ids, the delay before it applies, and its
 * target.
 */
using UnityEngine;

public class SkillEffInfoData
{
    public int skillId;
    public int EffInfoId;
    public float DelayTime;
    public CharacterRootCtl Target;

    public SkillEffInfoData(int skId,int effId,float delayTime,CharacterRootCtl target)
    {

        this.skillId = skId;
        this.EffInfoId = effId;
        this.DelayTime = delayTime;
        this.Target = target;
    }

}
