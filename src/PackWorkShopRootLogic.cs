/*
 * Drives a workshop screen that lists the recipes a building can produce, shows the selected
 * recipe's stats and resource costs, and starts, tracks and collects production. Reset pauses game
 * time, moves the camera, makes sure there are enough slots, fills them through RefreshItemObjList
 * and selects one. Slot clicks come back through WorkShopItemObj.OnClickItem into OnClickItemObj,
 * which fills the info page. Update polls the current production every frame and collects it
 * automatically when it finishes. OnClickCloseBtn restores time scale and the camera.
 */
using UnityEngine;
using System.Collections.Generic;

public class PackWorkShopRootLogic : UIBase<PackWorkShopRootLogic>
{
    public UITable ItemRootTable;

    public List<WorkShopItemObj> ItemObjList;

    public UILabel DiamondLabel;

    public UILabel ItemNameLabel;
    public UILabel ItemInfoLabel;
    public UISprite ItemIcon;
    public GameObject EquipStateRoot;
    public List<UISprite> EquipStatePicList;
    public List<UILabel> EquipStateLabelList;

    public GameObject ItemStateRoot;
    public List<UISprite> ItemStatePicList;
    public List<UILabel> ItemStateLabelList;

    public List<UISprite> ResourceItemPicList;
    public List<UILabel> ResourceItemLabel;
    public List<GameObject> ResourceItemObj;

    public GameObject UnlockRoot;
    public GameObject LockRoot;
    public UILabel LockLabel;
    public Transform CurCamTargetTrans;

    /// <summary>
    /// The building whose ID and ProduceIdList drive every list refresh; it is set in Reset, so
    /// Reset must run before Refresh or any click.
    /// </summary>
    private BuildingData mCurBuildingData;

    private WorkShopItemObj mCurItemObj;
    /// <summary>
    /// Quantity multiplier applied to resource costs on the info page and passed to ProduceItem.
    /// </summary>
    private int mCurNeedProduceNum;

    /// <summary>
    /// Production in progress for the selected item, or null when it is idle; non-null switches the
    /// page to the progress slider.
    /// </summary>
    private ProduceDataGameData mCurProduceGameData;
    private ItemData mCurItemData;

    public UIButton ProduceBtn;
    public UISlider ProgressSlider;
    public UIWidget CloseBtnRootWidget;
    public UIWidget CloseBtnCollider;

    /// <summary>
    /// The building's current production entries; only the first entry is matched against slots.
    /// </summary>
    private List<ProduceDataGameData> mCurProduceDataList;
    /// <summary>
    /// Reused buffers refilled by GetEnableItemIdList on each refresh: unlocked IDs, and IDs
    /// flagged as new.
    /// </summary>
    private List<int> enableIdList = new List<int>();
    private List<int> newIdList = new List<int>();

    public void Reset(BuildingData curData, Transform camTargetTrans)
    {
        if (curData.ID == (int)BUILDING_TYPE.ITEM_HOUSE)
        {
            Platform.flurryLogEventMap(915);
        }
        else if (curData.ID == 2001)
        {
            Platform.flurryLogEventMap(914);
        }

        // Game time is paused while the screen is open; OnClickCloseBtn sets it back to 1.
        Time.timeScale = 0;
        SingletonUnity<CameraCtl>.Instance.LerpToTarget(camTargetTrans);
        // 获得制造列表
        List<int> tempIdList = curData.ProduceIdList;
        mCurBuildingData = curData;
        // Extra slots are cloned from the first one, so the list must start with at least one
        // slot; e.g. 6 recipes and 4 slots clones 2 more, named "4" and "5".
        int interval = tempIdList.Count - ItemObjList.Count;
        if (interval > 0)
        {
            for (int i = 0; i < interval; i++)
            {
                GameObject temp = Instantiate(ItemObjList[0].gameObject);
                temp.gameObject.name = ItemObjList.Count.ToString();
                temp.transform.parent = ItemObjList[0].transform.parent;
                temp.transform.localScale = Vector3.one;
                ItemObjList.Add(temp.GetComponent<WorkShopItemObj>());
                ItemObjList[ItemObjList.Count - 1].UnSelectItem();
            }
            // Repositioning the table lays out the newly cloned slots.
            ItemRootTable.Reposition();
        }

        // 刷新物品背包按钮
        RefreshItemObjList();

        // Selects the slot whose item is being produced, or else the first slot; the click reaches
        // OnClickItemObj through WorkShopItemObj.
        if (mCurProduceDataList.Count > 0)
        {
            for (int i = 0; i < ItemObjList.Count; i++)
            {
                if (ItemObjList[i].CurItemData.ID == mCurProduceDataList[0].ItemId)
                {
                    ItemObjList[i].OnClickItem();
                    break;
                }
            }
        }
        else
        {
            ItemObjList[0].OnClickItem();
        }
    }

