// Night types are day types + GameDefine.WEATHER_NIGHT_DIF.
public enum WEATHER_TYPE
{
	INVALIDE = -1,
	SUN = 0,
	FOG = 1,
	RAIN = 2,
	SNOW = 3,
	HOT = 4,
	NIGHT_SUN = 5,
	NIGHT_FOG = 6,
	NIGHT_RAIN = 7,
	NIGHT_SNOW = 8,
	NIGHT_HOT = 9,
}
