/*
 * Describes one item: its localized name and description through StrDictionary, a typed category,
 * and a crafting cost parsed from Resource. Init splits Resource into matching id and count lists,
 * then resolves each id to its ItemData through DataManager. All of this happens on the first read
 * of any of the three cost lists.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ItemData
{
    public int ID = -1;
    public string ItemName = String.Empty;
    public string Description = String.Empty;
    public int ItemType = -1;
    public int Stack = 1;
    public string BackPackIcon = String.Empty;
    public int MinLevel;
    public string Resource = string.Empty;
    public int SubType;
    public int Unlock_Id = -1;
    public int ProduceTime;

    public string ItemNameS
    {
        get
        {
            // ItemName is the lookup key passed to StrDictionary.GetDictionaryString, and the
            // lookup runs again on every read; DescriptionS does the same with Description.
            return StrDictionary.GetDictionaryString(ItemName);
        }
    }
    public string DescriptionS
    {
        get
        {
            return StrDictionary.GetDictionaryString(Description);
        }
    }
    public ITEM_TYPE ItemTypeE
    {
        get { return (ITEM_TYPE)ItemType; }
    }
    private List<int> mResourceIdList = null;
    public List<int> ResourceIdList
    {
        get
        {
            Init();
            return mResourceIdList;
        }
    }

    private List<int> mResourceNumList = null;
    public List<int> ResourceNumList
    {
        get
        {
            Init();
            return mResourceNumList;
        }
    }

    private List<ItemData> mResourceItemDataList = null;
    public List<ItemData> ResourceItemDataList
    {
        get
        {
            Init();
            return mResourceItemDataList;
        }
    }

    /// <summary>
    /// Resource reads "id_num;id_num", so "3_2;7_1" gives ids [3, 7] and counts [2, 1]. Every part
    /// needs both halves, and an empty Resource makes int.Parse throw.
    /// </summary>
    private void Init()
    {
        if (null == mResourceIdList)
        {
            mResourceIdList = new List<int>();
            mResourceNumList = new List<int>();

            string[] resourceParts = Resource.Split(';');
            for (int i = 0; i < resourceParts.Length; ++i)
            {
                string[] idAndNum = resourceParts[i].Split('_');
                mResourceIdList.Add(int.Parse(idAndNum[0]));
                mResourceNumList.Add(int.Parse(idAndNum[1]));
            }
            // Resolved in the same order as the ids, so index i of all three lists refers to one
            // ingredient. The lookups happen once, at the first read.
            mResourceItemDataList = new List<ItemData>();
            for (int i = 0, max = mResourceIdList.Count; i < max; ++i)
            {
                mResourceItemDataList.Add(DataManager.GetItemDataById(mResourceIdList[i]));
            }
        }
    }
}
