/*
 * Status panel: static Update methods forward game-state changes only while the panel exists and
 * is active, so Start and RelifeReset read every value straight from PlayerData. Health, hunger
 * and thirst are not set at once. Each Update*UI call stores a start value and a target value and
 * resets a lerp timer, and Update animates the label and bar toward the target in unscaled time,
 * so they still move while Time.timeScale is 0. Ailment icons are toggled and repacked in a grid,
 * worn gear tints the body sprites red, and labels show the time left and the day.
 */
using UnityEngine;

using System.Collections.Generic;

public class PlayerInfoRootLogic : UIBase<PlayerInfoRootLogic>
{
	/// <summary>
	/// Starts at 2 so no health animation runs before the first UpdateHPUI.
	/// </summary>
	float mHpLerpTime = 2;

	public UILabel HpLabel;

	public UISlider HpTopSlider;

	public UISlider HpReduceSlider;
	
	/// <summary>
	/// True while health rises; it decides which of the two sliders animates.
	/// </summary>
	bool mAddHpFlag;
	
	int mHpCurVal;
	
	int mHpTargetVal;

	public UISprite HpReducePic;

	public UILabel HungryLabel;
	
	public UISprite HungryPic;
	
	public UILabel ThirstyLabel;
	
	public UISprite ThirstyPic;

	int mTargetHungryVal;
	
	int mCurHungryVal;

	float mHungryLerpTime;

	int mTargetThirstyVal;
	
	int mCurThirstyVal;
	
	float mThirstyLerpTime;
	
	public UISprite PlayerHeadPic;
	
	public UISprite PlayerBodyPic;

	public UISprite PlayerLegPic;

	public GameObject PoisonPicRoot;
	public GameObject SickPicRoot;
	public GameObject ColdPicRoot;
	
	public List<UITweener> PoisonTwList;
	public List<UITweener> SickTwList;
	public List<UITweener> ColdTwList;

	public UILabel TimeLabel;

	public UILabel DayTimeLabel;

	public UIGrid StatePicGrid;

	public GameObject TimeRoot;

	public GameObject SettingRoot;

	/// <summary>
	/// Calls made while the panel is missing or inactive are dropped, not queued.
	/// </summary>
	public static void UpdateHP(int newVal , int preVal){
		if(SingletonUnity<PlayerInfoRootLogic>.Exists){
			if(SingletonUnity<PlayerInfoRootLogic>.Instance.gameObject.activeInHierarchy){
				SingletonUnity<PlayerInfoRootLogic>.Instance.UpdateHPUI(newVal,preVal);
			}
		}	
	}
	
	public static void UpdateThirsty(int newVal, int preVal){
		if(SingletonUnity<PlayerInfoRootLogic>.Exists){
			if(SingletonUnity<PlayerInfoRootLogic>.Instance.gameObject.activeInHierarchy){
				SingletonUnity<PlayerInfoRootLogic>.Instance.UpdateThirstyUI(newVal,preVal);
			}
		}	
	}

	public static void UpdateHungry(int newVal, int preVal){
		if(SingletonUnity<PlayerInfoRootLogic>.Exists){
			if(SingletonUnity<PlayerInfoRootLogic>.Instance.gameObject.activeInHierarchy){
				SingletonUnity<PlayerInfoRootLogic>.Instance.UpdateHungryUI(newVal,preVal);
			}
		}	
	}

	public static void UpdateEquipInfo(){
		if(SingletonUnity<PlayerInfoRootLogic>.Exists){
			if(SingletonUnity<PlayerInfoRootLogic>.Instance.gameObject.activeInHierarchy){
				SingletonUnity<PlayerInfoRootLogic>.Instance.UpdateEquipInfoUI();
			}
		}	
	}

	public static void UpdateTime(int time){
		if(SingletonUnity<PlayerInfoRootLogic>.Exists){
			if(SingletonUnity<PlayerInfoRootLogic>.Instance.gameObject.activeInHierarchy){
				SingletonUnity<PlayerInfoRootLogic>.Instance.UpdateTimeUI(time);
			}
		}	
	}

	public static void UpdatePoison(bool isPoison){
		if(SingletonUnity<PlayerInfoRootLogic>.Exists){
			if(SingletonUnity<PlayerInfoRootLogic>.Instance.gameObject.activeInHierarchy){
				SingletonUnity<PlayerInfoRootLogic>.Instance.UpdatePoisonUI(isPoison);
			}
		}	
	}

