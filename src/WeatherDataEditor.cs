/*
 * At Start, finds the fog component on the main camera and the directional light, picks the
 * weather data matching CurWeatherType, and sets fog according to the phone class.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeatherDataEditor : MonoBehaviour {
	public List<WeatherEffectGameData> effectGameData; 
	// 一天的时间长度  
	public float DayLength;  
	// 当前天气类型  
	public WEATHER_TYPE CurWeatherType;  
	// 当前手机档位
	public PHONE_CLASS CurPhoneClass;
	  
	// 光照的颜色变化  
	public Gradient LightColors; 
	  
	// 雾的颜色变化  
	public Gradient FogColors;  
	  
	// 雾的深度变化  
	public AnimationCurve FogDisCurve;  
	  
	// 雾的密度变化  
	public AnimationCurve FogDensityCurve;  
	  
	// 控制方向光的方向  
	public AnimationCurve viewAngleCurve; 
	  
	// 当前天气的有关数据  
	private WeatherEffectGameData mCurWeatherData;  
	  
	private FogWithNoise CamFogCtl; 
	  
	private Light dirLight;  
	  
	private float timeCount;  

    void Start()
    {
        CamFogCtl = Camera.main.gameObject.GetComponent<FogWithNoise>();
        dirLight = GameObject.Find("Directional light").GetComponent<Light>();
		// If several entries match, the last one wins; if none match, the current data stays null.
		for (int i = 0; i < effectGameData.Count; i++) {
			if(effectGameData[i].WeatherType == CurWeatherType)
			{
				mCurWeatherData = effectGameData[i];  
			}
		}
		// The high class disables the camera fog component and uses built-in fog; other classes
		// only turn built-in fog off.
		if(CurPhoneClass == PHONE_CLASS.HIGH)
		{
            CamFogCtl.enabled = false;
			RenderSettings.fog = true;
		}
		else
		{
			RenderSettings.fog = false;
		}
    }
}
