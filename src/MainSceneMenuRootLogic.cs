/*
 * Drives the main menu. Reset sets the start button label from CurGameProcess, shows or hides the
 * sale banner and refreshes the three tip badges. The new-game and continue handlers either build
 * a fresh character and load the first scene, or reload player info and then open the death panel
 * or the choose-map scene. Update counts the sale down once per second while the banner is active.
 * The other buttons open panels and log Platform analytics events.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MainSceneMenuRootLogic : UIBase<MainSceneMenuRootLogic>
{
	public UILabel NewGameLabel;
	public UIGrid BottomGirde;
	public UIWidget Widget;

	public UIWidget UpgradeBtnRootWidget;

	public GameObject CenterObj;
	public GameObject SaleRoot;

	public UILabel SaleTimeLabel;
	
	public GameObject MoreGamesTipObj;
	public GameObject DailyTipObj;
	public GameObject UpgradeTip;
	
	/// <summary>
	/// timeCount collects frame time between once-per-second ticks, and remainTime holds the last
	/// computed sale time.
	/// </summary>
	float timeCount;
	int remainTime;

	public void Reset()
	{
		GameManager tempGameManager = GameManager.Instance;
		// A CurGameProcess of 0 is treated as no game started.
		if (tempGameManager.CurGameProcess == 0) {
			NewGameLabel.text = "NEW GAME";
		} else {
			NewGameLabel.text = "CONTINUE";
		}

		if(tempGameManager.IsOnSale())
		{
			SaleRoot.SetActive(true);
		}
		else
		{
			SaleRoot.SetActive(false);
		}

		UpdateDailyTip();
		UpdateMoreGamesTip();
		UpdateUpgradeTip();
	}
	
	void Start()
	{
		// Each bottom grid cell is as wide as the widget, and Reposition lays the cells out with
		// that width.
		BottomGirde.cellWidth = Widget.width;
		BottomGirde.Reposition();
	}
	
	public void OnClickNewGameBtn()
	{
		GameManager tempGameManager = GameManager.Instance;
		if (tempGameManager.CurGameProcess == 0) {
			CreateNewGame();
		} else {
			tempGameManager.PlayerData.InitPlayerInfoData();
			tempGameManager.PlayerData.FreshPlayerInfo();

			// A DeadFlag of 1 in PlayerPrefs opens the death panel with the stored type and param,
			// which default to THIRSTY and 0.
			if(PlayerPrefs.GetInt("DeadFlag", 0) == 1)
			{
				#region open dead ui
				UIManager.Instance.ShowUI(UIInfo.DeadUIRoot, (isOpen, param) =>{
					SingletonUnity<DeadUIRootLogic>.Instance.Reset((DAMAGE_TYPE)PlayerPrefs.GetInt("DeadType", (int)DAMAGE_TYPE.THIRSTY), PlayerPrefs.GetInt("DeadParam", 0));
				});
				#endregion
			}
			else
			{
				// Skips the load when the current map ID already equals the choose-map scene.
				if(tempGameManager.CurSceneManager.CurMapData.ID != GameDefine.ChooseMapScene)
				{
					tempGameManager.LoadScene(GameDefine.ChooseMapScene, WEATHER_TYPE.SUN);
				}
			}
		}
	}
	
	void CreateNewGame()
	{
		GameManager tempGameManager = GameManager.Instance;
		// Starts a new run by marking the new-user map as arrived and putting one starting item
		// (id 100012, endurance 20) into the equip slot chosen by its SubType.
		tempGameManager.PlayerData.AddArrivedMap(GameDefine.NewUserChooseMapId);
		ItemDataGameData tempEquipItem = new ItemDataGameData(ITEM_CONTAINER_TYPE.EQUIP_PACK);
		tempEquipItem.ItemId = 100012;
		tempEquipItem.Endurance = 20;
		tempEquipItem.StackNum = 1;
		tempGameManager.PlayerData.EquipPackContainer.SetItemByIndex(tempEquipItem.ItemData.SubType, tempEquipItem);

		tempGameManager.PlayerData.InitPlayerInfoData();
		tempGameManager.PlayerData.FreshPlayerInfo();

		// HP, hunger and thirst are filled to the maxima read after the two refresh calls.
		tempGameManager.PlayerData.AttributeGameData.CurHp = tempGameManager.PlayerData.AttributeGameData.MaxHp;
		tempGameManager.PlayerData.Hungry = tempGameManager.PlayerData.MaxHungry;
		tempGameManager.PlayerData.Thirsty = tempGameManager.PlayerData.MaxThirsty;

		tempGameManager.PlayerData.RelifeTimes = 1;
		tempGameManager.LoadScene(GameDefine.NewUserFirstScene, WEATHER_TYPE.FOG);
	}
	
	/// <summary>
	/// Checks the death flag first, even with no saved game. When CurGameProcess is 0, it falls
	/// through to OnClickNewGameBtn, which creates a new game.
	/// </summary>
	public void OnClickContinueBtn()
	{
		if(PlayerPrefs.GetInt("DeadFlag", 0) == 1)
		{
			#region open dead ui
			UIManager.Instance.ShowUI(UIInfo.DeadUIRoot, (isOpen, param) =>{
				SingletonUnity<DeadUIRootLogic>.Instance.Reset((DAMAGE_TYPE)PlayerPrefs.GetInt("DeadType", (int)DAMAGE_TYPE.THIRSTY), PlayerPrefs.GetInt("DeadParam", 0));
			});
			#endregion
		}
		else
		{
			GameManager tempGameManager = GameManager.Instance;
			if (tempGameManager.CurGameProcess == 0) {
				OnClickNewGameBtn();
			} else {
				tempGameManager.PlayerData.InitPlayerInfoData();
				tempGameManager.PlayerData.FreshPlayerInfo();
			
				if(tempGameManager.CurSceneManager.CurMapData.ID != GameDefine.ChooseMapScene)
				{
					tempGameManager.LoadScene(GameDefine.ChooseMapScene, WEATHER_TYPE.SUN);
				}
			}
		}
	}

	public void OnClickMoreGameBtn()
	{
		Platform.showMoreGames();
		Platform.flurryLogEventMap(903);
		// Marks the tutorial as finished, so the refresh on the next line hides the badge.
		GameManager.SetTutorialFinish(TUTORIAL_TYPE.MORE_GAMES_TIP);
		UpdateMoreGamesTip();
	}

	public void OnClickUpgradeBtn()
	{
		UIManager.Instance.ShowUI(UIInfo.UpgradeRoot, (isOpen, param) =>{
			SingletonUnity<UpgradeRootLogic>.Instance.Init();
			// Runs inside the open callback, after the upgrade panel has been initialised.
			CheckTutorialEvent(TUTORIAL_STEP.CLICK_UPGRADE_BTN);
		});
		Platform.flurryLogEventMap(901);
	}

	public void OnClickDailyBtn()
	{
		UIManager.Instance.ShowUI(UIInfo.DailyRoot, (isOpen, param) =>{
			SingletonUnity<DailyRootLogic>.Instance.Reset();
		});
		Platform.flurryLogEventMap(902);
	}

	public void OnClickSalesBtn()
	{
		Platform.flurryLogEventMap(905);
		UIManager.Instance.ShowUI(UIInfo.ShopRoot, (isOpen, param) =>{
			SingletonUnity<ShopRootLogic>.Instance.Reset(SHOP_TYPE.SALES);
		});
	    
    }

	public void UpdateMoreGamesTip()
	{
		if (!GameManager.IsTutorialFinish(TUTORIAL_TYPE.MORE_GAMES_TIP))
		{
			MoreGamesTipObj.SetActive(true);
		}
		else
		{
			MoreGamesTipObj.SetActive(false);
		}
	}

	public void UpdateDailyTip()
	{
		if (Platform.canShowDailyBonus ())
		{
			DailyTipObj.SetActive(true);
		}
		else
		{
			DailyTipObj.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the badge when at least one upgrade the player does not own can be bought. A LEVEL
	/// unlock needs Level &gt;= UnlockValue, and a SKILL unlock needs the upgrade with id
	/// UnlockValue to be owned. The loop stops at the first such upgrade. Owned upgrades and other
	/// unlock types leave the flag alone, and an empty list keeps it true, which hides the badge.
	/// For example, at Level 5 an unowned upgrade that unlocks at level 3 shows the badge.
	/// </summary>
	public void UpdateUpgradeTip()
	{
		List<UpgradeData> tempList = DataManager.GetUpgradeDataList();
		bool tempAllLocked = true;
		for (int i = 0; i < tempList.Count; i ++) {
			UpgradeData tempData = tempList [i];
			if(PlayerData.PlayerUpgradeDataList.Contains(tempData.ID))
			{
				continue;
			}

			if(tempData.UnlockTypeE == SKILL_UNLOCK_TYPE.LEVEL)
			{
				if(PlayerData.Level < tempData.UnlockValue)
				{
					tempAllLocked = true;
				}
				else
				{
					tempAllLocked = false;
					break;
				}
			}
			else if(tempData.UnlockTypeE == SKILL_UNLOCK_TYPE.SKILL)
			{
				if(PlayerData.PlayerUpgradeDataList.Contains(tempData.UnlockValue))
				{
					tempAllLocked = false;
					break;
				}
				else
				{
					tempAllLocked = true;
				}
			}
		}

		if (!tempAllLocked) {
			UpgradeTip.SetActive(true);
		} else {
			UpgradeTip.SetActive(false);
		}
	}

	void Update()
	{
		if(SaleRoot.activeInHierarchy)
		{
			timeCount += Time.deltaTime;
			// Subtracting 1 rather than resetting keeps the leftover fraction, so the ticks do not
			// drift. Once the time reaches 0 the banner hides, and activeInHierarchy then stops
			// this work.
			if(timeCount > 1)
			{
				timeCount -= 1;
				remainTime = GameManager.GetRemainFreshTime(GameManager.SaleStartTime, GameDefine.SaleTime);
				SaleTimeLabel.text = TimeTools.GetFullTimeStr(remainTime);
				if(remainTime <= 0)
				{
					SaleRoot.SetActive(false);
				}
			}
		}
	}
}