    public void Refresh()
    {
        RefreshItemObjList();

        // Reselects by item ID rather than by slot object because the refresh can reorder the
        // slots.
        if (mCurItemData != null)
        {
            for (int i = 0; i < ItemObjList.Count; i++)
            {
                if (ItemObjList[i].CurItemData.ID == mCurItemData.ID)
                {
                    ItemObjList[i].OnClickItem();
                    break;
                }
            }
        }
        else if (mCurItemObj != null)
        {
            mCurItemObj.OnClickItem();
        }
    }

    public void RefreshItemObjList()
    {
        // 生产列表
        mCurProduceDataList = PlayerData.GetProduceDataGameDataList((BUILDING_TYPE)mCurBuildingData.ID);

        enableIdList.Clear();
        newIdList.Clear();
        WorkShopRootLogic.GetEnableItemIdList(mCurBuildingData.ProduceIdList, newIdList, enableIdList);

        // Builds the display order: unlocked IDs first, then the building's remaining IDs in their
        // original order. E.g. ProduceIdList [5,6,7] with enabled [7,5] gives [7,5,6], and slot 2
        // is shown locked because its index is not below the enabled count.
        List<int> tempIdList = new List<int>(enableIdList);
        for (int i = 0; i < mCurBuildingData.ProduceIdList.Count; i++)
        {
            if (!enableIdList.Contains(mCurBuildingData.ProduceIdList[i]))
            {
                tempIdList.Add(mCurBuildingData.ProduceIdList[i]);
            }
        }

        for (int i = 0; i < ItemObjList.Count; i++)
        {
            // Slots past the ID count are hidden, not destroyed, so a later refresh can reuse
            // them.
            if (i < tempIdList.Count)
            {
                NGUITools.SetActive(ItemObjList[i].gameObject, true);
                // 检查当前制造
                if ((mCurProduceDataList.Count > 0) && (tempIdList[i] == mCurProduceDataList[0].ItemId))
                {
                    ItemObjList[i].Reset(tempIdList[i], mCurProduceDataList[0], i>=enableIdList.Count, newIdList.Contains(tempIdList[i]));
                }
                else
                {
                    ItemObjList[i].Reset(tempIdList[i], null, i >= enableIdList.Count, newIdList.Contains(tempIdList[i]));
                }
            }
            else
            {
                NGUITools.SetActive(ItemObjList[i].gameObject, false);
            }
        }
    }

    public void OnClickItemObj(WorkShopItemObj clickItem)
    {
        // 设置当前被选物品
        if (mCurItemObj != null)
        {
            mCurItemObj.UnSelectItem();
        }
        mCurItemObj = clickItem;
        mCurItemObj.SelectItem();
        // 取消提示
        NGUITools.SetActive(mCurItemObj.ItemTipPic.gameObject, false);

        // 是否已在已点击id中记录
        if (!PlayerData.ClickedItemIdList.Contains(mCurItemObj.CurItemData.ID))
        {
            // 是否是可解锁物品
            if (enableIdList.Contains(mCurItemObj.CurItemData.ID))
            {
                PlayerData.ClickedItemIdList.Add(mCurItemObj.CurItemData.ID);
            }
        }

        // 刷新界面
        if (clickItem.CurProduceData != null)
        {
            RefreshWorkShopInfoPage(clickItem.CurItemData, clickItem.CurProduceData, clickItem.CurProduceData.TargetProduceNum);
        }
        else
        {
            if (mCurProduceDataList.Count > 0)
            {
                RefreshWorkShopInfoPage(clickItem.CurItemData, clickItem.CurProduceData, 1);
            }
            else
            {
                RefreshWorkShopInfoPage(clickItem.CurItemData, clickItem.CurProduceData, 1);
            }
        }
        CheckTutorialEvent(TUTORIAL_STEP.CLICK_PICKAXE_ICON);
    }

