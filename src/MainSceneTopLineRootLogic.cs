/*
 * Fills the top bar with gold, diamonds, level, experience progress and the sale badge. Its
 * buttons open the settings panel or the shop on a chosen tab. Reset refreshes everything, and
 * UpdateMoney or UpdateShopTip refresh one part each.
 */
using UnityEngine;

public class MainSceneTopLineRootLogic : UIBase<MainSceneTopLineRootLogic>
{
	public UILabel GoldLabel;
	public UILabel DiamondLabel;
	public UISprite ShopTipPic;
	public UISlider ExpSlider;
	public UILabel LevelLabel;
	
	public GameObject ShopTipObj;

	public void Reset()
	{
		UpdateMoney();
		// Shows "Lv.Max" in place of a number at the maximum level.
		if(PlayerData.Level == GameDefine.MaxLevel)
		{
			LevelLabel.text = "Lv.Max";
		}
		else
		{
			LevelLabel.text = string.Format("Lv.{0}", PlayerData.Level);
		}
		
		// Fills the bar to Exp divided by the level's requirement, for example 30 of 120 gives
		// 0.25. With no level data the bar shows full.
		if(PlayerData.CurLevelData != null)
			ExpSlider.value = (float)PlayerData.Exp / (float)PlayerData.CurLevelData.Exp;
		else
			ExpSlider.value = 1.0f;

		UpdateShopTip();
	}
	
	public void UpdateShopTip()
	{
		if(GameManager.IsOnSale())
		{
			ShopTipObj.SetActive(true);
		}
		else
		{
			ShopTipObj.SetActive(false);
		}
	}
	
	public void UpdateMoney()
	{
		GoldLabel.text = PlayerData.Gold.ToString();
		DiamondLabel.text = PlayerData.Diamond.ToString();
	}
	
	public void OnClickSettingBtn()
	{
		UIManager.Instance.ShowUI(UIInfo.SettingRoot, (isOpen, param) =>{
			SingletonUnity<SettingRootLogic>.Instance.Reset();
		});
	}
	
	public void OnClickShopBtn()
	{
		Platform.flurryLogEventMap(904);
		UIManager.Instance.ShowUI(UIInfo.ShopRoot, (isOpen, param) =>{
			SingletonUnity<ShopRootLogic>.Instance.Reset(SHOP_TYPE.MAIL_BOX);
		});
	}

	public void OnClickGoldBtn()
	{
		UIManager.Instance.ShowUI(UIInfo.ShopRoot, (isOpen, param) =>{
			SingletonUnity<ShopRootLogic>.Instance.Reset(SHOP_TYPE.GOLD);
		});
	}

	public void OnClickDiamondBtn()
	{
		UIManager.Instance.ShowUI(UIInfo.ShopRoot, (isOpen, param) =>{
			SingletonUnity<ShopRootLogic>.Instance.Reset(SHOP_TYPE.DIAMOND);
		});
	}
}
