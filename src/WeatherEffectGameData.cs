/*
 * Serializable set of fog colour, distance, density and light colour for one weather type.
 */
using UnityEngine;

[System.Serializable]
public class WeatherEffectGameData
{
    public WEATHER_TYPE WeatherType;
    public Color FogColor;
    public Color LightColor;
    public float FogDis;
    public float FogDensity;
}