    public void RefreshWorkShopInfoPage(ItemData itemData, ProduceDataGameData produceData, int produceNum)
    {
        // Stores the selection and multiplier so the produce button and the timeline act on the
        // item shown.
        mCurItemData = itemData;
        mCurNeedProduceNum = produceNum;

        ItemNameLabel.text = itemData.ItemNameS;
        mCurProduceGameData = produceData;
        // 获得 信息 图片和名字
        ItemInfoLabel.text = itemData.DescriptionS;
        DiamondLabel.text = PlayerData.Diamond.ToString();
        ItemIcon.spriteName = itemData.BackPackIcon;

        // Stat rows depend on subtype: bomb-type food and weapons show attack, other food shows
        // one row per food effect, BAOZHA shows no stats, and any other equipment shows defence
        // plus cold protection.
        if (mCurItemData.ItemTypeE == ITEM_TYPE.EQUIP)
        {
            EquipData tempData = DataManager.GetEquipDataById(mCurItemData.ID);
			if (mCurItemData.SubType == (int)SUB_TYPE.FOOD)
			{
                if (tempData.WeaponTypeE == WEAPON_TYPE.BOMB)
                {
                    NGUITools.SetActive(EquipStateRoot, true);
                    NGUITools.SetActive(ItemStateRoot, false);
                    NGUITools.SetActive(EquipStatePicList[0].gameObject, true);
                    NGUITools.SetActive(EquipStatePicList[1].gameObject, false);

                    EquipStatePicList[0].spriteName = GameDefine.GetAttributeIcon(ATTRIBUTE_TYPE.ATK);
                    EquipStateLabelList[0].text = string.Format("+{0}", tempData.Atk);

                    Vector2 tempVector = GameDefine.GetAttrIconSizeDic(EquipStatePicList[0].spriteName);
                    EquipStatePicList[0].width = (int)tempVector.x;
                    EquipStatePicList[0].height = (int)tempVector.y;
                }
                else
                {
    				NGUITools.SetActive(EquipStateRoot, false);
    				NGUITools.SetActive(ItemStateRoot, true);
    				// Rows beyond the effect count are hidden; effects beyond the row count are
    				// not shown.
    				for (int i = 0; i < ItemStatePicList.Count; i++)
    				{
    					if (i < tempData.FoodEffectVal.Count)
    					{
    						NGUITools.SetActive(ItemStatePicList[i].gameObject, true);
    						// Condition-removal effects pick an icon by value 1 to 3 and always
    						// read -1; any other value leaves the previous sprite in place.
    						if (tempData.FoodEffectVal[i].Key == ATTRIBUTE_TYPE.REMOVE_CONDITION)
    						{
    							if (tempData.FoodEffectVal[i].Value == 1)
    							{
    								// 寒冷
    								ItemStatePicList[i].spriteName = "hanleng";
    							}
    							else if (tempData.FoodEffectVal[i].Value == 2)
    							{
    								// 中毒
    								ItemStatePicList[i].spriteName = "zhongdu";
    							} 
    							else if (tempData.FoodEffectVal[i].Value == 3)
    							{
    								// 生病
    								ItemStatePicList[i].spriteName = "shengbing";
    							}
    							ItemStateLabelList[i].text = "-1";
    						}
    						else
    						{
    							ItemStatePicList[i].spriteName = GameDefine.GetAttributeIcon(tempData.FoodEffectVal[i].Key);
    							// Non-negative values get an explicit plus sign; negative values
    							// already carry their minus.
    							if (tempData.FoodEffectVal[i].Value >= 0)
    							{
    								ItemStateLabelList[i].text = string.Format("+{0}", tempData.FoodEffectVal[i].Value);
    							}
    							else
    							{
    								ItemStateLabelList[i].text = string.Format("{0}", tempData.FoodEffectVal[i].Value);
    							}
    						}
    
    						// Each icon is resized to the size registered for its sprite name.
    						Vector2 tempVector = GameDefine.GetAttrIconSizeDic(ItemStatePicList[i].spriteName);
    						ItemStatePicList[i].width = (int)tempVector.x;
    						ItemStatePicList[i].height = (int)tempVector.y;
    					}
    					else
    					{
    						NGUITools.SetActive(ItemStatePicList[i].gameObject, false);
    					}
    				}
                }
			}
			else if (mCurItemData.SubType == (int)SUB_TYPE.WEAPON)
			{
				NGUITools.SetActive(EquipStateRoot, true);
				NGUITools.SetActive(ItemStateRoot, false);
				NGUITools.SetActive(EquipStatePicList[0].gameObject, true);
				NGUITools.SetActive(EquipStatePicList[1].gameObject, false);

				EquipStatePicList[0].spriteName = GameDefine.GetAttributeIcon(ATTRIBUTE_TYPE.ATK);
				EquipStateLabelList[0].text = string.Format("+{0}", tempData.Atk);

				Vector2 tempVector = GameDefine.GetAttrIconSizeDic(EquipStatePicList[0].spriteName);
				EquipStatePicList[0].width = (int)tempVector.x;
				EquipStatePicList[0].height = (int)tempVector.y;
			}
            else if (mCurItemData.SubType == (int)SUB_TYPE.BAOZHA)
            {
                NGUITools.SetActive(EquipStateRoot, false);
                NGUITools.SetActive(ItemStateRoot, false);
            }
            else
			{
				NGUITools.SetActive(EquipStateRoot, true);
				NGUITools.SetActive(ItemStateRoot, false);
				NGUITools.SetActive(EquipStatePicList[0].gameObject, true);
				NGUITools.SetActive(EquipStatePicList[1].gameObject, true);

				EquipStatePicList[0].spriteName = GameDefine.GetAttributeIcon(ATTRIBUTE_TYPE.DEF);
				EquipStateLabelList[0].text = string.Format("+{0}", tempData.Def);
				EquipStatePicList[1].spriteName = GameDefine.GetAttributeIcon(ATTRIBUTE_TYPE.COLD_LIMIT);
				EquipStateLabelList[1].text = string.Format("+{0}", tempData.ColdDefVal);

				Vector2 tempVector = GameDefine.GetAttrIconSizeDic(EquipStatePicList[0].spriteName);
				EquipStatePicList[0].width = (int)tempVector.x;
				EquipStatePicList[0].height = (int)tempVector.y;

				tempVector = GameDefine.GetAttrIconSizeDic(EquipStatePicList[1].spriteName);
				EquipStatePicList[1].width = (int)tempVector.x;
				EquipStatePicList[1].height = (int)tempVector.y;
			}
        }
        else
        {
            NGUITools.SetActive(EquipStateRoot, false);
            NGUITools.SetActive(ItemStateRoot, false);
        }

        for (int i = 0; i < ResourceItemPicList.Count; i++)
        {
            // Resource rows follow ResourceIdList; ResourceItemDataList, ResourceNumList and
            // ResourceItemObj are indexed in parallel and must be at least as long.
            if (i < itemData.ResourceIdList.Count)
            {
                NGUITools.SetActive(ResourceItemObj[i], true);
                ResourceItemPicList[i].spriteName = itemData.ResourceItemDataList[i].BackPackIcon;

                // Cost scales with quantity; e.g. 3 per unit at quantity 2 needs 6.
                int needNum = itemData.ResourceNumList[i] * mCurNeedProduceNum;

                int hasNum = 0;

                // The fire resource is not a backpack stack: it counts as 1 when the player is
                // near a fire and 0 otherwise.
                if (itemData.ResourceIdList[i] == GameDefine.FireItemId)
                {
                    if (PlayerData.IsNearFire)
                    {
                        hasNum = 1;
                    }
                    else
                    {
                        hasNum = 0;
                    }
                }
                else
                {
                    hasNum = PlayerData.BackPackContainer.GetItemStackNumById(itemData.ResourceIdList[i]);
                }

                // The label reads have/need; a shortfall colours the have count red with NGUI
                // colour markup, e.g. "[ff0000]4[-]/6".
                if (needNum <= hasNum)
                {
                    ResourceItemLabel[i].text = string.Format("{1}/{0}", needNum, hasNum);
                }
                else
                {
                    ResourceItemLabel[i].text = string.Format("[ff0000]{1}[-]/{0}", needNum, hasNum);
                }
            }
            else
            {
                NGUITools.SetActive(ResourceItemObj[i], false);
            }
        }

        // Locked items show which item must be produced to unlock them, in place of the produce
        // controls.
        if (enableIdList.Contains(itemData.ID))
        {
            NGUITools.SetActive(UnlockRoot, true);
            NGUITools.SetActive(LockRoot, false);

            // Idle items show the produce button; for running production, UpdateTimeLine handles
            // the switch.
            if (mCurProduceGameData == null)
            {
                NGUITools.SetActive(ProduceBtn.gameObject, true);
                NGUITools.SetActive(ProgressSlider.gameObject, false);
            }
            else
            {
                UpdateTimeLine();
            }
        }
        else
        {
            NGUITools.SetActive(UnlockRoot, false);
            NGUITools.SetActive(LockRoot, true);
            LockLabel.text = string.Format("Produce {0} to Unlock", DataManager.GetItemDataById(itemData.Unlock_Id).ItemNameS);
        }
    }

