/*
 * Wraps an equipped item whose endurance also serves as the count of loaded bullets, and handles
 * reloading from the backpack. Reset must run first because it caches the player's backpack
 * container, which both bullet counting and reloading use. GetBulletNum caches the backpack's
 * bullet stack count for the current frame. OnReloadFinished tops endurance up to the weapon's
 * bullet capacity, removes that many bullets from the backpack and refreshes the on-screen counts.
 */
using UnityEngine;

public class EquipBaseGameData
{
    public int ID = -1;
    private ItemDataGameData mItemData;
    /// <summary>
    /// 装备道具信息
    /// </summary>
    public ItemDataGameData ItemData
    {
        get
        {
            return mItemData;
        }
        set
        {
            mItemData = value;
        }
    }
    /// <summary>
    /// 装备当前耐久
    /// </summary>
    public int CurEndurance
    {
        get
        {
            // Reads and writes go straight to the wrapped item, so mItemData must be set before
            // use.
            return mItemData.Endurance;
        }
        set
        {
            mItemData.Endurance = value;
        }
    }
    /// <summary>
    /// 装备最大耐久
    /// </summary>
    public int MaxEndurance
    {
        get
        {
            // The maximum comes from the equipment table entry, not from the item instance.
            return mItemData.EquipData.Endurance;
        }
    }

    private ItemContainer mBackPackContainer;

    public int BackBulletNum
    {
        get
        {
            return GetBulletNum();
        }
    }

    private int mGetNumFrameCount;
    /// <summary>
    /// Holds the backpack bullet count and the frame it was read on, so repeated reads within one
    /// frame reuse the same value.
    /// </summary>
    private int mBackBulletNum;
    public void Reset(ItemDataGameData data, int Id)
    {
        mBackPackContainer = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.GetItemContainerByType(ITEM_CONTAINER_TYPE.BACK_PACK);
        mItemData = data;
        ID = Id;
    }

    public void OnReloadFinished()
    {
        int num = GetBulletNum(false);
        int neededNum = 0;
        // Loads only what fits: with capacity 30 and endurance 12, a backpack holding 50 bullets
        // loads 18, while one holding 10 loads all 10.
        if (num > ItemData.EquipData.BulletNum - ItemData.Endurance)
        {
            neededNum = ItemData.EquipData.BulletNum - ItemData.Endurance;
        }
        else
        {
            neededNum = num;
        }
        ItemData.Endurance += neededNum;
        mBackPackContainer.RemoveItem(mItemData.EquipData.BulletId, ref neededNum);
        // A fresh count is forced because bullets were removed this frame and the cached value
        // would be stale.
        SingletonUnity<CtlBtnLogic>.Instance.UpdateBulletNumLabel(CurEndurance, GetBulletNum(true));
    }

    public int GetBulletNum(bool needFresh = false)
    {
        // The backpack is queried again only on a new frame or when a refresh is requested.
        if (needFresh || UnityEngine.Time.frameCount != mGetNumFrameCount)
        {
            mBackBulletNum = mBackPackContainer.GetItemStackNumById(mItemData.EquipData.BulletId);
            mGetNumFrameCount = UnityEngine.Time.frameCount;
        }
        return mBackBulletNum;
    }
}
