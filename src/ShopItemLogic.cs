/*
 * One shop slot: Reset shows the item's icon, first quantity, cost and sold-out overlay, and
 * OnClickBtn buys it. A booster purchase checks bag space for every item before charging, then
 * adds the items to the backpack; a mail-box purchase sends them as mail instead. After a
 * successful charge the slot is marked sold out and redrawn.
 */
using UnityEngine;

public class ShopItemLogic : MonoBehaviour 
{
	public GameObject SoldOutRoot;
	public UISprite IconPic;
	public UILabel NumLabel;
	public UILabel CostLabel;

	public ShopDataGameData CurData;

	public void Reset(ShopDataGameData curData)
	{
		CurData = curData;
		
		if(CurData.IsSoldOut)
			SoldOutRoot.SetActive(true);
		else
			SoldOutRoot.SetActive(false);

		IconPic.spriteName = CurData.Data.Icon_ID;
		// Shows only the first quantity, e.g. 3 becomes "X3".
		NumLabel.text = string.Format("X{0}", CurData.Data.ItemNumList[0]);
		CostLabel.text = CurData.Data.Cost_Num.ToString();
	}

	public void OnClickBtn()
	{
		PlayerDataManager pdm = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData;
		if(CurData.Data.TypeE == SHOP_TYPE.BOOSTER)
		{
			bool canBuy = true;
			// ItemIdList and ItemNumList are read at the same index, so both lists must be the
			// same length.
			for(int i=0;i<CurData.Data.ItemNumList.Count;i++)
			{
				if(!pdm.BackPackContainer.IsContainerHaveEnoughSize(CurData.Data.ItemIdList[i], CurData.Data.ItemNumList[i]))
				{
					canBuy = false;
					break;
				}
			}
			if(!canBuy)
			{
				MessageBoxLogic.OpenOKBox("Bag Is Full", "Tips", null);
				return;
			}
		}

		// Consume must return true for the purchase to go ahead; on false the click has no further
		// effect here.
		if(pdm.Consume(CurData.Data.Cost_Type, CurData.Data.Cost_Num))
		{
			if(CurData.Data.TypeE == SHOP_TYPE.BOOSTER)
			{
				for(int i=0;i<CurData.Data.ItemIdList.Count;i++)
				{
					ItemDataGameData data = new ItemDataGameData(ITEM_CONTAINER_TYPE.BOX);
					data.ItemId = CurData.Data.ItemIdList[i];
					data.StackNum = CurData.Data.ItemNumList[i];
					if(data.ItemData.ItemTypeE == ITEM_TYPE.EQUIP)
						data.Endurance = data.EquipData.Endurance;
					pdm.BackPackContainer.AddItem(data);
					GetItemTipLogic.GetItem(data.ItemId, data.StackNum, false);
				}
				LocalDataSaveManager.SetContainerData();
				Platform.flurryLogEventMap(613, CurData.Data.ID.ToString());
			}
			else if(CurData.Data.TypeE == SHOP_TYPE.MAIL_BOX)
			{
				pdm.ReceiveMail(CurData.Data.Mail_Id, CurData.Data.ItemIdList, CurData.Data.ItemNumList, true);
				Platform.flurryLogEventMap(601, CurData.Data.ID.ToString());
				// Refreshes the icon on building 2005's produce button from the player's mail
				// state.
				BuildingItemObj build = SingletonDontDestoryUnity<GameManager>.Instance.CurSceneManager.GetTargetItemObjByType(MAP_OBJECT_TYPE.BUILDING_OBJ, 2005) as BuildingItemObj;
				if(build != null)
					build.ProduceBtn.IconPic.spriteName = SingletonDontDestoryUnity<GameManager>.Instance.PlayerData.GetMailPic();
				SystemTipRootLogic.ShowTips(DataManager.GetTextById(2005));
			}
			CurData.IsSoldOut = true;
			Reset(CurData);
		}
	}
}