    public void UpdateTimeLine()
    {
        if (mCurProduceGameData != null)
        {
            // Called every frame from Update; finished production is collected here without any
            // click.
            int finishedNum = mCurProduceGameData.GetCurProduceNumReal();

            ProgressSlider.value = mCurProduceGameData.GetProducePercentReal();

            if(finishedNum < mCurProduceGameData.TargetProduceNum)
            {
				// The button-to-slider swap happens once, while the button is still active.
				if (ProduceBtn.gameObject.activeInHierarchy == true)
				{
					NGUITools.SetActive(ProduceBtn.gameObject, false);
					NGUITools.SetActive(ProgressSlider.gameObject, true);
				}
            }
            else
            {
                OnClickCollectBtn();
            }
        }
    }

    /// <summary>
    /// Returns false at the first resource whose stack is below the per-unit count times targetNum;
    /// an item with no resources passes.
    /// </summary>
    private bool IsHaveEnoughResource(int targetNum)
    {
        for (int i = 0; i < mCurItemData.ResourceIdList.Count; i++)
        {
            if (PlayerData.BackPackContainer.GetItemStackNumById(mCurItemData.ResourceIdList[i]) < mCurItemData.ResourceNumList[i] * targetNum)
            {
                return false;
            }
        }
        return true;
    }

