/*
 * Serializable record of one hit: target id and damage.
 */
using UnityEngine;
[System.Serializable]
public class attack_list
{
    public long id;    // 被攻击者id
    public int value;      // 伤害值

    public attack_list()
    {
    }


}
