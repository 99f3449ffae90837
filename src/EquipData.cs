/*
 * Configuration for an equipment item, covering weapon, defence and food or medicine values.
 * Times, angles, distances and speeds are stored as integers in tenths, and the S, F and Meter
 * properties divide by 10 on each read. EffectVal is read two ways: ColdDefVal treats it as a
 * single integer, while FoodEffectVal parses it as attribute_value pairs and caches the result.
 * Which reader fits depends on the item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EquipData
{
    public int ID = -1;
    public int ResourceType = -1;
    public string PrefabName = string.Empty;
    /// <summary>
    /// 等级要求
    /// </summary>
    public int MinLevel;
    /// <summary>
    /// 武器类型
    /// </summary>
    public int WeaponType;
    /// <summary>
    /// 耐久
    /// </summary>
    public int Endurance;
    /// <summary>
    /// 攻击
    /// </summary>
    public int Atk;
    /// <summary>
    /// 防御
    /// </summary>
    public int Def;
    /// <summary>
    /// 攻击间隔(攻击速度)
    /// </summary>
    public int AttackInterval;
    /// <summary>
    /// 换弹时间
    /// </summary>
    public int ReloadTime;
    /// <summary>
    /// 弹药
    /// </summary>
    public int BulletNum;
    /// <summary>
    /// 子弹ID
    /// </summary>
    public int BulletId;
    /// <summary>
    /// 射击形状角
    /// </summary>
    public int AtkAngleMin;
    /// <summary>
    /// 射击形状角
    /// </summary>
    public int AtkAngleMax;
    /// <summary>
    /// 攻击距离
    /// </summary>
    public int AtkDis;
    /// <summary>
    /// 后座力角度
    /// </summary>
    public int RecoilAngle;
    /// <summary>
    /// 后座力角度
    /// </summary>
    public int RecoilAngleMax;
    /// <summary>
    /// 后座力回归速度
    /// </summary>
    public int RecoilDownSpeed;
    /// <summary>
    /// （减速）走路速度
    /// </summary>
    public int WalkSpeed;
    /// <summary>
    /// （减速）跑步速度
    /// </summary>
    public int RunSpeed;
    /// <summary>
    /// 威力
    /// </summary>
    public int HeavyAtk;
    /// <summary>
    /// 眩晕时间
    /// </summary>
    public int StunTime;
    /// <summary>
    /// 一次发射弹幕数量
    /// </summary>
    public int ShotBulletNum = 1;
    /// <summary>
    /// 时间0.1秒,回复药品回血时间
    /// </summary>
    public int ExploreTime;

    /// <summary>
    /// 食物附带效果和数值
    /// </summary>
    public string EffectVal;

    /// <summary>
    /// 食物附带效果和数值
    /// </summary>
    List<KeyValuePair<ATTRIBUTE_TYPE, int>> mFoodEffectVal;

    /// <summary>
    /// Plain cast; numbers outside WEAPON_TYPE pass through unchanged.
    /// </summary>
    public WEAPON_TYPE WeaponTypeE
    {
        get
        {
            return (WEAPON_TYPE)WeaponType;
        }
    }

    public bool IsGunWeapon()
    {
        if (WeaponTypeE == WEAPON_TYPE.PISTOL || WeaponTypeE == WEAPON_TYPE.RIFLE || WeaponTypeE == WEAPON_TYPE.SHOTGUN)
        {
            return true;
        }
        return false;
    }

    public RESOURCE_TYPE ResourceTypeE
    {
        get
        {
            // Plain cast; with the default ResourceType of -1 this yields (RESOURCE_TYPE)-1 unless
            // the row sets a value.
            return (RESOURCE_TYPE)ResourceType;
        }
    }

    /// <summary>
    /// 攻击间隔时间(秒)
    /// </summary>
    public float AttackIntervalS
    {
        // Example: AttackInterval 5 gives 0.5 seconds.
        get { return AttackInterval / 10f; }
    }

    /// <summary>
    /// 换弹时间(秒)
    /// </summary>
    public float ReloadTimeS
    {
        get
        {
            return ReloadTime / 10f;
        }
    }

    /// <summary>
    /// 射击形状角
    /// </summary>
    public float AtkAngleMinF
    {
        get
        {
            // Example: AtkAngleMin 150 gives 15.0.
            return AtkAngleMin / 10.0f;
        }
    }

    /// <summary>
    /// 射击形状角
    /// </summary>
    public float AtkAngleMaxF
    {
        get
        {
            return AtkAngleMax / 10.0f;
        }
    }

    /// <summary>
    /// 攻击距离(米)
    /// </summary>
    public float AtkDisMeter
    {
        get
        {
            // Example: AtkDis 120 gives 12 metres.
            return AtkDis / 10f;
        }
    }

    /// <summary>
    /// 后座力角度
    /// </summary>
    public float RecoilAngleF
    {
        get
        {
            return RecoilAngle / 10.0f;
        }
    }

    /// <summary>
    /// 后座力角度
    /// </summary>
    public float RecoilAngleMaxF
    {
        get
        {
            // Converted the same way as RecoilAngleF; RecoilAngleMax 30 gives 3.0.
            return RecoilAngleMax / 10.0f;
        }
    }

    /// <summary>
    /// 后座力回归速度
    /// </summary>
    public float RecoilDownSpeedF
    {
        get
        {
            return RecoilDownSpeed / 10.0f;
        }
    }

    public float WalkSpeedMeter
    {
        get
        {
            // Stored in tenths like the others; WalkSpeed 35 gives 3.5.
            return WalkSpeed / 10.0f;
        }
    }

    public float RunSpeedMeter
    {
        get
        {
            return RunSpeed / 10.0f;
        }
    }

    public float StunTimeS
    {
        get
        {
            // Example: StunTime 15 gives 1.5.
            return StunTime / 10f;
        }
    }

    public float ExploreTimeS
    {
        get
        {
            // ExploreTime 30 gives 3 seconds, matching the 0.1-second unit noted on the field.
            return ExploreTime / 10f;
        }
    }

    public int ColdDefVal
    {
        get
        {
            // Null or empty gives 0. Any other text must be a single integer, so a pair list such
            // as "1_20" makes int.Parse throw.
            if (string.IsNullOrEmpty(EffectVal))
            {
                return 0;
            }

            return int.Parse(EffectVal);
        }
    }

    public List<KeyValuePair<ATTRIBUTE_TYPE, int>> FoodEffectVal
    {
        get
        {
            // Built once and cached. EffectVal must be non-null on the first read, since Split is
            // called on it without a check.
            if (mFoodEffectVal == null)
            {
                mFoodEffectVal = new List<KeyValuePair<ATTRIBUTE_TYPE, int>>();

                // The format is type_value entries joined by ';', so "1_20;2_5" gives [(1, 20),
                // (2, 5)] with each key cast to ATTRIBUTE_TYPE. An entry without '_' throws on
                // data[1].
                var entries = EffectVal.Split(';');
                for (int i = 0; i < entries.Length; i++)
                {
                    var data = entries[i].Split('_');
                    var type = (ATTRIBUTE_TYPE)(int.Parse(data[0]));
                    var val = int.Parse(data[1]);
                    mFoodEffectVal.Add(new KeyValuePair<ATTRIBUTE_TYPE, int>(type, val));
                }
            }
            return mFoodEffectVal;
        }
    }

}
