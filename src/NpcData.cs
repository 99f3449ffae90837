/*
 * Holds one creature's stats and model settings. It turns its semicolon-separated skill ids into a
 * cached list and its tenth- and hundredth-based sizes into metres.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class NpcData
{
    public int ID = -1;
    public int IsPlayerModel;
    public string Name = string.Empty;
    public int Camp;
    public int Lv;
    public string Model = string.Empty;
    public string ActionIndex = string.Empty;
    public int Size = 100;
    public int Type;
    public int TalkGroup = -1;
    public string SkillGroup = string.Empty;
    private List<int> mSkillList = null;
    public int Atk;
    public int Hp;
    public int Def;
    public int Exp;
    public int PoisonValue;
    public int AIID = -1;
    public int DropID = -1;
    public int WalkSpeed = 10;
    public int MoveSpeed = 30;
    public int Radius = 10;

    /// <summary>
    /// "101;102" gives [101, 102]. An empty or null SkillGroup leaves the property null instead of
    /// an empty list, and every part must parse as an int.
    /// </summary>
    public List<int> SkillList
    {
        get
        {
            if (null == mSkillList && !string.IsNullOrEmpty(SkillGroup))
            {
                mSkillList = new List<int>();
                string[] skillIdArray = SkillGroup.Split(';');
                for (int i = 0; i < skillIdArray.Length; ++i)
                {
                    mSkillList.Add(int.Parse(skillIdArray[i]));
                }
            }
            return mSkillList;
        }
    }

    /// <summary>
    /// Values are in tenths of a metre, so the default WalkSpeed of 10 gives 1.0 and MoveSpeed's
    /// default of 30 gives 3.0.
    /// </summary>
    public float WalkSpeedMeter
    {
        get
        {
            return WalkSpeed / 10f;
        }
    }

    public float MoveSpeedMeter
    {
        get
        {
            return MoveSpeed / 10f;
        }
    }

    /// <summary>
    /// Uses hundredths, unlike the speeds, so the default Radius of 10 gives 0.1.
    /// </summary>
    public float RadiusMeter
    {
        get
        {
            return Radius / 100f;
        }
    }
}
