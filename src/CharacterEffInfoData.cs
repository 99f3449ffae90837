/*
 * Pairs a character with an integer effect value applied to it.
 */
using UnityEngine;

public class CharacterEffInfoData
{
    public CharacterRootCtl TargetObj;
    public int EffVal;
    public CharacterEffInfoData(CharacterRootCtl target, int val)
    {
        TargetObj = target;
        EffVal = val;
    }
}
