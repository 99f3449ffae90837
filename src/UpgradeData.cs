/*
 * Describes one upgrade skill: its cost, the attribute it changes by Eff_Value, and its unlock
 * condition. EffectTypeE and UnlockTypeE cast their numbers without range checks, so unknown
 * numbers give unnamed enum values.
 */
using UnityEngine;
using System;


public class UpgradeData
{
    public int ID = -1;
    public string SkillName = String.Empty;
    public string SkillInfo = String.Empty;
    public string Skill_Icon = String.Empty;
    public int SkillType;
    public int SkillClass;
    public int SubClass;
    public int Cost;
    public int Effect;
    public int Eff_Value;
    public int UnlockType;
    public int UnlockValue;

    public ATTRIBUTE_TYPE EffectTypeE
    {
        get { return (ATTRIBUTE_TYPE)Effect; }
    }

    public SKILL_UNLOCK_TYPE UnlockTypeE
    {
        get { return (SKILL_UNLOCK_TYPE)UnlockType; }
    }
}
