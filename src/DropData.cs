/*
 * Drop table with up to ten item slots, each made of an item id, a minimum and maximum count, an
 * itemdrop value and an equv value, in fields numbered 1 to 10. Init gathers every slot whose item
 * id is not -1 into five parallel lists, in slot order, so the same index in each list describes
 * one entry. Each getter triggers Init when its own list is null. Init fills all five lists
 * together, so whichever getter runs first builds them all once.
 */
using System.Collections.Generic;

public class DropData
{
    public int ID = -1;
    /// <summary>
    /// -1 marks an empty slot; Init skips it along with the matching imin, imax, itemdrop and equv
    /// fields.
    /// </summary>
    public int itemid1 = -1;
    public int itemid2 = -1;
    public int itemid3 = -1;
    public int itemid4 = -1;
    public int itemid5 = -1;
    public int itemid6 = -1;
    public int itemid7 = -1;
    public int itemid8 = -1;
    public int itemid9 = -1;
    public int itemid10 = -1;

    public int DropNum;

    /// <summary>
    /// Slot 1 fields, read only when itemid1 is not -1; slots 2 to 10 below follow the same layout.
    /// </summary>
    public int equv1;
    public int imin1;
    public int imax1;
    public int itemdrop1;

    public int equv2;
    public int imin2;
    public int imax2;
    public int itemdrop2;

    public int equv3;
    public int imin3;
    public int imax3;
    public int itemdrop3;

    public int equv4;
    public int imin4;
    public int imax4;
    public int itemdrop4;

    public int equv5;
    public int imin5;
    public int imax5;
    public int itemdrop5;

    public int equv6;
    public int imin6;
    public int imax6;
    public int itemdrop6;

    public int equv7;
    public int imin7;
    public int imax7;
    public int itemdrop7;

    public int equv8;
    public int imin8;
    public int imax8;
    public int itemdrop8;

    public int equv9;
    public int imin9;
    public int imax9;
    public int itemdrop9;

    public int equv10;
    public int imin10;
    public int imax10;
    public int itemdrop10;

    List<int> mItemIdList;
    List<int> mMinNumList;
    List<int> mMaxNumList;
    List<int> mDropPercentList;
    List<int> mEquvList;

    /// <summary>
    /// Returns the cached list itself, so changes a caller makes to it are seen by every later
    /// reader. Field edits made after the first build are not picked up.
    /// </summary>
    public List<int> ItemIdList
    {
        get
        {
            if (mItemIdList == null)
            {
                Init();
            }
            return mItemIdList;
        }
    }

    /// <summary>
    /// MinNumList[i] and MaxNumList[i] hold the imin and imax values of the slot at ItemIdList[i].
    /// </summary>
    public List<int> MinNumList
    {
        get
        {
            if (mMinNumList == null)
            {
                Init();
            }
            return mMinNumList;
        }
    }

    public List<int> MaxNumList
    {
        get
        {
            if (mMaxNumList == null)
            {
                Init();
            }
            return mMaxNumList;
        }
    }

    /// <summary>
    /// DropPercentList[i] holds the itemdrop value of the slot at ItemIdList[i].
    /// </summary>
    public List<int> DropPercentList
    {
        get
        {
            if (mDropPercentList == null)
            {
                Init();
            }
            return mDropPercentList;
        }
    }

    /// <summary>
    /// EquvList[i] holds the equv value of the slot at ItemIdList[i].
    /// </summary>
    public List<int> EquvList
    {
        get
        {
            if (mEquvList == null)
            {
                Init();
            }
            return mEquvList;
        }
    }

    /// <summary>
    /// Guarded by mItemIdList alone, since all five lists are created together here.
    /// </summary>
    private void Init()
    {
        if (mItemIdList == null)
        {
            mItemIdList = new List<int>();
            mMinNumList = new List<int>();
            mMaxNumList = new List<int>();
            mDropPercentList = new List<int>();
            mEquvList = new List<int>();

            // Example: itemid1 = 5, itemid2 = -1 and itemid3 = 7 give ItemIdList [5, 7] and
            // MinNumList [imin1, imin3]. Indexes close up over gaps, so a list position need not
            // match the slot number.
            if (itemid1 != -1)
            {
                mItemIdList.Add(itemid1);
                mMinNumList.Add(imin1);
                mMaxNumList.Add(imax1);
                mDropPercentList.Add(itemdrop1);
                mEquvList.Add(equv1);
            }
            if (itemid2 != -1)
            {
                mItemIdList.Add(itemid2);
                mMinNumList.Add(imin2);
                mMaxNumList.Add(imax2);
                mDropPercentList.Add(itemdrop2);
                mEquvList.Add(equv2);
            }
            if (itemid3 != -1)
            {
                mItemIdList.Add(itemid3);
                mMinNumList.Add(imin3);
                mMaxNumList.Add(imax3);
                mDropPercentList.Add(itemdrop3);
                mEquvList.Add(equv3);
            }
            if (itemid4 != -1)
            {
                mItemIdList.Add(itemid4);
                mMinNumList.Add(imin4);
                mMaxNumList.Add(imax4);
                mDropPercentList.Add(itemdrop4);
                mEquvList.Add(equv4);
            }
            if (itemid5 != -1)
            {
                mItemIdList.Add(itemid5);
                mMinNumList.Add(imin5);
                mMaxNumList.Add(imax5);
                mDropPercentList.Add(itemdrop5);
                mEquvList.Add(equv5);
            }
            if (itemid6 != -1)
            {
                mItemIdList.Add(itemid6);
                mMinNumList.Add(imin6);
                mMaxNumList.Add(imax6);
                mDropPercentList.Add(itemdrop6);
                mEquvList.Add(equv6);
            }
            if (itemid7 != -1)
            {
                mItemIdList.Add(itemid7);
                mMinNumList.Add(imin7);
                mMaxNumList.Add(imax7);
                mDropPercentList.Add(itemdrop7);
                mEquvList.Add(equv7);
            }
            if (itemid8 != -1)
            {
                mItemIdList.Add(itemid8);
                mMinNumList.Add(imin8);
                mMaxNumList.Add(imax8);
                mDropPercentList.Add(itemdrop8);
                mEquvList.Add(equv8);
            }
            if (itemid9 != -1)
            {
                mItemIdList.Add(itemid9);
                mMinNumList.Add(imin9);
                mMaxNumList.Add(imax9);
                mDropPercentList.Add(itemdrop9);
                mEquvList.Add(equv9);
            }
            // If every id is -1, all five lists end up empty rather than null.
            if (itemid10 != -1)
            {
                mItemIdList.Add(itemid10);
                mMinNumList.Add(imin10);
                mMaxNumList.Add(imax10);
                mDropPercentList.Add(itemdrop10);
                mEquvList.Add(equv10);
            }
        }
    }
}
