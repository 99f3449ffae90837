/*
 * Settings panel whose visuals are redrawn from GameSettingData: each switch handler flips a
 * stored setting and then calls Reset, so every on/off pair shows exactly one icon. Reset also
 * picks the in-game or main-menu layout from the current map type. While enabled the panel pauses
 * game time and shows the platform feature view, and closing it saves the settings.
 */
using UnityEngine;

public class SettingRootLogic : UIBase<SettingRootLogic>
{
	public GameObject MenuSettingRoot;
	public GameObject GameSettingRoot;
	public GameObject MainMenuBtnRoot;
	public GameObject GiveUpBtnRoot;
	public GameObject CreditRoot;
	public GameObject SettingRoot;
	public GameObject MusicOn;
	public GameObject MusicOff;
	public GameObject SoundOn;
	public GameObject SoundOff;
	public GameObject NotificationOn;
	public GameObject NotificationOff;
	public GameObject EffectOn;
	public GameObject EffectOff;
	public GameObject SensitiveSlow;
	public GameObject SensitiveNormal;
	public GameObject SensitiveFast;
	public UIToggle SlowToggle;
	public UIToggle NormalToggle;
	public UIToggle FastToggle;

	public void Reset()
	{
		CreditRoot.SetActive(false);
		SettingRoot.SetActive(true);
		if (GameSettingData.IsBGMEnable)
		{
			MusicOn.SetActive(true);
			MusicOff.SetActive(false);
		}
		else
		{
			MusicOn.SetActive(false);
			MusicOff.SetActive(true);
		}
		if (GameSettingData.IsSFXEnable)
		{
			SoundOn.SetActive(true);
			SoundOff.SetActive(false);
		}
		else
		{
			SoundOn.SetActive(false);
			SoundOff.SetActive(true);
		}
		if (GameSettingData.IsEffectOn)
		{
			EffectOn.SetActive(true);
			EffectOff.SetActive(false);
		}
		else
		{
			EffectOn.SetActive(false);
			EffectOff.SetActive(true);
		}
		// Gameplay and simple resource maps get the in-game layout with a give-up button; the
		// choose map gets it with a main-menu button instead; any other map, or no map data, gets
		// the menu layout with the notification switch.
		if (GameManager.CurSceneManager.CurMapData != null && 
			(GameManager.CurSceneManager.CurMapData.MapTypeE == MAP_TYPE.GAME_PLAY_MAP ||
			 GameManager.CurSceneManager.CurMapData.MapTypeE == MAP_TYPE.SIMPLE_RESOURCE_MAP))
		{
			GameSettingRoot.SetActive(true);
			MenuSettingRoot.SetActive(false);
			GiveUpBtnRoot.SetActive(true);
			MainMenuBtnRoot.SetActive(false);
			// Sensitivity 0, 1 and 2 select the slow, normal and fast toggle; any other value
			// leaves the toggles as they are.
			if(GameSettingData.SensitiveVal == 0)
				SlowToggle.value = true;
			else if(GameSettingData.SensitiveVal == 1)
				NormalToggle.value = true;
			else if(GameSettingData.SensitiveVal == 2)
				FastToggle.value = true;
		}
		else if(GameManager.CurSceneManager.CurMapData != null && GameManager.CurSceneManager.CurMapData.MapTypeE == MAP_TYPE.CHOOSE_MAP)
		{
			GameSettingRoot.SetActive(true);
			MenuSettingRoot.SetActive(false);
			GiveUpBtnRoot.SetActive(false);
			MainMenuBtnRoot.SetActive(true);
			if(GameSettingData.SensitiveVal == 0)
				SlowToggle.value = true;
			else if(GameSettingData.SensitiveVal == 1)
				NormalToggle.value = true;
			else if(GameSettingData.SensitiveVal == 2)
				FastToggle.value = true;
		}
		else
		{
			GameSettingRoot.SetActive(false);
			MenuSettingRoot.SetActive(true);
			if (GameSettingData.IsNotificationEnable)
			{
				NotificationOn.SetActive(true);
				NotificationOff.SetActive(false);
			}
			else
			{
				NotificationOn.SetActive(false);
				NotificationOff.SetActive(true);
			}
		}
	}

	public void OnClickMusicBtn()
	{
		// Reset after the flip redraws the on/off icons; sound, effects and notifications use the
		// same pattern.
		GameSettingData.SetBGM(!GameSettingData.IsBGMEnable);
		Reset();
	}

	public void OnClickSoundBtn()
	{
		GameSettingData.SetSFX(!GameSettingData.IsSFXEnable);
		Reset();
	}

	public void OnClickEffectBtn()
	{
		GameSettingData.SetEffect(!GameSettingData.IsEffectOn);
		Reset();
	}

	public void OnClickSlowBtn()
	{
		// Only the toggle and the stored value change here, so no Reset is needed.
		SlowToggle.value = true;
		GameSettingData.SetSensitive(0);
	}

	public void OnClickNormalBtn()
	{
		NormalToggle.value = true;
		GameSettingData.SetSensitive(1);
	}

	public void OnClickFastBtn()
	{
		FastToggle.value = true;
		GameSettingData.SetSensitive(2);
	}

	public void OnClickGiveUpBtn()
	{
		// On confirm the panel is closed first, and then the main player dies with the GIVE_UP
		// damage type.
		MessageBoxLogic.OpenOKCancelBox(DataManager.GetTextById(5010), DataManager.GetTextById(5009), delegate() {
			OnClickCloseBtn();
			Singleton<ObjManager>.Instance.MainPlayer.OnDie(DAMAGE_TYPE.GIVE_UP, 0);
		}, null, null, null);
	}

	public void OnClickMainMenuBtn()
	{
		SingletonDontDestoryUnity<GameManager>.Instance.LoadScene(GameDefine.MainScene, WEATHER_TYPE.SUN, false);
	}
	
	public void OnClickCreditBtn()
	{
		// Credits replace the settings view; OnClickCreditCloseBtn swaps back through Reset, which
		// hides the credits.
		SettingRoot.SetActive(false);
		CreditRoot.SetActive(true);
	}

	public void OnClickCreditCloseBtn()
	{
		Reset();
	}

	public void OnClickCloseBtn()
	{
		SingletonUnity<UIManager>.Instance.CloseUI(UIInfo.SettingRoot);
		// Saves the current settings through LocalDataSaveManager after asking UIManager to close
		// the panel.
		LocalDataSaveManager.SetSettingData();
	}

	public void OnClickNotificationBtn()
	{
		GameSettingData.SetNotification(!GameSettingData.IsNotificationEnable);
		Reset();
	}

	void OnEnable()
	{
		// Pauses game time while the panel is open; OnDisable sets it back to 1 and hides the
		// feature view.
		Time.timeScale = 0;
		Platform.showFeatureView();
	}

	void OnDisable()
	{
		Time.timeScale = 1;
		Platform.hideFeatureView();
	}
}