	public static void UpdateCold(bool isCold){
		if(SingletonUnity<PlayerInfoRootLogic>.Exists){
			if(SingletonUnity<PlayerInfoRootLogic>.Instance.gameObject.activeInHierarchy){
				SingletonUnity<PlayerInfoRootLogic>.Instance.UpdateColdUI(isCold);
			}
		}	
	}

	public static void UpdateSick(bool isSick){
		if(SingletonUnity<PlayerInfoRootLogic>.Exists){
			if(SingletonUnity<PlayerInfoRootLogic>.Instance.gameObject.activeInHierarchy){
				SingletonUnity<PlayerInfoRootLogic>.Instance.UpdateSickUI(isSick);
			}
		}	
	}

	void Start(){
		if(GameManager.CurSceneManager.CurMapData.MapTypeE == MAP_TYPE.HOME_MAP){
			TimeRoot.SetActive(false);
		}else{
			TimeRoot.SetActive(true);		
		}
		Fresh();
		UpdateDayTime();
		// Passing the same value as new and previous shows it without animation.
		UpdateHPUI(PlayerData.AttributeGameData.CurHp,PlayerData.AttributeGameData.CurHp);
		UpdateHungryUI(PlayerData.Hungry,PlayerData.Hungry);
		UpdateThirstyUI(PlayerData.Thirsty,PlayerData.Thirsty);
	}

	public void RelifeReset(){
		Fresh();
		UpdateDayTime();
		UpdateHPUI(PlayerData.AttributeGameData.CurHp,PlayerData.AttributeGameData.CurHp);
		UpdateHungryUI(PlayerData.Hungry,PlayerData.Hungry);
		UpdateThirstyUI(PlayerData.Thirsty,PlayerData.Thirsty);
	}

	public void Fresh(){
		UpdateColdUI(PlayerData.IsCold);
		UpdatePoisonUI(PlayerData.IsPoison);
		UpdateSickUI(PlayerData.IsSick);
		UpdateEquipInfo();
	}

	public void UpdateHPUI(int newVal, int preVal){
		HpLabel.text = string.Format("{0}",preVal);
		mHpCurVal = preVal;
		mHpTargetVal = newVal;
		// Two sliders show a change. On a gain, the back slider jumps to the new value and the top
		// one rises to meet it. On a loss, the top one drops at once and the back one trails down.
		// For example, with MaxHp 100, going from 80 to 50 sets top to 0.5 and back to 0.8, and
		// back slides to 0.5.
		if(newVal > preVal){
			mAddHpFlag = true;
			HpReduceSlider.value = (float)newVal / (float)PlayerData.AttributeGameData.MaxHp;
			HpTopSlider.value = (float)preVal / (float)PlayerData.AttributeGameData.MaxHp;
			mHpLerpTime = 0;
		}else{
			mAddHpFlag = false;
			HpReduceSlider.value = (float)preVal/(float)PlayerData.AttributeGameData.MaxHp;
			HpTopSlider.value = (float)newVal / (float)PlayerData.AttributeGameData.MaxHp;	
			mHpLerpTime = 0;
		}	
	}

	public void UpdateHungryUI(int newVal, int curVal){
		mTargetHungryVal = newVal;
		mCurHungryVal = curVal;
		
		mHungryLerpTime = 0;
		HungryLabel.text = string.Format("{0}",curVal);
		
		// The colour is chosen from the starting value, red at or below PlayerStateRedValue, and
		// is not updated while the label animates.
		if(curVal > GameDefine.PlayerStateRedValue){
			HungryLabel.color = Color.white;
		}else{
			HungryLabel.color = Color.red;
		}
	}
	
	public void UpdateThirstyUI(int newVal, int curVal){
		mTargetThirstyVal = newVal;
		mCurThirstyVal = curVal;

		mThirstyLerpTime = 0;
		ThirstyLabel.text = string.Format("{0}",curVal);
		ThirstyLabel.text = string.Format("{0}",curVal);
		if(curVal > GameDefine.PlayerStateRedValue){
			ThirstyLabel.color = Color.white;
		}else{
			ThirstyLabel.color = Color.red;
		}
	}

	public void OnClickSettingBtn(){
		UIManager.Instance.ShowUI(UIInfo.SettingRoot,(b,o)=>{
			SettingRootLogic.Instance.Reset();
		});
	}
	
