/*
 * Drives one item slot in an NGUI grid. Reset draws the icon, count label and durability bar
 * either from raw values or from an ItemDataGameData, and shows a lock for null data and a blank
 * slot for empty data. Holding a press opens the item info panel after a delay through Update, and
 * releasing closes it. Only non-empty slots can be dragged. StartDragging blanks the slot and
 * stores it in PlayerData.CurDragItem, and OnDragDropRelease reads that back as the source. It
 * then moves, stacks, swaps, equips, unequips or discards, depending on the container types of
 * source and target or on the name of the surface that was hit.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//=============================================================================================
// UI_ItemRoot 挂载脚本
// 物品bar 的单元脚本
// 处理物品相关逻辑
//=============================================================================================

public class ItemRootLogic : UIDragDropItem
{
    public UISprite ItemPic;                //物品图标
    public UILabel NumLabel;                //数量标签
    public UISprite LockPic;                //锁图标
    public UISprite EndurancePic;           //耐久度
    public UISprite EnduranceBottomPic;     //耐久度底座
    public UISprite SelectPic;              //选中图标

    /// <summary>
    /// Read by the hover, drag and drop logic. Only Reset(ItemDataGameData) and the property set
    /// it. Null here makes Reset show the lock.
    /// </summary>
    private ItemDataGameData mItemGameData; //该单元从属物品的genmedata数据

    private DelegateDefine.OnClickItemUIDelegate onClickItem;           //点击时调用的委托函数
    private DelegateDefine.OnClickItemUIDelegate onDoubleClickItem;     //双击时调用的委托函数

    /// <summary>
    /// Holds the moment after which the info panel may open, which is the press time plus
    /// mPressShowTime, not the press time itself. Release sets it to long.MaxValue so the
    /// comparison in Update cannot pass.
    /// </summary>
    private float mStartPressTime;       //按下的时间开始，用于悬停显示
    private float mPressShowTime = 1;    //按下时显示物品详细信息的时间
    private bool mIsPress;               //是否为按下状态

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

    /// <summary>
    /// Stores the callbacks. OnClickItem calls the first and OnDoubleClick calls the second. Either
    /// may be null, and then that input is ignored.
    /// </summary>
    public void Init(DelegateDefine.OnClickItemUIDelegate clickItem, DelegateDefine.OnClickItemUIDelegate doubleClickItem)
    {
        onClickItem = clickItem;
        onDoubleClickItem = doubleClickItem;
    }

    /// <summary>
    /// Draws the slot from raw values without touching mItemGameData, so ItemGameData keeps
    /// whatever it held before. A num of 0 or 1 hides the count label.
    /// </summary>
    public void Reset(int itemId, int num, int endurance)
    {
        NGUITools.SetActive(LockPic.gameObject, false);
        NGUITools.SetActive(ItemPic.gameObject, true);
        //重设图标
        ItemData curData = DataManager.GetItemDataById(itemId);
        ItemPic.spriteName = curData.BackPackIcon;
        if (num <= 1)
        {
            NGUITools.SetActive(NumLabel.gameObject, false);
        }
        else
        {
            NGUITools.SetActive(NumLabel.gameObject, true);
            NumLabel.text = string.Format("{0}", num);
        }
        if (curData.ItemTypeE == ITEM_TYPE.EQUIP && curData.SubType != (int)EQUIP_SUBTYPE.ARROW && curData.SubType != (int)EQUIP_SUBTYPE.MEAT)
        {
            NGUITools.SetActive(EndurancePic.gameObject, true);
            NGUITools.SetActive(EnduranceBottomPic.gameObject, true);
            // The bar width is the base width times current over maximum endurance, clamped to
            // 0..1 and floored. For example, a base of 60 with 30 of 40 endurance gives 45. Arrows
            // and meat never show a bar.
            EndurancePic.width = Mathf.FloorToInt(EnduranceBottomPic.width * Mathf.Clamp01(endurance / (float)DataManager.GetEquipDataById(curData.ID).Endurance));
        }
        else
        {
            NGUITools.SetActive(EndurancePic.gameObject, false);
            NGUITools.SetActive(EnduranceBottomPic.gameObject, false);
        }
        // Every redraw clears the selection highlight, so callers must call SelectItem after
        // Reset.
        UnSelectItem();
    }

    /// <summary>
    /// Has three outcomes: null data shows the lock, empty data or a StackNum of zero or less shows
    /// a blank slot, and anything else is drawn in full. The selection is cleared in all three
    /// cases.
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
                // The label depends on the item's stack limit, not its current count. A stackable
                // item holding one unit still shows "1", but a non-stackable item never shows a
                // number.
                if (mItemGameData.ItemData.Stack <= 1)
                {
                    NGUITools.SetActive(NumLabel.gameObject, false);
                }
                else
                {
                    NGUITools.SetActive(NumLabel.gameObject, true);
                    NumLabel.text = string.Format("{0}", mItemGameData.StackNum);
                }
                if (mItemGameData.ItemData.ItemTypeE == ITEM_TYPE.EQUIP && mItemGameData.ItemData.SubType != (int)EQUIP_SUBTYPE.ARROW && mItemGameData.ItemData.SubType != (int)EQUIP_SUBTYPE.MEAT)
                {
                    NGUITools.SetActive(EndurancePic.gameObject, true);
                    NGUITools.SetActive(EnduranceBottomPic.gameObject, true);
                    // Same formula as the raw overload, but the maximum comes from the item's own
                    // EquipData.
                    EndurancePic.width = Mathf.FloorToInt(EnduranceBottomPic.width * Mathf.Clamp01(mItemGameData.Endurance / (float)mItemGameData.EquipData.Endurance));
                }
                else
                {
                    NGUITools.SetActive(EndurancePic.gameObject, false);
                    NGUITools.SetActive(EnduranceBottomPic.gameObject, false);
                }
            }
        }
        UnSelectItem();
    }

    /// <summary>
    /// The lock state also hides the selection frame, so a locked slot can never look selected.
    /// </summary>
    public void SetLockItem()
    {
        NGUITools.SetActive(ItemPic.gameObject, false);
        NGUITools.SetActive(NumLabel.gameObject, false);
        NGUITools.SetActive(LockPic.gameObject, true);
        NGUITools.SetActive(EndurancePic.gameObject, false);
        NGUITools.SetActive(EnduranceBottomPic.gameObject, false);
        NGUITools.SetActive(SelectPic.gameObject, false);
    }

    /// <summary>
    /// Hides every part, including the lock. StartDragging also uses this to make the slot look
    /// emptied while its data stays in place.
    /// </summary>
    public void SetEmptyItem()
    {
        NGUITools.SetActive(ItemPic.gameObject, false);
        NGUITools.SetActive(NumLabel.gameObject, false);
        NGUITools.SetActive(LockPic.gameObject, false);
        NGUITools.SetActive(EndurancePic.gameObject, false);
        NGUITools.SetActive(EnduranceBottomPic.gameObject, false);
        NGUITools.SetActive(SelectPic.gameObject, false);
    }

    public void SelectItem()
    {
        NGUITools.SetActive(SelectPic.gameObject, true);
    }

    public void UnSelectItem()
    {
        NGUITools.SetActive(SelectPic.gameObject, false);
    }

    //点击相应间见逻辑
    public void OnClickItem()
    {
        if (onClickItem != null)
        {
            onClickItem(this);
        }
    }

    protected override void OnPress(bool isPressed)
    {
        // Calls the base first so NGUI's own press handling for dragging still runs.
        base.OnPress(isPressed);
        mIsPress = isPressed;
        if (isPressed)
        {
            // realtimeSinceStartup ignores Time.timeScale, so the one-second hold still triggers
            // while the game is paused.
            mStartPressTime = Time.realtimeSinceStartup + mPressShowTime;
        }
        else
        {
            mStartPressTime = long.MaxValue;
            // Closes the panel only if it exists and is active, so a quick tap never asks
            // UIManager to close anything.
            if (SingletonUnity<ItemInfoRootLogic>.Exists && SingletonUnity<ItemInfoRootLogic>.Instance.gameObject.activeInHierarchy)
            {
                SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.ItemInfoRoot);
            }
        }
    }

    /// <summary>
    /// Opens the info panel once per hold. After the panel becomes active, the second check fails
    /// on later frames, so ShowUI is not called repeatedly. The callback places the panel at this
    /// slot's world position and reads ItemGameData when it runs. Locked and empty slots never open
    /// it.
    /// </summary>
    void Update()
    {
        if (mIsPress)
        {
            if (Time.realtimeSinceStartup > mStartPressTime)
            {
                if (!SingletonUnity<ItemInfoRootLogic>.Exists || !SingletonUnity<ItemInfoRootLogic>.Instance.gameObject.activeInHierarchy)
                {
                    if (ItemGameData != null && !ItemGameData.IsEmpty())
                    {
                        SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.ItemInfoRoot, (bool a, object b) =>
                            {
                                SingletonUnity<ItemInfoRootLogic>.Instance.Reset(transform.position, ItemGameData);
                            }, null);
                    }
                }
            }
        }
    }

    //处理拖拽空保护，拖拽魔板需要自己添加
    protected override void OnDragStart()
    {
        // Only occupied slots start a drag. Skipping the base call leaves NGUI's drag unstarted.
        if (ItemGameData != null && !ItemGameData.IsEmpty())
        {
            base.OnDragStart();
        }
    }

    protected override void StartDragging()
    {
        base.StartDragging();
        // The slot is blanked here and redrawn later. A drop on itself calls Reset, and the
        // remaining paths end in UpdateBackPackUI.
        SetEmptyItem();
        // Stores the source so OnDragDropRelease can find it again after the drag ends.
        SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.CurDragItem = this;
    }

    //处理放开逻辑
    protected override void OnDragDropRelease(GameObject surface)
    {
        // Runs on the dragged slot. The surface is whatever the pointer released over. targetItem
        // is null when that object has no ItemRootLogic, and then only the named-surface branches
        // below can match.
        base.OnDragDropRelease(surface);

        PlayerDataManager playerData = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData;
        ItemRootLogic sourceItem = playerData.CurDragItem;
        ItemRootLogic targetItem = surface.GetComponent<ItemRootLogic>();

        #region 互相拖放

        //放到自己身上以后，重置自己
        if (sourceItem == targetItem)
        {
            // Nothing moved, so the source simply redraws from its unchanged data.
            sourceItem.Reset(sourceItem.ItemGameData);
            return;
        }
        //放到自己所属的GameObject上以后，即和自己属于同一个格子时(反向Box和Backpack两种情况)
        else if (targetItem != null && sourceItem.gameObject == targetItem.gameObject)
        {
            // Returning here also skips the chosen-item cleanup and UpdateBackPackUI at the end.
            return;
        }
        //放到非空物品的其他GameObject上时
        else if (targetItem != null && targetItem.ItemGameData != null)
        {
            //物品栏->装备栏
            if (targetItem.ItemGameData.ContainerType == ITEM_CONTAINER_TYPE.EQUIP_PACK && 
                sourceItem.ItemGameData.ContainerType == ITEM_CONTAINER_TYPE.Item)
            {
                // Equips only when the source is equipment, the target slot's index in the equip
                // pack equals the item's SubType, and EquipItem succeeds. If any check fails,
                // nothing moves, but the cleanup below still runs.
                if (sourceItem.ItemGameData.ItemData.ItemTypeE == ITEM_TYPE.EQUIP && 
                    playerData.EquipPackContainer.GetItemIndex(targetItem.ItemGameData) == sourceItem.ItemGameData.ItemData.SubType &&
                    Singleton<ObjManager>.Instance.MainPlayer.EquipItem(sourceItem.ItemGameData,sourceItem.ItemGameData))
                {
                    return;
                }
            }
            //装备->物品栏
            else if (targetItem.ItemGameData.ContainerType == ITEM_CONTAINER_TYPE.Item && sourceItem.ItemGameData.ContainerType == ITEM_CONTAINER_TYPE.EQUIP_PACK)
            {
                if (targetItem.ItemGameData.IsEmpty())
                {
                    // An empty target receives the unequipped item in that exact slot. The method
                    // returns whatever UnEquipItem reports.
                    Singleton<ObjManager>.Instance.MainPlayer.UnEquipItem(sourceItem.ItemGameData, targetItem.ItemGameData, false);
                    return;
                }
                else
                {
                    // An occupied target passes null as the destination. The method returns early
                    // only when UnEquipItem succeeds.
                    if (Singleton<ObjManager>.Instance.MainPlayer.UnEquipItem(sourceItem.ItemGameData, null, false))
                    {
                        return;
                    }
                }
            }
            //盒子->背包
            else if (targetItem.ItemGameData.ContainerType == ITEM_CONTAINER_TYPE.Item && sourceItem.ItemGameData.ContainerType == ITEM_CONTAINER_TYPE.BOX)
            {
                if (targetItem.ItemGameData.IsEmpty())
                {
                    if (!sourceItem.ItemGameData.IsInBag)
                    {
                        // The pickup tip appears only for items not yet flagged IsInBag. The same
                        // check is repeated in every path that moves a box item into the backpack.
                        GetItemTipLogic.GetItem(sourceItem.ItemGameData.ItemId, sourceItem.ItemGameData.StackNum, true);
                    }
                    // Adds the item at the target's backpack index first, then removes it from the
                    // current box.
                    playerData.BackPackContainer.AddItemByIndex(sourceItem.ItemGameData, playerData.BackPackContainer.GetItemIndex(targetItem.ItemGameData));
                    playerData.CurBoxContainer.RemoveItem(sourceItem.ItemGameData);
                }
                else
                {
                    // An occupied target with room in the backpack uses ForceAddItem at the
                    // target's index.
                    if (playerData.BackPackContainer.IsContainerHaveEnoughSize(sourceItem.ItemGameData))
                    {
                        if (!sourceItem.ItemGameData.IsInBag)
                        {
                            GetItemTipLogic.GetItem(sourceItem.ItemGameData.ItemId, sourceItem.ItemGameData.StackNum, true);
                        }
                        playerData.BackPackContainer.ForceAddItem(sourceItem.ItemGameData, playerData.BackPackContainer.GetItemIndex(targetItem.ItemGameData));
                    }
                    else
                    {
                        if (!sourceItem.ItemGameData.IsInBag)
                        {
                            GetItemTipLogic.GetItem(sourceItem.ItemGameData.ItemId, sourceItem.ItemGameData.StackNum, true);
                        }
                        // When the backpack is full, the two items trade places. tempItem is built
                        // from the target before the target is removed. The source then takes the
                        // target's index, and tempItem goes into the box at the source's index.
                        ItemDataGameData tempItem = new ItemDataGameData(targetItem.ItemGameData);
						playerData.BackPackContainer.RemoveItem(targetItem.ItemGameData);
						playerData.BackPackContainer.AddItemByIndex(sourceItem.ItemGameData, playerData.BackPackContainer.GetItemIndex(targetItem.ItemGameData));
                        playerData.CurBoxContainer.AddItemByIndex(tempItem,playerData.CurBoxContainer.GetItemIndex(sourceItem.ItemGameData));
                    }
                }
            }
            //背包->盒子
            else if (targetItem.ItemGameData.ContainerType == ITEM_CONTAINER_TYPE.BOX && sourceItem.ItemGameData.ContainerType == ITEM_CONTAINER_TYPE.Item)
            {
                // Backpack-to-box moves happen only while the storehouse panel is open. Otherwise
                // the drop only triggers the cleanup.
                if (SingletonUnity<StoreHouseRootLogic>.Exists && SingletonUnity<StoreHouseRootLogic>.Instance.gameObject.activeInHierarchy)
                {
                    if (targetItem.ItemGameData.IsEmpty())
                    {
                        playerData.CurBoxContainer.AddItemByIndex(sourceItem.ItemGameData, playerData.CurBoxContainer.GetItemIndex(targetItem.ItemGameData));
                        playerData.BackPackContainer.RemoveItem(sourceItem.ItemGameData);
                    }
                    else
                    {
                        // An occupied box slot goes through ForceAddItem at that slot's index, and
                        // no backpack removal is called in this branch.
                        playerData.CurBoxContainer.ForceAddItem(sourceItem.ItemGameData, playerData.CurBoxContainer.GetItemIndex(targetItem.ItemGameData));
                    }
                }
            }
            //物品栏 互相
            else if (targetItem.ItemGameData.ContainerType == sourceItem.ItemGameData.ContainerType)
            {
                // Both sides share one container type, so a single container, looked up by that
                // type, handles the stack or swap.
                ItemContainer tempContainer = playerData.GetItemContainerByType(targetItem.ItemGameData.ContainerType);
				//相同物品并且目标物品格子不为空，相加 
				if (targetItem.ItemGameData != null && !targetItem.ItemGameData.IsEmpty() && sourceItem.ItemGameData.ItemId == targetItem.ItemGameData.ItemId)
                {
					// Free room in the target stack. For example, with a Stack of 20 and a target
					// of 15, restNum is 5. A source of 4 merges fully and is removed. A source of
					// 8 fills the target to 20 and leaves 3. A full target swaps instead.
					int restNum = targetItem.ItemGameData.ItemData.Stack - targetItem.ItemGameData.StackNum;
					if (restNum == 0)
					{
						tempContainer.SwapItem(sourceItem.ItemGameData, targetItem.ItemGameData);
					}
					else
					{
						if (restNum >= sourceItem.ItemGameData.StackNum)//剩余容量大于等于拖拽数量
						{
							targetItem.ItemGameData.StackNum += sourceItem.ItemGameData.StackNum;
							tempContainer.RemoveItem(sourceItem.ItemGameData);
						}
						else
						{
							targetItem.ItemGameData.StackNum += restNum;
							sourceItem.ItemGameData.StackNum -= restNum;
						}
					} 
                }
                else
                {
                    // Different items, or an empty target, simply swap places.
                    tempContainer.SwapItem(sourceItem.ItemGameData, targetItem.ItemGameData);
                }
                
            }
        }
        #endregion

        #region 拖放到丢弃 存放 扔掉 装备

        //放到全局的Drop上
        else if (surface.gameObject.name.Equals("D"))
        {
            // Asks for confirmation with text ids 5006 and 5005. The item is removed from its own
            // container, and the backpack redrawn, only when OK is pressed. Until then the slot is
            // redrawn by the call at the end.
            MessageBoxLogic.OpenOKCancelBox(DataManager.GetTextById(5006), DataManager.GetTextById(5005),
                () => { playerData.GetItemContainerByType(sourceItem.ItemGameData.ContainerType).RemoveItem(sourceItem.ItemGameData); SingletonUnity<UIManager>.Instance.UpdateBackPackUI(); }, null, null, null);
        }
        //放到全局的Box上,
        //Box只处理物品栏物品
        else if (surface.gameObject.name.Equals("Box"))
        {
            if (sourceItem.ItemGameData.ContainerType == ITEM_CONTAINER_TYPE.Item)
            {
                // Only backpack items are accepted, and they are forced into the box at index 0.
                playerData.CurBoxContainer.ForceAddItem(sourceItem.ItemGameData, 0);
            }
        }
        //放到全局的BackPack上,
        //BackPack只处理装备栏栏物品和盒子物品
        else if (surface.gameObject.name.Equals("B"))
        {
            // Equipment is unequipped with no destination slot, and box items are forced into the
            // backpack at index 0. Backpack items dropped here are left alone.
            if (sourceItem.ItemGameData.ContainerType == ITEM_CONTAINER_TYPE.EQUIP_PACK)
            {
                Singleton<ObjManager>.Instance.MainPlayer.UnEquipItem(sourceItem.ItemGameData, null, false);
            }
            else if (sourceItem.ItemGameData.ContainerType == ITEM_CONTAINER_TYPE.BOX)
            {
                if (!sourceItem.ItemGameData.IsInBag)
                {
                    GetItemTipLogic.GetItem(sourceItem.ItemGameData.ItemId, sourceItem.ItemGameData.StackNum, true);
                }
                playerData.BackPackContainer.ForceAddItem(sourceItem.ItemGameData, 0);
            }
        }
        //放到被标识为装备gameobject上
        else if (surface.gameObject.name.Equals("E"))
        {
            //发送装备消息
            if (sourceItem.ItemGameData.ItemData.ItemTypeE == ITEM_TYPE.EQUIP &&
                sourceItem.ItemGameData.ContainerType == ITEM_CONTAINER_TYPE.Item)
            {
                // Only equipment still in the backpack is equipped. The same data is passed as
                // both arguments.
                Singleton<ObjManager>.Instance.MainPlayer.EquipItem(sourceItem.ItemGameData, sourceItem.ItemGameData);
            }
        }

        #endregion

        // Reached by every path that did not return early, including drops that moved nothing. It
        // clears any chosen item on the three panels, then redraws the backpack.
        if (SingletonUnity<BoxRootLogic>.Exists)
        {
            SingletonUnity<BoxRootLogic>.Instance.CurChooseItem = null;
        }

        if (SingletonUnity<BackPackRootLogic>.Exists)
        {
            SingletonUnity<BackPackRootLogic>.Instance.CurChooseItem = null;
        }

        if (SingletonUnity<StoreHouseRootLogic>.Exists)
        {
            SingletonUnity<StoreHouseRootLogic>.Instance.CurChooseItem = null;
        }

        SingletonUnity<UIManager>.Instance.UpdateBackPackUI();
    }

    /// <summary>
    /// NGUI sends this by message name on a double click. It forwards the slot to the callback
    /// given to Init.
    /// </summary>
    private void OnDoubleClick()
    {
        if (onDoubleClickItem != null)
        {
            onDoubleClickItem(this);
        }
    }
}
