/*
 * Stores player settings as statics and pushes changes to the systems they affect. The Set methods
 * update a flag and then apply it: sound flags go to the SoundManager singleton. The effect flag
 * toggles map fog on the map selection screen, or weather and the real-time shadow on game and
 * resource maps. InitGraphic grades the device from its screen and memory, and GetPhoneClass
 * reports high quality only when that grade is high and effects are switched on.
 */
using UnityEngine;

public class GameSettingData
{
	//测试用
	public static bool IsTestBilling = false;

	//是否播放BGM
	private static PHONE_CLASS mPhoneClass = PHONE_CLASS.HIGH;
	public static bool IsBGMEnable = true;
	public static float BGMVolume = 1;

	//是否播放SFX
	public static bool IsSFXEnable;
	public static float SFXVolume = 1;

	//是否打开推送通知
	public static bool IsNotificationEnable = true;

	//是否开启特效
	public static bool IsEffectOn = true;

	//灵敏度
	public static int SensitiveVal;

	/// <summary>
	/// Turning effects off drops the reported class to LOW even on a high-end device.
	/// </summary>
	public static PHONE_CLASS GetPhoneClass()
	{
		if (IsEffectOn && mPhoneClass == PHONE_CLASS.HIGH)
			return PHONE_CLASS.HIGH;

		return PHONE_CLASS.LOW;
	}

	public static void InitGraphic()
	{
		int screenH = Screen.height;
		int screenW = Screen.width;
		int phoneMem = SystemInfo.systemMemorySize;
		int vram = SystemInfo.graphicsMemorySize;

		// Any one check can force LOW; for example a 720-wide screen fails the 800 width test.
		// SystemInfo reports both memory sizes in megabytes.
		if (screenH < 480 || screenW < 800 || phoneMem < 1000 || vram <= 128)
		{
			mPhoneClass = PHONE_CLASS.LOW;
		}
		else
		{
			mPhoneClass = PHONE_CLASS.HIGH;
		}
	}

	/// <summary>
	/// The static flag is set first, then copied to the SoundManager so that playback follows it at
	/// once.
	/// </summary>
	public static void SetBGM(bool v)
	{
		IsBGMEnable = v;

		SoundManager manager = SingletonDontDestoryUnity<SoundManager>.Instance;
		manager.EnableBGM = IsBGMEnable;
	}
	public static void SetSFX(bool v)
	{
		IsSFXEnable = v;

		SoundManager manager = SingletonDontDestoryUnity<SoundManager>.Instance;
		manager.EnableSFX = IsSFXEnable;
	}
	public static void SetEffect(bool v)
	{
		IsEffectOn = v;
		if (v)
		{
			EnableEffect();
		}
		else
		{
			DisableEffect();
		}
	}

	public static void EnableEffect()
	{
		GameManager gameMgr = SingletonDontDestoryUnity<GameManager>.Instance;
		// With no active scene manager there is nothing to toggle, so the flag alone is stored.
		if (gameMgr.CurSceneManager == null) return;

		if (gameMgr.CurSceneManager.CurMapData.MapTypeE == MAP_TYPE.CHOOSE_MAP)
		{
			MapFogEffects fog = Camera.main.gameObject.GetComponent<MapFogEffects>();
			if (fog != null)
				fog.enabled = true;
		}
		else if (gameMgr.CurSceneManager.CurMapData.MapTypeE == MAP_TYPE.GAME_MAP || gameMgr.CurSceneManager.CurMapData.MapTypeE == MAP_TYPE.SIMPLE_RESOURCE_MAP)
		{
			(gameMgr.CurSceneManager as GameSceneManager).EnableWeather();

			// The first time, a new shadow object is created and bound to the main player; after
			// that the existing one is reactivated and rebound, together with its projector.
			if (!SingletonUnity<RealTimeShadow>.Exists)
			{
				GameObject shadowObj = new GameObject("RealTimeShadow");
				RealTimeShadow projector = shadowObj.AddComponent<RealTimeShadow>();
				projector.Reset(Singleton<ObjManager>.Instance.MainPlayer.gameObject);
			}
			else
			{
				SingletonUnity<RealTimeShadow>.Instance.gameObject.SetActive(true);
				SingletonUnity<RealTimeShadow>.Instance.Reset(Singleton<ObjManager>.Instance.MainPlayer.gameObject);
				SingletonUnity<RealTimeShadow>.Instance.ShadowProjector.gameObject.SetActive(true);
			}
		}
	}

	public static void DisableEffect()
	{
		GameManager gameMgr = SingletonDontDestoryUnity<GameManager>.Instance;
		if (gameMgr.CurSceneManager == null) return;
		if (gameMgr.CurSceneManager.CurMapData.MapTypeE == MAP_TYPE.CHOOSE_MAP)
		{
			Camera.main.gameObject.GetComponent<MapFogEffects>().enabled = false;
		}
		else if (gameMgr.CurSceneManager.CurMapData.MapTypeE == MAP_TYPE.GAME_MAP || gameMgr.CurSceneManager.CurMapData.MapTypeE == MAP_TYPE.SIMPLE_RESOURCE_MAP)
		{
			(gameMgr.CurSceneManager as GameSceneManager).DisableWeather();

			SingletonUnity<RealTimeShadow>.Instance.gameObject.SetActive(false);

			SingletonUnity<RealTimeShadow>.Instance.ShadowProjector.gameObject.SetActive(false);
		}
	}
	public static void SetSensitive(int val)
	{
		SensitiveVal = val;
	}
	public static void SetNotification(bool v)
	{
		IsNotificationEnable = v;
	}
}
