/*
 * Shop window with gold, diamond, sales, booster and mail-box tabs. Reset(type) switches the
 * visible root and fills the slots, while Update calls UpdateTime about once per unscaled second
 * to show countdowns and refill a tab whose refresh time has passed. Purchase buttons go through
 * Platform.callBilling and grant goods here when it returns false. OnEnable and OnDisable pause
 * the minimap, hide the feature view and show the top info bar, then undo those steps.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopRootLogic : UIBase<ShopRootLogic> 
{
	public List<UIToggle> TogBtnList;
	public GameObject GoldRoot;
	public GameObject DiamondRoot;
	public GameObject NormalRoot;
	public GameObject SaleRoot;
	public GameObject BoosterTipRoot;
	public List<ShopItemLogic> ItemList;
	public UILabel NormalTimeLabel;
	public UILabel SaleTimeLabel;
	public GameObject SaleBtnRoot;
	public GameObject SoldOutRoot;
	public UILabel ShopBottomLabel;

	/// <summary>
	/// Current tab; UpdateTime branches on it, so Reset sets it before anything else.
	/// </summary>
	private SHOP_TYPE mCurType;
	public SHOP_TYPE CurType { get { return mCurType;}}
	/// <summary>
	/// Unscaled seconds since the last UpdateTime call.
	/// </summary>
	private float timeCount = 0;

	void OnEnable()
	{
		// When the minimap is open, game time is paused and its map picture hidden while the shop
		// is shown.
		if(SingletonUnity<MiniMapUILogic>.Exists && SingletonUnity<MiniMapUILogic>.Instance.gameObject.activeInHierarchy)
		{
			Time.timeScale = 0;
			SingletonUnity<MiniMapUILogic>.Instance.MapPicObj.SetActive(false);
		}
		if(Platform.IsFeatureViewShowing)
			Platform.TempHideFeature();

		// Outside the choose map and main scene, the top info bar opens and refreshes its money
		// label once loaded.
		if(GameManager.CurSceneManager.CurMapData.MapTypeE != MAP_TYPE.CHOOSE_MAP && GameManager.CurSceneManager.CurMapData.MapTypeE != MAP_TYPE.MAIN_SCENE)
		{
			SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.GameTopInfoRoot, delegate(bool b, object obj) {
				SingletonUnity<GameTopInfoRootLogic>.Instance.UpdateMoneyLabel();
			}, null);
		}
	}

	void OnDisable()
	{
		if(SingletonUnity<MiniMapUILogic>.Exists && SingletonUnity<MiniMapUILogic>.Instance.gameObject.activeInHierarchy)
		{
			Time.timeScale = 1;
			SingletonUnity<MiniMapUILogic>.Instance.MapPicObj.SetActive(true);
		}
		if(Platform.IsFeatureViewShowing)
			Platform.showFeatureView();
		if(SingletonUnity<GameTopInfoRootLogic>.IsActive)
		{
			SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.GameTopInfoRoot);
		}
	}

	public void Reset(SHOP_TYPE type)
	{
		mCurType = type;
		// TogBtnList is indexed by the enum's numeric value, so its order must match SHOP_TYPE.
		TogBtnList[(int)type].value = true;
		if(type == SHOP_TYPE.GOLD)
		{
			NGUITools.SetActive(GoldRoot, true);
			NGUITools.SetActive(DiamondRoot, false);
			NGUITools.SetActive(NormalRoot, false);
			NGUITools.SetActive(SaleRoot, false);
		}
		else if(type == SHOP_TYPE.DIAMOND)
		{
			NGUITools.SetActive(GoldRoot, false);
			NGUITools.SetActive(DiamondRoot, true);
			NGUITools.SetActive(NormalRoot, false);
			NGUITools.SetActive(SaleRoot, false);
		}
		else if(type == SHOP_TYPE.SALES)
		{
			NGUITools.SetActive(GoldRoot, false);
			NGUITools.SetActive(DiamondRoot, false);
			NGUITools.SetActive(NormalRoot, false);
			NGUITools.SetActive(SaleRoot, true);
			// Sales tab: countdown first, then GameManager.IsOnSale decides between the buy button
			// with timer and the sold-out view.
			UpdateTime();
			if(GameManager.IsOnSale())
			{
				SoldOutRoot.SetActive(false);
				SaleBtnRoot.SetActive(true);
				NGUITools.SetActive(SaleTimeLabel.gameObject, true);
			}
			else
			{
				SoldOutRoot.SetActive(true);
				SaleBtnRoot.SetActive(false);
				NGUITools.SetActive(SaleTimeLabel.gameObject, false);
			}
		}
		else
		{
			NGUITools.SetActive(GoldRoot, false);
			NGUITools.SetActive(DiamondRoot, false);
			NGUITools.SetActive(NormalRoot, true);
			NGUITools.SetActive(SaleRoot, false);
			// Only BOOSTER and MAIL_BOX fill slots here; any other type just shows the normal
			// root.
			if(type == SHOP_TYPE.BOOSTER)
			{
				// The booster tip is shown only outside game scenes.
				if(GameManager.IsGameScene())
					NGUITools.SetActive(BoosterTipRoot, false);
				else
					NGUITools.SetActive(BoosterTipRoot, true);
				ResetNormalPage(GameManager.BosterShopList);
				ShopBottomLabel.text = DataManager.GetTextById(7002);
			}
			else if(type == SHOP_TYPE.MAIL_BOX)
			{
				NGUITools.SetActive(BoosterTipRoot, false);
				ResetNormalPage(GameManager.MailBoxShopList);
				ShopBottomLabel.text = DataManager.GetTextById(7001);
			}
			UpdateTime();
		}
	}

	public void ResetNormalPage(List<ShopDataGameData> dataList)
	{
		// ItemList needs at least as many slots as dataList; extra slots keep what they showed
		// before.
		for(int i=0;i<dataList.Count;i++)
		{
			ItemList[i].Reset(dataList[i]);
		}
	}

	public void UpdateTime()
	{
		if(mCurType == SHOP_TYPE.BOOSTER)
		{
			int remainTime = GameManager.GetRemainFreshTime(GameManager.RefreshBosterShopTime, GameDefine.BosterShopFreshTime);
			if(remainTime <= 0)
			{
				// Refilling must push the refresh time forward, or Reset calls UpdateTime again
				// and this branch repeats.
				GameManager.FlashBosterBoxShopList();
				Reset(SHOP_TYPE.BOOSTER);
			}
			else
				NormalTimeLabel.text = string.Format("Refresh Time : {0}", TimeTools.GetMinSecStr(remainTime));
		}
		else if(mCurType == SHOP_TYPE.MAIL_BOX)
		{
			int remainTime = GameManager.GetRemainFreshTime(GameManager.RefreshMailShopTime, GameDefine.MailShopFreshTime);
			if(remainTime <= 0)
			{
				GameManager.FlashMailBoxShopList();
				Reset(SHOP_TYPE.MAIL_BOX);
			}
			else
				NormalTimeLabel.text = string.Format("Refresh Time : {0}", TimeTools.GetMinSecStr(remainTime));
		}
		else if(mCurType == SHOP_TYPE.SALES)
		{
			int remainTime = GameManager.GetRemainFreshTime(GameManager.SaleStartTime, GameDefine.SaleTime);
			if(remainTime <= 0)
			{
				// The check keeps the sold-out switch from being repeated every second.
				if(SoldOutRoot.activeInHierarchy == false)
				{
					SoldOutRoot.SetActive(true);
					SaleBtnRoot.SetActive(false);
					NGUITools.SetActive(SaleTimeLabel.gameObject, false);
				}
			}
			else
				SaleTimeLabel.text = TimeTools.GetFullTimeStr(remainTime);
		}
	}

	void Update()
	{
		// Unscaled time keeps countdowns running while game time is paused. Subtracting 1 keeps
		// the remainder, e.g. 1.02 leaves 0.02, so ticks do not drift.
		timeCount += Time.unscaledDeltaTime;
		if(timeCount > 1)
		{
			timeCount -= 1;
			UpdateTime();
		}
	}

	public void OnClickGoldBtn()
	{
		Reset(SHOP_TYPE.GOLD);
		Platform.flurryLogEventMap(906);
	}

	public void OnClickDiamondBtn()
	{
		Reset(SHOP_TYPE.DIAMOND);
		Platform.flurryLogEventMap(907);
	}

	public void OnClickMailBoxBtn()
	{
		Reset(SHOP_TYPE.MAIL_BOX);
		Platform.flurryLogEventMap(908);
	}

	public void OnClickBosterBtn()
	{
		Reset(SHOP_TYPE.BOOSTER);
		Platform.flurryLogEventMap(909);
	}

	public void OnClickSaleBtn()
	{
		Reset(SHOP_TYPE.SALES);
		Platform.flurryLogEventMap(910);
	}

	public void OnClickDiamondBuyBtn(GameObject obj)
	{
		// The button's GameObject name is a number that offsets into billing and shop ids, e.g.
		// name 2 calls callBilling(8) and reads shop data 10.
		int data = int.Parse(obj.name);
		// When callBilling returns false, the diamonds from the shop entry's first quantity are
		// granted here and a success effect shows for 3 seconds.
		if(Platform.callBilling(data + 6) == false)
		{
			ShopData sData = DataManager.GetShopDataById(data + 8);
			PlayerData.AddDiamond(sData.ItemNumList[0]);
			SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.PurchaseGEMSuccessEffect, null, null);
			vp_Timer.In(3, delegate(){
				SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.PurchaseGEMSuccessEffect);
			}, null);
		}
	}

	public void OnClickGoldBuyBtn(GameObject obj)
	{
		// Same scheme as diamonds with other offsets, e.g. name 1 calls callBilling(1) and reads
		// shop data 15.
		int data = int.Parse(obj.name);
		if(Platform.callBilling(data) == false)
		{
			ShopData sData = DataManager.GetShopDataById(data + 14);
			PlayerData.AddGold(sData.ItemNumList[0]);
			SingletonUnity<UIManager>.Instance.ShowUI(UIInfo.PurchaseSuccessEffect, null, null);
			vp_Timer.In(3, delegate(){
				SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.PurchaseSuccessEffect);
			}, null);
		}
	}

	public void OnClickCloseBtn()
	{
		SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.ShopRoot);
		if(GameManager.CurSceneManager.CurMapData.MapTypeE == MAP_TYPE.MAIN_SCENE)
		{
			// The first close in the main scene starts the upgrade tutorial once, marking it
			// finished before showing it.
			if(!GameManager.IsTutorialFinish(TUTORIAL_TYPE.UPGRADE))
			{
				GameManager.SetTutorialFinish(TUTORIAL_TYPE.UPGRADE);
				TutorialManager.ShowTutorial(TUTORIAL_STEP.CLICK_UPGRADE_BTN);
			}
		}
	}

	public void OnClickSaleBuyBtn()
	{
		if(Platform.callBilling(12) == false)
		{
			// Hides the sale entry on the main menu, if that menu is active.
			if(SingletonUnity<MainSceneMenuRootLogic>.IsActive)
				SingletonUnity<MainSceneMenuRootLogic>.Instance.SaleRoot.SetActive(false);
			List<ShopData> sData = DataManager.GetShopDataListByType(SHOP_TYPE.SALES);
			// A bundle of more than three items is split: the first three ids and counts are
			// removed from sData[0] into their own mail, and the rest follow in a second mail with
			// the same mail id, e.g. 5 items become mails of 3 and 2.
			if(sData[0].ItemIdList.Count > 3)
			{
				List<int> itemList1 = new List<int>();
				itemList1.Add(sData[0].ItemIdList[0]);
				sData[0].ItemIdList.RemoveAt(0);
				itemList1.Add(sData[0].ItemIdList[0]);
				sData[0].ItemIdList.RemoveAt(0);
				itemList1.Add(sData[0].ItemIdList[0]);
				sData[0].ItemIdList.RemoveAt(0);

				List<int> itemNum = new List<int>();
				itemNum.Add(sData[0].ItemNumList[0]);
				sData[0].ItemNumList.RemoveAt(0);
				itemNum.Add(sData[0].ItemNumList[0]);
				sData[0].ItemNumList.RemoveAt(0);
				itemNum.Add(sData[0].ItemNumList[0]);
				sData[0].ItemNumList.RemoveAt(0);
				PlayerData.ReceiveMail(sData[0].Mail_Id, itemList1, itemNum, true);
			}
			PlayerData.ReceiveMail(sData[0].Mail_Id, sData[0].ItemIdList, sData[0].ItemNumList, true);
			GameManager.SetSaleState(sData[0].Cost_Num);
			LocalDataSaveManager.SetMailData();
			// Reset(SALES) redraws the tab using the sale state just set.
			Reset(SHOP_TYPE.SALES);
			
			SceneManager smgr =  SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager;
			// On a gameplay map, mailbox building 2005 shows the claimable icon when the player
			// has any mail, else the empty one.
			if(smgr != null && smgr.CurMapData != null && 
			   smgr.CurMapData.MapTypeE == MAP_TYPE.GAME_PLAY_MAP)
			{
				BuildingItemObj obj = smgr.GetTargetItemObjByType(MAP_OBJECT_TYPE.BUILDING_OBJ, 2005) as BuildingItemObj;
				if(obj != null)
				{
					if(SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.MailBoxDataList.Count > 0)
					{
						//MailBox 可领取
						obj.ProduceBtn.IconPic.spriteName = "Buildicon_mailbox2";
					}
					else
					{
						//MailBox 无邮件
						obj.ProduceBtn.IconPic.spriteName = "Buildicon_mailbox1";
					}
				}
			}
		}
	}
}
