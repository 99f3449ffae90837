/*
 * Draws one item cell with no input handlers. Reset(itemId, targetNum, endurance, hasNum) draws
 * from raw values and can show an owned/required count. Reset(ItemDataGameData) shows a lock for
 * null, a blank cell for empty data and a full cell otherwise. Only arrows are left out of the
 * durability bar here, so meat equipment shows one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//=============================================================================================
// UI_ShowItemRoot 挂载脚本
//  用于物品栏拖拽的位置高亮显示
//=============================================================================================

public class ShowItemRootLogic : MonoBehaviour
{
    public UISprite ItemPic;        //物品图标
    public UILabel NumLabel;        //物品数量标签
    public UILabel CheckNumLabel;   //物品数量表格
    public UISprite LockPic;        //锁开启图标
    public UISprite EndurancePic;   //耐久度
    public UISprite EnduranceBottomPic; //耐久度底座
    private ItemDataGameData mItemGameData; //该单元从属物品的genmedata数据

    //customerize data
    public ItemDataGameData ItemGameData
    {
        get
        {
            return mItemGameData;
        }
        set
        {
            mItemGameData = value;
        }
    }

    //Boardbar用
    public void Reset(int itemId, int targetNum, int endurance, int hasNum = -1)
    {
        NGUITools.SetActive(LockPic.gameObject, false);
        NGUITools.SetActive(ItemPic.gameObject, true);
        //重设图标
        ItemData curData = DataManager.GetItemDataById(itemId);
        ItemPic.spriteName = curData.BackPackIcon;
        if (hasNum < 0)
        {
            NGUITools.SetActive(CheckNumLabel.gameObject, false);
            NGUITools.SetActive(NumLabel.gameObject, true);
            NumLabel.text = string.Format("{0}", targetNum);
        }
        else
        {
            NGUITools.SetActive(CheckNumLabel.gameObject, true);
            NGUITools.SetActive(NumLabel.gameObject, false);
            if (hasNum >= targetNum)
            {
                CheckNumLabel.text = string.Format("{0}/{1}", hasNum, targetNum);
            }
            else
            {
                // NGUI colour markup turns the owned count red when it falls short. For example, 3
                // owned of 5 renders "3/5" with the 3 in red.
                CheckNumLabel.text = string.Format("[ff0000]{0}[-]/{1}", hasNum, targetNum);
            }
        }

        if (curData.ItemTypeE == ITEM_TYPE.EQUIP && curData.SubType != (int)EQUIP_SUBTYPE.ARROW)
        {
            NGUITools.SetActive(EndurancePic.gameObject, true);
            NGUITools.SetActive(EnduranceBottomPic.gameObject, true);
            // The width is the base times endurance over the item's maximum, clamped to 0..1 and
            // floored. For example, a base of 60 with 10 of 40 endurance gives 15.
            EndurancePic.width = Mathf.FloorToInt(EnduranceBottomPic.width * Mathf.Clamp01((float)endurance / (float)DataManager.GetEquipDataById(curData.ID).Endurance));
        }
        else
        {
            NGUITools.SetActive(EndurancePic.gameObject, false);
            NGUITools.SetActive(EnduranceBottomPic.gameObject, false);
        }
    }

    /// <summary>
    /// Leaves CheckNumLabel untouched, so a have/need label from the other overload stays visible
    /// unless it is hidden elsewhere.
    /// </summary>
    public void Reset(ItemDataGameData itemData)
    {
        mItemGameData = itemData;
        if (mItemGameData == null)
        {
            SetLockItem();
        }
        else
        {
            if (mItemGameData.IsEmpty() || mItemGameData.StackNum <= 0)
            {
                SetEmptyItem();
            }
            else
            {
                NGUITools.SetActive(LockPic.gameObject, false);
                NGUITools.SetActive(ItemPic.gameObject, true);
                //重设图标
                ItemPic.spriteName = mItemGameData.ItemData.BackPackIcon;
                // Uses the stack limit, not the count, so a stackable item holding one unit still
                // shows "1".
                if (mItemGameData.ItemData.Stack <= 1)
                {
                    NGUITools.SetActive(NumLabel.gameObject, false);
                }
                else
                {
                    NGUITools.SetActive(NumLabel.gameObject, true);
                    NumLabel.text = string.Format("{0}", mItemGameData.StackNum);
                }
                if (mItemGameData.ItemData.ItemTypeE == ITEM_TYPE.EQUIP && mItemGameData.ItemData.SubType != (int)EQUIP_SUBTYPE.ARROW)
                {
                    NGUITools.SetActive(EndurancePic.gameObject, true);
                    NGUITools.SetActive(EnduranceBottomPic.gameObject, true);
                    EndurancePic.width = Mathf.FloorToInt(EnduranceBottomPic.width * Mathf.Clamp01(mItemGameData.Endurance / (float)mItemGameData.EquipData.Endurance));
                }
                else
                {
                    NGUITools.SetActive(EndurancePic.gameObject, false);
                    NGUITools.SetActive(EnduranceBottomPic.gameObject, false);
                }
            }
        }
    }

    /// <summary>
    /// Shows only the lock and, like SetEmptyItem, leaves CheckNumLabel as it was.
    /// </summary>
    public void SetLockItem()
    {
        NGUITools.SetActive(ItemPic.gameObject, false);
        NGUITools.SetActive(NumLabel.gameObject, false);
        NGUITools.SetActive(LockPic.gameObject, true);
        NGUITools.SetActive(EndurancePic.gameObject, false);
        NGUITools.SetActive(EnduranceBottomPic.gameObject, false);
    }

    public void SetEmptyItem()
    {
        NGUITools.SetActive(ItemPic.gameObject, false);
        NGUITools.SetActive(NumLabel.gameObject, false);
        NGUITools.SetActive(LockPic.gameObject, false);
        NGUITools.SetActive(EndurancePic.gameObject, false);
        NGUITools.SetActive(EnduranceBottomPic.gameObject, false);
    }
}
