/*
 * Holds one experience level's thresholds and stats, and turns its semicolon-separated BonusMapId
 * text into a cached list of map ids.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ExpData
{
    public int ID = -1;
    public int FoodId = -1;
    public int WaterId = -1;

    public int Exp;
    public int HP;
    public int Thirsty;
    public int Hungry;
    public int FoodSpeed;
    public int WaterSpeed;
    public string BonusMapId;
    private List<int> mBonusIdList;
    public int BonusMapNum;

    public List<int> BonusIdList
    {
        get
        {
            // Built only once. An empty or null BonusMapId yields an empty list rather than null,
            // and "2;5" yields [2, 5]. Each part must parse as an int, or int.Parse throws.
            if (null == mBonusIdList)
            {
                mBonusIdList = new List<int>();
                if (!string.IsNullOrEmpty(BonusMapId))
                {
                    string[] bonusMapIds = BonusMapId.Split(';');
                    for (int i = 0; i < bonusMapIds.Length; ++i)
                    {
                        mBonusIdList.Add(int.Parse(bonusMapIds[i]));
                    }
                }
            }
            return mBonusIdList;
        }
    }
}