    public void OnClickCollectBtn()
    {
        // CollectItem takes the production by ref and may replace it; on failure only a log line
        // is written.
        if (PlayerData.CollectItem(ref mCurProduceGameData, (BUILDING_TYPE)mCurBuildingData.ID, false))
        {
            // Each item ID is added to the produced list only once.
            if (!PlayerData.ProducedItemIdList.Contains(mCurItemData.ID))
            {
                PlayerData.ProducedItemIdList.Add(mCurItemData.ID);
            }
            // Refresh rebuilds the slots and reselects the item so the page reflects the collected
            // state.
            Refresh();
			CheckTutorialEvent(TUTORIAL_STEP.WAIT_PRODUCE_AXE);
            CheckTutorialEvent(TUTORIAL_STEP.WAIT_PRODUCE_PICKAXE);
            SingletonDontDestoryUnity<SoundManager>.Instance.PlaySoundEffect(113, 1f, null);
        }
        else
        {
            Debug.Log("Not Collect!!!!!!!!!!!!!!!!");
        }
    }

    public void OnClickProduceBtn()
    {
        // Backpack space for the full quantity is checked before ProduceItem; when the backpack is
        // full, a tip text is shown and nothing is produced.
        if (PlayerData.BackPackContainer.IsContainerHaveEnoughSize(mCurItemData.ID, mCurNeedProduceNum))
        {        
            // 可以生产
            if (PlayerData.ProduceItem(mCurItemData, mCurNeedProduceNum, (BUILDING_TYPE)mCurBuildingData.ID))
            {
                Refresh();

                // 玩家动作
                Singleton<ObjManager>.Instance.MainPlayer.ProduceItem(mCurItemData.ProduceTime * 0.8f);                
                CheckTutorialEvent(TUTORIAL_STEP.CLICK_PRODUCE_AXE_BTN);
                CheckTutorialEvent(TUTORIAL_STEP.CLICK_PRODUCE_PICKAXE_BTN);
            }
        }
        else
        {
            // 背包已满
            SystemTipRootLogic.ShowTips(DataManager.GetTextById(2001));
        }
    }

    public void OnClickAddDiamondBtn()
    {
        SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.ShopRoot, (bool isCreate, object param) => {
            SingletonUnity<ShopRootLogic>.Instance.Reset(SHOP_TYPE.DIAMOND);
        }, null);
    }

    public void OnClickCloseBtn()
    {
        // Undoes the pause set in Reset before the tutorial checks and camera move run.
        Time.timeScale = 1;
        if (SingletonUnity<CtlBtnLogic>.IsActive)
        {
            SingletonUnity<CtlBtnLogic>.Instance.UpdateProduceTip();
        }

        // 教学节点
        CheckTutorialEvent(TUTORIAL_STEP.CLOSE_WORK_SHOP);
        CheckTutorialEvent(TUTORIAL_STEP.CLICK_WORKSHOP_CLOSE_BTN_PICKAXE);

        // The camera returns before the UI is closed.
        SingletonUnity<CameraCtl>.Instance.LerpBack();
        SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.PackWorkShopRoot);
    }

    // 生产条同步
    void Update()
    {
        UpdateTimeLine();
    }

    public void UpdateMoney()
    {
        DiamondLabel.text = PlayerData.Diamond.ToString();
	}
}
