/*
 * Holds one weather row's duration range, rate, and hunger and thirst values, plus a static map
 * from weather type to icon name.
 */
using UnityEngine;

public class WeatherData
{
    public int ID = -1;
    public string EffectPrefabName = string.Empty;

    public int DurationMin;
    public int DurationMax;
    public int Rate;
	/// <summary>
	/// Divides by 100, so a Rate of 35 gives 0.35.
	/// </summary>
	public float RateF
	{
		get
		{
			return Rate / 100f;
		}
	}

    public int HungryVal;
    public int ThirstyVal;

	/// <summary>
	/// Day and night variants share an icon, except sun and hot, which switch to the moon icon at
	/// night. Any other type gives an empty string.
	/// </summary>
	public static string GetWeatherPic(WEATHER_TYPE type)
	{
		if(type == WEATHER_TYPE.SUN || type == WEATHER_TYPE.HOT)
		{
			return "Weather_sun";
		}
		else if(type == WEATHER_TYPE.FOG || type == WEATHER_TYPE.NIGHT_FOG)
		{
			return "Weather_wu";
		}
		else if(type == WEATHER_TYPE.RAIN || type == WEATHER_TYPE.NIGHT_RAIN)
		{
			return "Weather_rain";
		}
		else if(type == WEATHER_TYPE.SNOW || type == WEATHER_TYPE.NIGHT_SNOW)
		{
			return "Weather_snow";
		}
		else if(type == WEATHER_TYPE.NIGHT_SUN || type == WEATHER_TYPE.NIGHT_HOT)
		{
			return "Weather_moon";
		}
		else
		{
			return string.Empty;
		}
	}
}
