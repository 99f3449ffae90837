/*
 * Holds a character's hit points, attack, defence and move speed, and computes damage from one
 * such record against another. The CurHp setter caps the value at the current maximum, so MaxHp
 * should be set before CurHp when both are loaded.
 */
using UnityEngine;

/// <summary>
/// 角色属性相关数据
/// 血量、攻击、防御、速度
/// </summary>
public class AttributeGameData
{
    private int mCurHp = 0;
    private int mMaxHp = 0;
    /// <summary>
    /// 移动速度， 默认3米每秒
    /// </summary>
    public float CurSpeed = 3;
    public AttributeGameData()
    {
    }

    public int CurHp
    {
        get { return mCurHp; }
        set
        {
            // Only the upper bound is enforced: a value above MaxHp is stored as MaxHp, while zero
            // or negative values are kept as given.
            if (value > this.mMaxHp)
            {
                mCurHp = this.mMaxHp;
            }
            else
            {
                mCurHp = value;
            }
        }
    }

    public int MaxHp
    {
        get { return this.mMaxHp; }
        set { this.mMaxHp = value; }
    }

    /// <summary>
    /// 角色行走速度, （1米 / 秒） ，通过CurSpeed计算得出
    /// </summary>
    public float WalkSpeed
    {
        // The default CurSpeed of 3 gives a WalkSpeed of 1; the result scales linearly with
        // CurSpeed.
        get { return CurSpeed / 3f; }
    }

    private int mCurAtk = 0;
    public int CurAtk
    {
        get { return mCurAtk; }
        set { mCurAtk = value; }
    }
    private int mCurDef = 0;
    /// <summary>
    /// 防御力
    /// </summary>
    public int CurDef
    {
        get { return mCurDef; }
        set { mCurDef = value; }
    }


    //受击	最终伤害=攻击力*（1-防御力*0.025/（1+防御力*0.025））
    public static int GetDamage(AttributeGameData sender, AttributeGameData target)
    {
        // The defence factor d*0.025/(1+d*0.025) approaches 1 but never reaches it, so damage
        // shrinks without hitting zero. Example: CurDef 40 gives 1/(1+1) = 0.5, so CurAtk 100
        // deals 50; the int cast truncates any fraction.
        return (int)(sender.CurAtk * (1f - target.CurDef * 0.025f / (1 + target.CurDef * 0.025f)));
    }
}
