/*
 * Shows a queue of events one at a time and lets the player answer each with yes or no. Reset
 * stores the list and the player's data, and ShowEvent fills the event page from element 0. The
 * yes and no handlers roll one of two outcomes, apply it to the player data and draw the result
 * page through ResetResultPage. CloseUI drops the head, advances and saves progress, then either
 * closes the panel or shows the next event. Every step reads only element 0, so the list must hold
 * at least one event while the panel is open.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventTipRootLogic : UIBase<EventTipRootLogic>
{
	public GameObject EventRoot;
	public GameObject ResultRoot;

	public UILabel EventTitleLabel;
	public UILabel EventInfoLabel;

	public UILabel ResultTitleLabel;
	public UILabel ResultInfoLabel;
	public GameObject ItemRoot;
	public UILabel ItemNumLabel;
	public UISprite ItemIconPic;
	public GameObject StateRoot;
	public UILabel StateLabel;
	public UISprite StateIconPic;

	public TweenAlpha YesTween;
	public TweenAlpha NoTween;

	/// <summary>
	/// The list passed to Reset is kept by reference, so RemoveAt in CloseUI and Add in AddEvent
	/// change the caller's list as well.
	/// </summary>
	private List<EventData> mCurEventDataList;
	private PlayerDataManager mPlayerData;
	private PlayerLocationData mLocationData;

	public List<EventData> CurEventDataList
	{
		get
		{
			return mCurEventDataList;
		}
	}

	/// <summary>
	/// Must run before the other methods, because it sets all three fields they read.
	/// </summary>
	public void Reset(List<EventData> dataList)
	{
		mCurEventDataList = dataList;
		mPlayerData = GameManager.Instance.PlayerData;
		mLocationData = mPlayerData.LocationData;
		ShowEvent();
	}
	
	public void ShowEvent()
	{
		NGUITools.SetActive(EventRoot, true);
		NGUITools.SetActive(ResultRoot, false);
		
		// The counter comes from the location data, not from this list. For example, EventIndex 0
		// with 3 entries in EventDataList gives "Name 1/3".
		EventTitleLabel.text = string.Format("{0} {1}/{2}", mCurEventDataList[0].EventName, mLocationData.EventIndex + 1, mLocationData.EventDataList.Count);
		EventInfoLabel.text = mCurEventDataList[0].EventInfo;
		// Both button tweens restart from the beginning, so the buttons fade in again for each
		// event, including the next one shown by CloseUI.
		YesTween.ResetToBeginning();
		YesTween.PlayForward();
		NoTween.ResetToBeginning();
		NoTween.PlayForward();
	}
	
	/// <summary>
	/// targetType picks slot 0 or 1 of the Yes_* or No_* arrays. It must be the same index that was
	/// passed to ChangeEffectVal, so the page matches the effect that was applied. The yes and no
	/// branches mirror each other.
	/// </summary>
	public void ResetResultPage(bool isYes, int targetType)
	{
		NGUITools.SetActive(EventRoot, false);
		NGUITools.SetActive(ResultRoot, true);
		
		// The result page keeps the event title, including its counter.
		ResultTitleLabel.text = EventTitleLabel.text;
		
		if(isYes)
		{
			ResultInfoLabel.text = mCurEventDataList[0].Yes_Info[targetType];
			if(mCurEventDataList[0].Yes_Eff[targetType] == (int)ATTRIBUTE_TYPE.ITEM)
			{
				NGUITools.SetActive(ItemRoot, true);
				NGUITools.SetActive(StateRoot, false);
				ItemIconPic.spriteName = DataManager.GetItemDataById(mCurEventDataList[0].Yes_Item[targetType]).BackPackIcon;
				// Only positive values get an explicit sign, so 3 becomes "+3", while 0 and -2
				// print as "0" and "-2". The HP, hunger and water branches use the same rule.
				ItemNumLabel.text = mCurEventDataList[0].Yes_Value[targetType] > 0 ? string.Format("+{0}", mCurEventDataList[0].Yes_Value[targetType]) : mCurEventDataList[0].Yes_Value[targetType].ToString();
			}
			else if(mCurEventDataList[0].Yes_Eff[targetType] == (int)ATTRIBUTE_TYPE.ADD_CONDITION || mCurEventDataList[0].Yes_Eff[targetType] == (int)ATTRIBUTE_TYPE.REMOVE_CONDITION)
			{
				NGUITools.SetActive(ItemRoot, false);
				NGUITools.SetActive(StateRoot, true);
				// Only the values 1, 2 and 3 choose an icon. Any other value leaves whatever
				// sprite the previous result set.
				if(mCurEventDataList[0].Yes_Value[targetType] == 1)
				{
					StateIconPic.spriteName = "hanleng";
				}
				else if(mCurEventDataList[0].Yes_Value[targetType] == 2)
				{
					StateIconPic.spriteName = "zhongdu";
				}
				else if(mCurEventDataList[0].Yes_Value[targetType] == 3)
				{
					StateIconPic.spriteName = "shengbing";
				}
				// Sets a fixed size because the hunger and water branches resize this same sprite
				// with MakePixelPerfect.
				StateIconPic.width = 45;
				StateIconPic.height = 45;
				// The label shows only +1 or -1, depending on whether the condition is added or
				// removed, never the value itself.
				if(mCurEventDataList[0].Yes_Eff[targetType] == (int)ATTRIBUTE_TYPE.ADD_CONDITION)
					StateLabel.text = "+1";
				else
					StateLabel.text = "-1";
			}
			else if(mCurEventDataList[0].Yes_Eff[targetType] == (int)ATTRIBUTE_TYPE.HP_VALUE)
			{
				NGUITools.SetActive(ItemRoot, false);
				NGUITools.SetActive(StateRoot, true);
				StateIconPic.spriteName = "hp";
				StateLabel.text = mCurEventDataList[0].Yes_Value[targetType] > 0 ? string.Format("+{0}", mCurEventDataList[0].Yes_Value[targetType]) : mCurEventDataList[0].Yes_Value[targetType].ToString();
				StateIconPic.width = 45;
				StateIconPic.height = 45;
			}
			else if(mCurEventDataList[0].Yes_Eff[targetType] == (int)ATTRIBUTE_TYPE.HUNGRY_VALUE)
			{
				NGUITools.SetActive(ItemRoot, false);
				NGUITools.SetActive(StateRoot, true);
				StateIconPic.spriteName = "mian_jiezhi";
				// Sizes the sprite to its native pixel size instead of the fixed 45 by 45.
				StateIconPic.MakePixelPerfect();
				StateLabel.text = mCurEventDataList[0].Yes_Value[targetType] > 0 ? string.Format("+{0}", mCurEventDataList[0].Yes_Value[targetType]) : mCurEventDataList[0].Yes_Value[targetType].ToString();
			}
			else if(mCurEventDataList[0].Yes_Eff[targetType] == (int)ATTRIBUTE_TYPE.WATER_VALUE)
			{
				NGUITools.SetActive(ItemRoot, false);
				NGUITools.SetActive(StateRoot, true);
				StateIconPic.spriteName = "mian_jikezhi";
				StateIconPic.MakePixelPerfect();
				StateLabel.text = mCurEventDataList[0].Yes_Value[targetType] > 0 ? string.Format("+{0}", mCurEventDataList[0].Yes_Value[targetType]) : mCurEventDataList[0].Yes_Value[targetType].ToString();
			}
			else
			{
				// Effect types not handled above show only the info text.
				NGUITools.SetActive(ItemRoot, false);
				NGUITools.SetActive(StateRoot, false);
			}
		}
		else
		{
			// The no branch is the same as the yes branch, read from the No_* arrays.
			ResultInfoLabel.text = mCurEventDataList[0].No_Info[targetType];
			if(mCurEventDataList[0].No_Eff[targetType] == (int)ATTRIBUTE_TYPE.ITEM)
			{
				NGUITools.SetActive(ItemRoot, true);
				NGUITools.SetActive(StateRoot, false);
				ItemIconPic.spriteName = DataManager.GetItemDataById(mCurEventDataList[0].No_Item[targetType]).BackPackIcon;
				ItemNumLabel.text = mCurEventDataList[0].No_Value[targetType] > 0 ? string.Format("+{0}", mCurEventDataList[0].No_Value[targetType]) : mCurEventDataList[0].No_Value[targetType].ToString();
			}
			else if(mCurEventDataList[0].No_Eff[targetType] == (int)ATTRIBUTE_TYPE.ADD_CONDITION || mCurEventDataList[0].No_Eff[targetType] == (int)ATTRIBUTE_TYPE.REMOVE_CONDITION)
			{
				NGUITools.SetActive(ItemRoot, false);
				NGUITools.SetActive(StateRoot, true);
				if(mCurEventDataList[0].No_Value[targetType] == 1)
				{
					StateIconPic.spriteName = "hanleng";
				}
				else if(mCurEventDataList[0].No_Value[targetType] == 2)
				{
					StateIconPic.spriteName = "zhongdu";
				}
				else if(mCurEventDataList[0].No_Value[targetType] == 3)
				{
					StateIconPic.spriteName = "shengbing";
				}
				StateIconPic.width = 45;
				StateIconPic.height = 45;
				if(mCurEventDataList[0].No_Eff[targetType] == (int)ATTRIBUTE_TYPE.ADD_CONDITION)
					StateLabel.text = "+1";
				else
					StateLabel.text = "-1";
			}
			else if(mCurEventDataList[0].No_Eff[targetType] == (int)ATTRIBUTE_TYPE.HP_VALUE)
			{
				NGUITools.SetActive(ItemRoot, false);
				NGUITools.SetActive(StateRoot, true);
				StateIconPic.spriteName = "hp";
				StateLabel.text = mCurEventDataList[0].No_Value[targetType] > 0 ? string.Format("+{0}", mCurEventDataList[0].No_Value[targetType]) : mCurEventDataList[0].No_Value[targetType].ToString();
				StateIconPic.width = 45;
				StateIconPic.height = 45;
			}
			else if(mCurEventDataList[0].No_Eff[targetType] == (int)ATTRIBUTE_TYPE.HUNGRY_VALUE)
			{
				NGUITools.SetActive(ItemRoot, false);
				NGUITools.SetActive(StateRoot, true);
				StateIconPic.spriteName = "mian_jiezhi";
				StateIconPic.MakePixelPerfect();
				StateLabel.text = mCurEventDataList[0].No_Value[targetType] > 0 ? string.Format("+{0}", mCurEventDataList[0].No_Value[targetType]) : mCurEventDataList[0].No_Value[targetType].ToString();
			}
			else if(mCurEventDataList[0].No_Eff[targetType] == (int)ATTRIBUTE_TYPE.WATER_VALUE)
			{
				NGUITools.SetActive(ItemRoot, false);
				NGUITools.SetActive(StateRoot, true);
				StateIconPic.spriteName = "mian_jikezhi";
				StateIconPic.MakePixelPerfect();
				StateLabel.text = mCurEventDataList[0].No_Value[targetType] > 0 ? string.Format("+{0}", mCurEventDataList[0].No_Value[targetType]) : mCurEventDataList[0].No_Value[targetType].ToString();
			}
			else
			{
				NGUITools.SetActive(ItemRoot, false);
				NGUITools.SetActive(StateRoot, false);
			}
		}
	}
	
	public void OnClickEventYesBtn()
	{
		int targetType = 0;
		// The int form of Random.Range excludes its maximum, so the roll is 0 to Yes_Sum_Chance -
		// 1. For example, with a sum of 100 and Yes_Chance[0] of 70, rolls 0 to 69 keep outcome 0
		// and rolls 70 to 99 pick outcome 1.
		if(Random.Range(0, mCurEventDataList[0].Yes_Sum_Chance) >= mCurEventDataList[0].Yes_Chance[0])
		{
			targetType = 1;
		}
		
		// The effect is applied before the result page is drawn, and the same targetType drives
		// both.
		mPlayerData.ChangeEffectVal((ATTRIBUTE_TYPE)mCurEventDataList[0].Yes_Eff[targetType], mCurEventDataList[0].Yes_Value[targetType], mCurEventDataList[0].Yes_Item[targetType]);
		ResetResultPage(true, targetType);
	}
	
	public void OnClickEventNoBtn()
	{
		int targetType = 0;
		// Same roll as the yes button, using the No_* fields.
		if(Random.Range(0, mCurEventDataList[0].No_Sum_Chance) >= mCurEventDataList[0].No_Chance[0])
		{
			targetType = 1;
		}
		
		mPlayerData.ChangeEffectVal((ATTRIBUTE_TYPE)mCurEventDataList[0].No_Eff[targetType], mCurEventDataList[0].No_Value[targetType], mCurEventDataList[0].No_Item[targetType]);
		ResetResultPage(false, targetType);
	}
	
	public void OnClickResultYesBtn()
	{
		CloseUI();
	}
	
	public void CloseUI()
	{
		// Removing the head makes the next queued event element 0.
		mCurEventDataList.RemoveAt(0);
		
		// EventIndex advances with each removal, which keeps the title counter in step.
		mLocationData.EventIndex++;
		PlayerData.ActiveEventNum++;
		// Location, state and container data are saved after each event is resolved.
		LocalDataSaveManager.SetPlayerLocationData();
		LocalDataSaveManager.SetPlayerStateData();
		LocalDataSaveManager.SetContainerData();
		
		// An empty list closes the panel. Otherwise the same panel is reused for the next event.
		if(mCurEventDataList.Count == 0)
		{
			UIManager.Instance.CloseUI(UIInfo.EventTipRoot);
		}
		else
		{
			ShowEvent();
		}
	}

	/// <summary>
	/// An event that Contains already finds is not queued a second time.
	/// </summary>
	public void AddEvent(EventData data)
	{
		if (!CurEventDataList.Contains(data)) {
			CurEventDataList.Add(data);
		}
	}
}
