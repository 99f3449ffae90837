/*
 * Drives a workshop panel for one building. Reset pauses game time, moves the camera, sizes the
 * item slot list to the building's producible ids and selects a starting item. RefreshItemObjList
 * rebuilds the slots from player data, and OnClickItemObj selects one. RefreshWorkShopInfoPage
 * then fills the detail side with resource counts, quantity, lock state and action buttons. The
 * produce, speed-up and collect handlers change player data and then call Refresh, which rebuilds
 * the slots and reselects the same item. While the panel is open, Update re-runs UpdateTimeLine
 * about once a second on unscaled time, and OnClickCloseBtn restores the time scale and camera.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WorkShopRootLogic : UIBase<WorkShopRootLogic>
{
	public UITable ItemRootTable;
	public List<WorkShopItemObj> ItemObjList;
	
	public UILabel DiamondLabel;
	public UILabel ItemNameLabel;
	public UILabel ItemInfoLabel;
	public UISprite ItemIcon;

	public List<UISprite> ResourceItemPicList;
	public List<UILabel> ResourceItemLabel;
	public List<GameObject> ResourceItemObj;

	public UILabel ProduceItemLabel;
	public UILabel NeedTimeLabel;
	public UISlider NeedTimeSlider;

	public GameObject UnlockRoot;

	public GameObject LockRoot;
	public UILabel LockLabel;

	/// <summary>
	/// Set by Reset. Its ID is cast to BUILDING_TYPE for every production lookup, and its
	/// ProduceIdList is the full set of items this screen can show.
	/// </summary>
	private BuildingData mCurBuildingData;
	private WorkShopItemObj mCurItemObj;
	/// <summary>
	/// The quantity that is shown and used for resource needs and time. The reduce button keeps it
	/// at 1 or more, and a value of 0 disables production.
	/// </summary>
	private int mCurNeedProduceNum;

	/// <summary>
	/// The production running for the selected item, or null when there is none; null means the
	/// quantity controls are editable.
	/// </summary>
	private ProduceDataGameData mCurProduceGameData;
	private ItemData mCurItemData;
	public UILabel SpeedUpGoldLabel;

	public Transform CurCamTargetTrans;

	public UIButton ReduceNumBtn;
	public UIButton AddNumBtn;
	public UIButton SpeedUpBtn;
	public UIButton CollectBtn;
	public UIButton ProduceBtn;

	/// <summary>
	/// Productions started in this building and not yet collected; only the first entry is matched
	/// against items.
	/// </summary>
	List<ProduceDataGameData> mCurProduceDataList;

	/// <summary>
	/// Ids that are unlocked, and the subset that still carries the new marker. Both are refilled
	/// by RefreshItemObjList and read when selecting an item and drawing the lock state.
	/// </summary>
	private List<int> enableIdList=new List<int>();
	private List<int> newIdList=new List<int>();

	public void Reset(BuildingData curData, Transform camTargetTrans)
	{
		Platform.flurryLogEventMap((int)FlurryEvent.OpenWorkShopRoot);
		// Pauses scaled time while the panel is open. OnClickCloseBtn sets it back to 1, and
		// Update uses unscaled time so the timer keeps moving.
		Time.timeScale=0;

		SingletonUnity<CameraCtl>.Instance.LerpToTarget(camTargetTrans);

		List<int> produceIdList=curData.ProduceIdList;
		mCurBuildingData=curData;

		// Slots are only ever added, by cloning the first slot, so ItemObjList needs at least one
		// slot as the template; extra slots are hidden in RefreshItemObjList.
		int deltaItemNum=produceIdList.Count-ItemObjList.Count;

		if(deltaItemNum>0)
		{
			for(int i=0;i<deltaItemNum;i++)
			{
				GameObject tempObj=Instantiate(ItemObjList[0].gameObject);
				// Each clone is named by its index in the list.
				tempObj.gameObject.name=ItemObjList.Count.ToString();
				tempObj.transform.parent=ItemObjList[0].transform.parent;
				tempObj.transform.localScale=Vector3.one;
				ItemObjList.Add(tempObj.GetComponent<WorkShopItemObj>());
				ItemObjList[ItemObjList.Count-1].UnSelectItem();
			}
			ItemRootTable.Reposition();
		}

		RefreshItemObjList();

		// Opens on the item already in production so its timer shows; otherwise opens on the first
		// slot.
		if(mCurProduceDataList.Count>0)
		{
			for(int i=0;i<ItemObjList.Count;i++)
			{
				if(ItemObjList[i].CurItemData.ID==mCurProduceDataList[0].ItemId)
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

	/// <summary>
	/// Reselects by item id rather than by slot, because rebuilding can move an item to another
	/// slot when the set of unlocked ids changes.
	/// </summary>
	public void Refresh()
	{
		RefreshItemObjList();

		if(mCurItemData!=null)
		{
			for(int i=0;i<ItemObjList.Count;i++)
			{
				if(ItemObjList[i].CurItemData.ID==mCurItemData.ID)
				{
					ItemObjList[i].OnClickItem();
					break;
				}
			}
		}
		else if(mCurItemObj!=null)
		{
			mCurItemObj.OnClickItem();
		}
	}

	public void RefreshItemObjList()
	{
		mCurProduceDataList=PlayerData.GetProduceDataGameDataList((BUILDING_TYPE)mCurBuildingData.ID);//Find out which production was started, but not completed

		enableIdList.Clear();
		newIdList.Clear();
		GetEnableItemIdList(mCurBuildingData.ProduceIdList,newIdList,enableIdList);

		//enableIdList will be the producable item (had produced item before),
		//newIdList is the new wnable item (have new icon).

		List<int> showIdList=new List<int>(enableIdList);
		// Locked ids follow the unlocked ones, keeping ProduceIdList order within each group. For
		// example, ids [A,B,C] with only C unlocked show as [C,A,B].
		for(int i=0;i<mCurBuildingData.ProduceIdList.Count;i++)
		{
			if(!enableIdList.Contains(mCurBuildingData.ProduceIdList[i]))
			{
				showIdList.Add(mCurBuildingData.ProduceIdList[i]);
			}
		}

		for(int i=0;i<ItemObjList.Count;i++)
		{
			if(i<showIdList.Count)
			{
				NGUITools.SetActive(ItemObjList[i].gameObject,true);

				// Only the slot whose id matches the first running production receives its data.
				// The third argument marks slots at or past the unlocked count as locked.
				if(mCurProduceDataList.Count>0&&showIdList[i]==mCurProduceDataList[0].ItemId)
				{
					ItemObjList[i].Reset(showIdList[i],mCurProduceDataList[0],i>=enableIdList.Count,newIdList.Contains(showIdList[i]));
				}
				else
				{
					ItemObjList[i].Reset(showIdList[i],null,i>=enableIdList.Count,newIdList.Contains(showIdList[i]));
				}
			}
			else
			{
				NGUITools.SetActive(ItemObjList[i].gameObject,false);
			}
		}
	}

	public void OnClickItemObj(WorkShopItemObj clickItem)
	{
		if(mCurItemObj!=null)
		{
			mCurItemObj.UnSelectItem();
		}

		mCurItemObj=clickItem;
		mCurItemObj.SelectItem();

		// Hides the slot's tip sprite on selection.
		NGUITools.SetActive(mCurItemObj.ItemTipPic.gameObject,false);

		// Only unlocked items are recorded as clicked, so they drop out of newIdList on the next
		// GetEnableItemIdList.
		if(!PlayerData.ClickedItemIdList.Contains(mCurItemObj.CurItemData.ID)&&enableIdList.Contains(mCurItemObj.CurItemData.ID))
		{
			PlayerData.ClickedItemIdList.Add(mCurItemObj.CurItemData.ID);
		}

		if(clickItem.CurProduceData!=null)
		{
			RefreshWorkShopInfoPage(clickItem.CurItemData,clickItem.CurProduceData,clickItem.CurProduceData.TargetProduceNum,true);
		}
		else
		{
			// When another item is already in production here, the page opens without action
			// buttons, so a second production cannot be started while one is running.
			if(mCurProduceDataList.Count>0)
			{
				RefreshWorkShopInfoPage(clickItem.CurItemData,clickItem.CurProduceData,1,false);
			}
			else
			{
				RefreshWorkShopInfoPage(clickItem.CurItemData,clickItem.CurProduceData,1,true);
			}
		}
	}

	/// <summary>
	/// Stores the item, production (or null) and quantity as the current selection that the click
	/// handlers use, then redraws the detail page from them.
	/// </summary>
	public void RefreshWorkShopInfoPage(ItemData itemData,ProduceDataGameData produceData,int produceNum,bool isShowBtn)
	{
		mCurItemData=itemData;
		mCurNeedProduceNum=produceNum;

		ItemNameLabel.text=itemData.ItemNameS;
		mCurProduceGameData=produceData;
		ItemInfoLabel.text=itemData.DescriptionS;

		DiamondLabel.text=PlayerData.Diamond.ToString();
		ItemIcon.spriteName=itemData.BackPackIcon;

		//Need Item
		for(int i=0;i<ResourceItemPicList.Count;i++)
		{
			if(i<itemData.ResourceIdList.Count)
			{
				NGUITools.SetActive(this.ResourceItemObj[i],true);

				ResourceItemPicList[i].spriteName=itemData.ResourceItemDataList[i].BackPackIcon;
				// Needs scale with quantity. For example, 3 per item at quantity 2 needs 6; with 4
				// in the backpack the label reads 4/6, with the have count in red.
				int needNum=itemData.ResourceNumList[i]*mCurNeedProduceNum;
				int haveNum=0;

				// The fire resource is not a backpack item: it counts as 1 when the player is near
				// a fire and 0 otherwise.
				if(itemData.ResourceIdList[i]==GameDefine.FireItemId)
				{
					if(PlayerData.IsNearFire)
					{
						haveNum=1;
					}
					else
					{
						haveNum=0;
					}
				}
				else
				{
					haveNum=PlayerData.BackPackContainer.GetItemStackNumById(itemData.ResourceIdList[i]);
				}
				if(needNum<=haveNum)
				{
					ResourceItemLabel[i].text=string.Format("{1}/{0}",needNum,haveNum);
				}
				else
				{
					ResourceItemLabel[i].text=string.Format("[ff0000]{1}[-]/{0}",needNum,haveNum);
				}
			}
			else
			{
				NGUITools.SetActive(this.ResourceItemObj[i],false);
			}
		}

		//Produce Item
		ProduceItemLabel.text=mCurNeedProduceNum.ToString();

		if(enableIdList.Contains(itemData.ID))
		{
			//Unlock
			NGUITools.SetActive(UnlockRoot,true);
			NGUITools.SetActive(LockRoot,false);

			if(mCurProduceGameData==null)//If this produce already start,don't reset this mode
			{
				// For example, quantity 3 of an item with ProduceTime 20 shows a formatted total
				// of 60.
				int needProduceTime=mCurNeedProduceNum*mCurItemData.ProduceTime;
				NeedTimeLabel.text=TimeTools.GetMinSecStr(needProduceTime);
				NGUITools.SetActive(ProduceBtn.gameObject,true);
				NGUITools.SetActive(CollectBtn.gameObject,false);
				NGUITools.SetActive(SpeedUpBtn.gameObject,false);
				NeedTimeSlider.value=0;

				if(mCurNeedProduceNum==0)
				{
					ProduceBtn.isEnabled=false;
					ReduceNumBtn.isEnabled=false;
				}
				else
				{
					ProduceBtn.isEnabled=true;
					ReduceNumBtn.isEnabled=true;
				}

				AddNumBtn.isEnabled=true;
			}
			else
			{
				// A running production shows its progress and keeps the quantity fixed.
				UpdateTimeLine();
				AddNumBtn.isEnabled=false;
				ReduceNumBtn.isEnabled=false;
			}
		}
		else
		{
			//Lock
			NGUITools.SetActive(UnlockRoot,false);
			NGUITools.SetActive(LockRoot,true);

			// The lock text names the item whose production unlocks this one.
			LockLabel.text=string.Format("Produce {0} to Unlock", DataManager.GetItemDataById(itemData.Unlock_Id).ItemNameS);
		}

		//Btn
		if(isShowBtn==false)
		{
			// Runs last so it overrides whatever buttons the branches above turned on.
			NGUITools.SetActive(ProduceBtn.gameObject,false);
			NGUITools.SetActive(CollectBtn.gameObject,false);
			NGUITools.SetActive(SpeedUpBtn.gameObject,false);
		}
	}

	/// <summary>
	/// Chooses between speed-up and collect. While fewer items are done than the target, the
	/// speed-up button shows a price based on the remaining time; once the count reaches the
	/// target, only collect shows. Returns early when nothing is running.
	/// </summary>
	public void UpdateTimeLine()
	{
		if (mCurProduceGameData==null) {
			return;
		}
		int produceItemNum=mCurProduceGameData.GetCurProduceNum();

		NeedTimeSlider.value=mCurProduceGameData.GetProducePercent();
		NeedTimeLabel.text=TimeTools.GetMinSecStr(mCurProduceGameData.GetRemainTime());

		if(produceItemNum<mCurProduceGameData.TargetProduceNum)
		{
			NGUITools.SetActive(ProduceBtn.gameObject,false);
			NGUITools.SetActive(SpeedUpBtn.gameObject,true);
			NGUITools.SetActive(CollectBtn.gameObject,false);

			SpeedUpBtn.isEnabled=true;
			SpeedUpGoldLabel.text=string.Format("{0}",MoneyTools.GetProduceSpeedUpMoney(mCurProduceGameData.GetRemainTime()));

			AddNumBtn.isEnabled=false;
			ReduceNumBtn.isEnabled=false;
		}
		else
		{
			NGUITools.SetActive(ProduceBtn.gameObject,false);
			NGUITools.SetActive(SpeedUpBtn.gameObject,false);
			NGUITools.SetActive(CollectBtn.gameObject,true);

			AddNumBtn.isEnabled=false;
			ReduceNumBtn.isEnabled=false;
		}
	}

	/// <summary>
	/// True only if the backpack holds every resource at targetNum times its per-item amount.
	/// </summary>
	private bool IsHaveEnoughResource(int targetNum)
	{
		for(int i=0;i<mCurItemData.ResourceIdList.Count;i++)
		{
			if(PlayerData.BackPackContainer.GetItemStackNumById(mCurItemData.ResourceIdList[i])<mCurItemData.ResourceNumList[i]*targetNum)
			{
				return false;
			}
		}

		return true;
	}

	public void OnClickAddBtn()
	{
		// The next quantity is checked before it is shown; a shortfall shows a tip instead.
		if(IsHaveEnoughResource(mCurNeedProduceNum+1))
		{
			// Follows the same button rule as OnClickItemObj: actions are hidden when another
			// production runs here and this item has none.
			if(mCurProduceGameData==null&&mCurProduceDataList.Count>0)
			{
				RefreshWorkShopInfoPage(mCurItemData,mCurProduceGameData,mCurNeedProduceNum+1,false);
			}
			else
			{
				RefreshWorkShopInfoPage(mCurItemData,mCurProduceGameData,mCurNeedProduceNum+1,true);
			}
		}
		else
		{
			SystemTipRootLogic.ShowTips(DataManager.GetTextById(2006));
		}
	}

	public void OnClickReduceBtn()
	{
		// Keeps the quantity at 1 or more.
		if(mCurNeedProduceNum>1)
		{
			if(mCurProduceGameData==null&&mCurProduceDataList.Count>0)
			{
				RefreshWorkShopInfoPage(mCurItemData,mCurProduceGameData,mCurNeedProduceNum-1,false);
			}
			else
			{
				RefreshWorkShopInfoPage(mCurItemData,mCurProduceGameData,mCurNeedProduceNum-1,true);
			}
		}
	}

	public void OnClickCollectBtn()
	{
		// CollectItem takes the production by ref and may replace it. On success the item counts
		// as produced, which unlocks items whose Unlock_Id points at it.
		if(PlayerData.CollectItem(ref mCurProduceGameData,(BUILDING_TYPE)mCurBuildingData.ID,false))
		{
			if(!PlayerData.ProducedItemIdList.Contains(mCurItemData.ID))
			{
				PlayerData.ProducedItemIdList.Add(mCurItemData.ID);
			}
			Refresh();
		}
		else
		{
			Debug.Log("Not Collect!!!!!!!!!!!!!!!!");
		}
	}

	public void OnClickProduceBtn()
	{
		// PlayerData.ProduceItem decides whether production starts; the panel only refreshes on
		// success.
		if(PlayerData.ProduceItem(mCurItemData,mCurNeedProduceNum,(BUILDING_TYPE)mCurBuildingData.ID))
		{
			Refresh();

			Singleton<ObjManager>.Instance.MainPlayer.ProduceItem(1);
		}
	}
		
	public void OnClickSpeedUpBtn()
	{
		//collect into back pack
		ItemDataGameData data=new ItemDataGameData(ITEM_CONTAINER_TYPE.INVALID);
		// Checks for room for the whole target stack before charging, so diamonds are not spent
		// when the result cannot fit.
		data.ItemId=mCurProduceGameData.ItemId;
		data.StackNum=mCurProduceGameData.TargetProduceNum;
		if(!PlayerData.BackPackContainer.IsContainerHaveEnoughSize(data))
		{
			SystemTipRootLogic.ShowTips(DataManager.GetTextById(2001));
			return;
		}

		// The price comes from the remaining time, and the price also picks which event is logged:
		// up to 10, up to 25, or above.
		int produceSpeedMoney=MoneyTools.GetProduceSpeedUpMoney(mCurProduceGameData.GetRemainTime());
		if(PlayerData.ConsumeDiamond(produceSpeedMoney))
		{
			if(produceSpeedMoney<=10)
			{
				Platform.flurryLogEventMap((int)FlurryEvent.WorkshopSpeedupSingle10);
			}
			else if(produceSpeedMoney<=25)
			{
				Platform.flurryLogEventMap((int)FlurryEvent.WorkshopSpeedupSingle25);
			}
			else
			{
				Platform.flurryLogEventMap((int)FlurryEvent.WorkshopSpeedupSingle);
			}

			// Collects right after payment, passing true where OnClickCollectBtn passes false.
			if(PlayerData.CollectItem(ref mCurProduceGameData,(BUILDING_TYPE)mCurBuildingData.ID,true))
			{
				if(!PlayerData.ProducedItemIdList.Contains(mCurItemData.ID))
				{
					PlayerData.ProducedItemIdList.Add(mCurItemData.ID);
				}
				Refresh();
			}
			else
			{
				Debug.Log("Not Collect!!!!!!!!!!!!!!!!");
			}
		}
	}

	public void OnClickAddDiamondBtn()
	{
		// The callback switches the opened shop to its diamond page.
		SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.ShopRoot,((bool isSuccess, object param)=>
        {
            SingletonUnity<ShopRootLogic>.Instance.Reset(SHOP_TYPE.DIAMOND);
        }),null);
	}

	public void OnClickCloseBtn()
	{
		// Undoes the pause and camera move made in Reset.
		Time.timeScale=1.0f;
		SingletonUnity<CameraCtl>.Instance.LerpBack();
		SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.WorkShopRoot);
	}

	/// <summary>
	/// Seconds of unscaled time since the last timer refresh.
	/// </summary>
	float timeCount=0;
	void Update()
	{
		timeCount+=Time.unscaledDeltaTime;

		if(timeCount>1)
		{
			// Subtracts one second instead of zeroing, so the remainder carries over; for example,
			// 1.02 leaves 0.02.
			timeCount--;
			UpdateTimeLine();
		}
	}

    /// <summary>
    /// Clears both lists, then fills them from produceIdList. An item is unlocked when its
    /// Unlock_Id is -1 or that id is in ProducedItemIdList, and it is new when unlocked and not yet
    /// in ClickedItemIdList.
    /// </summary>
    public static void GetEnableItemIdList(List<int> produceIdList, List<int> newIdList, List<int> enableIdList)
    {
        newIdList.Clear();
        enableIdList.Clear();

        PlayerDataManager pData = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData;
        ItemData tempItemData = null;
        //找到可以生产的id和这些id中的new图标
        for (int i = 0; i < produceIdList.Count; i++)
        {
            tempItemData = DataManager.GetItemDataById(produceIdList[i]);
            if (tempItemData.Unlock_Id != -1)
            {
                if (pData.ProducedItemIdList.Contains(tempItemData.Unlock_Id))
                {
                    enableIdList.Add(produceIdList[i]);
                    if (!pData.ClickedItemIdList.Contains(produceIdList[i]))
                    {
                        newIdList.Add(produceIdList[i]);
                    }
                }
            }
            else
            {
                enableIdList.Add(produceIdList[i]);
                if (!pData.ClickedItemIdList.Contains(produceIdList[i]))
                {
                    newIdList.Add(produceIdList[i]);
                }
            }
        }
    }

    /// <summary>
    /// Refreshes only the diamond count, without redrawing the rest of the page.
    /// </summary>
    public void UpdateMoney()
    {
        DiamondLabel.text = PlayerData.Diamond.ToString();
    }
}