	public void UpdateEquipInfoUI(){
		ItemContainer container =  PlayerData.EquipPackContainer;
		ItemDataGameData headItem = container.GetItemByIndex((int)EQUIP_PART_TYPE.HEAD);
		ItemDataGameData bodyItem = container.GetItemByIndex((int)EQUIP_PART_TYPE.BODY);
		ItemDataGameData legItem = container.GetItemByIndex((int)EQUIP_PART_TYPE.LEG);
		ItemDataGameData weaponItem = container.GetItemByIndex((int)EQUIP_PART_TYPE.WEAPON);

		// Slots 0, 1 and 2 tint the head, body and legs red when remaining endurance over full
		// endurance is below EquipStateRedValue; an empty slot stays white.
		if(!headItem.IsEmpty() && ((float)headItem.Endurance/(float)headItem.EquipData.Endurance) < GameDefine.EquipStateRedValue){
			PlayerHeadPic.color = Color.red;
		}else{
			PlayerHeadPic.color = Color.white;
		}
		if(!bodyItem.IsEmpty() && ((float)bodyItem.Endurance/(float)bodyItem.EquipData.Endurance) < GameDefine.EquipStateRedValue){
			PlayerBodyPic.color = Color.red;
		}else{
			PlayerBodyPic.color = Color.white;
		}
		if(!legItem.IsEmpty() && ((float)legItem.Endurance/(float)legItem.EquipData.Endurance) < GameDefine.EquipStateRedValue){
			PlayerLegPic.color = Color.red;
		}else{
			PlayerLegPic.color = Color.white;
		}	
	}

	public void UpdateTimeUI(int time){
		TimeLabel.text = string.Format("TIME LEFT: {0}",TimeTools.GetMinSecStr(time));
	}

	public void UpdateDayTime (){
		// If CurDayTime is an integer, every two steps make one day: 1 and 2 show day 1, and 3 and
		// 4 show day 2.
		DayTimeLabel.text = string.Format("DAY:[00fce2]{0}", ((GameManager.Instance.CurDayTime - 1) / 2 + 1)); 
	}

	public void UpdatePoisonUI(bool isPoison){
		if(isPoison){
			PoisonPicRoot.SetActive(true);
			StatePicGrid.Reposition();
		}else{
			PoisonPicRoot.SetActive(false);
			StatePicGrid.Reposition();
		}
	}

	public void UpdateColdUI(bool isCold){
		// Repositioning after each toggle closes the gap left by a hidden icon.
		NGUITools.SetActive(ColdPicRoot,isCold);
		StatePicGrid.Reposition();
	}

	public void UpdateSickUI(bool isSick){
		NGUITools.SetActive(SickPicRoot,isSick);
		StatePicGrid.Reposition();
	}
	
	void Update(){
		//更新血量
		if(mHpLerpTime < 1){
			if(mAddHpFlag){
				// Health takes about 0.63 s to rise and 0.5 s to fall. Each frame lerps from the
				// slider's current value with a growing factor, so the bar moves fast at first and
				// eases into the target.
				mHpLerpTime += Time.unscaledDeltaTime * 1.6f;
				HpTopSlider.value = Mathf.Lerp(HpTopSlider.value,HpReduceSlider.value,Mathf.Clamp01(mHpLerpTime));
			}else{
				mHpLerpTime += Time.unscaledDeltaTime * 2.0f;
				HpReduceSlider.value = Mathf.Lerp(HpReduceSlider.value,HpTopSlider.value,Mathf.Clamp01(mHpLerpTime));
			}

			// The label runs linearly from the previous value to the new one and is truncated to
			// an int.
			HpLabel.text = string.Format("{0}",(int)Mathf.Lerp((float)mHpCurVal,(float)mHpTargetVal,Mathf.Clamp01(mHpLerpTime)));
			
		}
		//更新饥饿值
		if(mHungryLerpTime < 1){
			mHungryLerpTime += Time.unscaledDeltaTime * 2.0f;
			int curVal = (int)Mathf.Lerp((float)mCurHungryVal,(float)mTargetHungryVal,Mathf.Clamp01(mHungryLerpTime));
			HungryLabel.text = string.Format("{0}",curVal);
			// Bar fill is the value over PlayerData.MaxHungry, so 30 of 100 fills 0.3; the hunger
			// and thirst animations each take 0.5 s.
			HungryPic.fillAmount = (float)curVal / (float)PlayerData.MaxHungry; 
		}
		//更新口渴值
		if(mThirstyLerpTime < 1){
			mThirstyLerpTime += Time.unscaledDeltaTime * 2.0f;
			int curVal = (int)Mathf.Lerp((float)mCurThirstyVal,(float)mTargetThirstyVal,Mathf.Clamp01(mThirstyLerpTime));
			ThirstyLabel.text = string.Format("{0}",curVal);
			ThirstyPic.fillAmount = (float)curVal / (float)PlayerData.MaxThirsty; 
		}
	}
}
