/*
 * Picks the weather effect by device tier and passes weather changes on to it. Init reads the
 * phone class from game settings. InitEffect adds the low or high effect component to the main
 * camera, disables the other tier's component, and keeps the chosen one as current for
 * ResetWeather.
 */
using UnityEngine;
using DG.Tweening;

public class WeatherEffectManager
{
    private WEATHER_TYPE mCurWeather;
    /// 高端环境
    private HighWeatherEffect mHighWeatherEffect;
    /// 低端环境
    private LowWeatherEffect mLowWeatherEffect;

    /// <summary>
    /// 特效类
    /// </summary>
    private WeatherEffectBase mCurWeatherEffect;

    //环境光颜色
    private Color mLightColor;
    private Color mFogColor;
    //雾化距离
    private float FogDis = 0;
    float FogDensity = 0;

    public WEATHER_TYPE CurWeather
    {
        get
        {
            return mCurWeather;
        }
        set
        {
            mCurWeather = value;
        }
    }

    public WeatherEffectBase CurWeatherEffect
    {
        get
        {
            return mCurWeatherEffect;
        }
    }

    public void Init()
    {
        InitEffect(GameSettingData.GetPhoneClass());
    }

    /// <summary>
    /// A class other than LOW or HIGH changes nothing, so before the first LOW or HIGH call
    /// mCurWeatherEffect is still null.
    /// </summary>
    public void InitEffect(PHONE_CLASS phoneClass)
    {
        if (phoneClass == PHONE_CLASS.LOW)
        {
            if (mHighWeatherEffect != null)
            {

                mHighWeatherEffect.DisableEffect();
            }

            if (mLowWeatherEffect == null)
            {
                // The component is kept and reused on later calls, so switching tiers back and
                // forth never adds a second one.
                mLowWeatherEffect = Camera.main.gameObject.AddComponent<LowWeatherEffect>();
            }
            mCurWeatherEffect = mLowWeatherEffect;

            mCurWeatherEffect.EnableEffect();
            mCurWeatherEffect.enabled = false;
        }
        else if (phoneClass == PHONE_CLASS.HIGH)
        {
            if (mLowWeatherEffect != null)
            {
                mLowWeatherEffect.DisableEffect();
            }

            if (mHighWeatherEffect == null)
            {
                mHighWeatherEffect = Camera.main.gameObject.AddComponent<HighWeatherEffect>();
            }

            mCurWeatherEffect = mHighWeatherEffect;

            mCurWeatherEffect.EnableEffect();
        }
    }

    /// <summary>
    /// 外界调用环境变换接口
    /// </summary>
    /// <param name="curWeather"></param>
    public void ResetWeather(WEATHER_TYPE curWeather)
    {
        // InitEffect must have chosen a tier first.
        mCurWeatherEffect.ResetWeather(curWeather);
    }
}
