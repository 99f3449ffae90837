/*
 * Describes one shop offer whose Item_Id text lists the items it grants. On first read, that text
 * is parsed into parallel id and count lists shared by ItemIdList and ItemNumList.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class ShopData
{
    public int ID = -1;
    public int Type;
    public string Item_Id = string.Empty;
    public int IsAdFree;
    public int Cost_Type;
    public int Cost_Num;
    public int Mail_Id = 1;
    public string Icon_ID = string.Empty;

    private List<int> mItemIdList = null;
    private List<int> mItemNumList = null;

    /// <summary>
    /// Casts Type without checking it against SHOP_TYPE.
    /// </summary>
    public SHOP_TYPE TypeE
    {
        get { return (SHOP_TYPE)Type; }
    }

    /// <summary>
    /// Item_Id reads "id_num;id_num", so "1001_5;1002_1" gives ids [1001, 1002] and counts [5, 1].
    /// Every part needs both halves, and an empty Item_Id makes int.Parse throw.
    /// </summary>
    private void Init()
    {
        if (null == mItemIdList)
        {
            mItemIdList = new List<int>();
            mItemNumList = new List<int>();

            string[] itemArray = Item_Id.Split(';');
            for (int i = 0; i < itemArray.Length; ++i)
            {
                string[] idNum = itemArray[i].Split('_');
                mItemIdList.Add(int.Parse(idNum[0]));
                mItemNumList.Add(int.Parse(idNum[1]));
            }
        }
    }

    public List<int> ItemIdList
    {
        get
        {
            Init();
            return mItemIdList;
        }
    }

    public List<int> ItemNumList
    {
        get
        {
            Init();
            return mItemNumList;
        }
    }
}
