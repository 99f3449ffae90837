/*
 * Keeps the runtime state of one selectable map: its table data, a time window from StartTime and
 * Duration, lock and new flags, and its current weather. Setting CurWeatherType looks up the
 * matching WeatherData at once, and CurWeatherData fetches it again if it is still null.
 * GenerateMapWeather rolls a weather by walking the shared, lazily loaded weather table and
 * summing Rate values while skipping an excluded type. CheckWeather passes the current weather as
 * that exclusion, so the new weather differs from it unless no entry is picked and the SUN
 * fallback is returned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏中用到地图数据， JSON不识别
/// </summary>
[Serializable]
public class ChooseMapGameData
{
    public ChooseMapData ChooseMapData;
    public long StartTime;
    public int Duration;

    //用于检查当前地图天气
    private DelegateDefine.NoParamDelegate mOnChangeWeather;

    private bool mIsLock;
    /// <summary>
    /// 地图是否锁定
    /// </summary>
    public bool IsLock
    {
        get { return mIsLock; }
        set
        {
            mIsLock = value;
        }
    }

    private bool mIsNew = false;
    /// <summary>
    /// 是否是新地图
    /// </summary>
    public bool IsNew
    {
        get { return mIsNew; }
        set
        {
            mIsNew = value;
        }
    }

    public int RestTime
    {
        // Remaining time is Duration minus the ticks elapsed since StartTime; it turns negative
        // once the window has passed.
        get { return (int)(Duration - (TimeTools.GetCurSystemTimeTicks() - StartTime)); }
    }

    private WEATHER_TYPE mCurWeatherType;

    private WeatherData mCurWeatherData;

    private static List<WeatherData> mWeatherDataList = null;

    /// <summary>
    /// 地图天气
    /// </summary>
    public WEATHER_TYPE CurWeatherType
    {
        get { return mCurWeatherType; }
        set
        {
            mCurWeatherType = value;
            // The enum's integer value is used directly as the weather table id.
            mCurWeatherData = DataManager.GetWeatherDataById((int)CurWeatherType);
        }
    }

    public WeatherData CurWeatherData
    {
        get
        {
            if (mCurWeatherData == null)
            {
                mCurWeatherData = DataManager.GetWeatherDataById((int)CurWeatherType);
            }
            return mCurWeatherData;
        }
    }

    /// <summary>
    /// Loaded on first access and then shared by every instance for the life of the program.
    /// </summary>
    public static List<WeatherData> WeatherDataList
    {
        get
        {
            if (mWeatherDataList == null)
            {
                mWeatherDataList = DataManager.GetAllWeatherData();
            }
            return mWeatherDataList;
        }
    }

    public ChooseMapGameData(ChooseMapData mapData, long startTime, int duration, WEATHER_TYPE curWeather, bool isLock)
    {
        this.ChooseMapData = mapData;
        StartTime = startTime;
        Duration = duration;
        // Goes through the property setter so the matching WeatherData is looked up during
        // construction.
        CurWeatherType = curWeather;
        mIsLock = isLock;
    }

    public void OnChangeWeather(DelegateDefine.NoParamDelegate func)
    {
        // Only one callback is held; each call replaces the previous one.
        mOnChangeWeather = func;
    }

    public static WEATHER_TYPE GenerateMapWeather(WEATHER_TYPE excludeWeather = WEATHER_TYPE.INVALIDE)
    {
        int excludeWeatherInt = (int)excludeWeather;
        WeatherData data = null;
        // A negative exclusion leaves data null, so the roll covers the full 0..99 range and
        // nothing is skipped.
        if (excludeWeatherInt >= 0)
        {
            data = DataManager.GetWeatherDataById(excludeWeatherInt);
        }
        int r = 0;
        if (data == null)
        {
            r = UnityEngine.Random.Range(0, 100);
        }
        else
        {
            // The roll range shrinks by the excluded weather's Rate so the remaining rates fill
            // it. Example: rates 50, 30, 20 with index 1 excluded gives r in [0,70); r up to 50
            // picks index 0, anything higher picks index 2.
            r = UnityEngine.Random.Range(0, 100 - data.Rate);
        }
        int total = 0;
        for (int i = 0; i < WeatherDataList.Count; i++)
        {
            // The loop treats a list index as the weather type value, both for this comparison and
            // for the cast on return.
            if (i == excludeWeatherInt)
            {
                continue;
            }
            total += WeatherDataList[i].Rate;
            if (r <= total)
            {
                return (WEATHER_TYPE)i;
            }
        }
        // Reached only if the summed rates never reach r.
        return WEATHER_TYPE.SUN;
    }

    /// <summary>
    /// 检测天气
    /// </summary>
    public void CheckWeather()
    {
        // Passing the current weather as the exclusion steers the roll toward a different weather.
        CurWeatherType = GenerateMapWeather(CurWeatherType);
    }
}
