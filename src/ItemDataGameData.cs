/*
 * Represents one item slot at runtime: an item id resolved to table data, a stack count,
 * endurance, a container type and an id from UUID.GenUUID. Setting ItemId loads ItemData and, for
 * equipment, EquipData; zero or a negative value clears ItemData, and IsEmpty treats a missing
 * ItemData as empty. Setting StackNum to zero or less calls Reset, which clears the item, zeroes
 * count and endurance and draws a new id, so an emptied slot gets a fresh identity. The copy
 * constructor and UpdateItem copy values from another instance, including its id.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 游戏中使用的道具数据
/// </summary>
public class ItemDataGameData
{
    //道具最外层数据
    private ITEM_CONTAINER_TYPE mContainerType;
    public int UUId = -1;

    private ItemData mItemData;
    public ItemData ItemData
    {
        get
        {
            return mItemData;
        }
    }

    public ItemDataGameData(ITEM_CONTAINER_TYPE containerType)
    {
        // Each new instance draws its own id.
        UUId = UUID.GenUUID();
        mContainerType = containerType;
        // Whether the item counts as in the bag follows from the container it is created for.
        if (mContainerType == ITEM_CONTAINER_TYPE.BACK_PACK)
        {
            mIsInBag = true;
        }
        else
        {
            mIsInBag = false;
        }
    }

    public ItemDataGameData(ItemDataGameData item)
    {
        // Assigning through ItemId reloads ItemData and EquipData from the tables instead of
        // sharing the source's references.
        ItemId = item.ItemId;
        ContainerType = item.ContainerType;
        StackNum = item.StackNum;
        // The id is copied after StackNum because a non-positive count runs Reset, which draws a
        // new id; this order keeps the source's id.
        UUId = item.UUId;
        Endurance = item.Endurance;
        IsInBag = item.IsInBag;
    }

    public ITEM_CONTAINER_TYPE ContainerType
    {
        get { return mContainerType; }
        set { mContainerType = value; }
    }

    private EquipData mEquipData;
    public EquipData EquipData
    {
        get
        {
            return mEquipData;
        }
    }

    public int ItemId
    {
        get
        {
            if (mItemData != null)
            {
                return mItemData.ID;
            }
            return -1;
        }
        set
        {
            // Only positive ids are looked up; if the lookup returns null the item still reads as
            // empty.
            if (value > 0)
            {
                mItemData = DataManager.GetItemDataById(value);
                if (mItemData != null && mItemData.ItemTypeE == ITEM_TYPE.EQUIP)
                {
                    mEquipData = DataManager.GetEquipDataById(value);
                }
            }
            else
            {
                mItemData = null;
            }
        }
    }

    private int mEndurance;
    //道具耐久
    public int Endurance
    {
        get
        {
            return mEndurance;
        }
        set
        {
            mEndurance = value;
        }
    }

    public bool IsEmpty()
    {
        // ItemId returns -1 whenever ItemData is null, so any slot without table data is empty.
        return ItemId < 0;
    }

    public bool IsFull()
    {
        // Reads ItemData.Stack, so it expects a non-empty item.
        return StackNum >= this.ItemData.Stack;
    }


    //数量
    private int mStackNum;
    public int StackNum
    {
        get { return mStackNum; }
        set
        {
            if (value <= 0)
            {
                Reset();
            }
            else
            {
                mStackNum = value;
            }
        }
    }

    public int GetItemLeftSpace()
    {
        // Example: a stack limit of 20 with 7 held leaves 13.
        return this.ItemData.Stack - StackNum;
    }

    private bool mIsInBag;
    public bool IsInBag
    {
        get { return mIsInBag; }
        set { mIsInBag = value; }
    }



    public void Reset()
    {
        mItemData = null;
        mStackNum = 0;
        mEquipData = null;
        UUId = UUID.GenUUID();
        Endurance = 0;
    }

    public void UpdateItem(ItemDataGameData data)
    {
        ItemId = data.ItemId;
        StackNum = data.StackNum;
        // As in the copy constructor, the id is assigned after StackNum so that a Reset triggered
        // by a zero count does not replace it.
        UUId = data.UUId;
        Endurance = data.Endurance;
        mIsInBag = data.IsInBag;
    }

    public float GetEndurancePercent()
    {
        // Current endurance as a fraction of the table maximum, e.g. 25 of 100 gives 0.25; needs
        // EquipData to be loaded.
        return (float)this.Endurance / (float)EquipData.Endurance;
    }
}
