/*
 * Uses Unity's built-in fog, with color and end distance taken from the current effect data, and
 * blits the screen through a rain shader. ResetWeather loads the same rain texture for both rain
 * and snow. Other weather types leave whatever texture the material already had.
 */
using UnityEngine;

public class LowWeatherEffect : WeatherEffectBase {
    public Texture RainPic;

    public override void InitShader()
    {
        base.InitShader();

        ShaderName = "MyShader/CamRainShader";
    }

    public override void InitEffectMaterial()
    {
        base.InitEffectMaterial();
    }

    public override void EnableEffect()
    {
        base.EnableEffect();
    }

    public override void DisableEffect()
    {
        base.DisableEffect();
    }

    public override void ResetWeather(WEATHER_TYPE type)
    {
        base.ResetWeather(type);

        // fogEndDistance only takes effect in linear fog mode, which is not set here.
        RenderSettings.fog = true;
        RenderSettings.fogColor = mCurEffectData.CFogColor;
        RenderSettings.fogEndDistance = mCurEffectData.FogDis;

        if (type == WEATHER_TYPE.RAIN)
        {
            RainPic = ResourcesManager.Load("Texture/rain") as Texture;
            EffectMaterial.SetTexture("_RainPic", RainPic);
        }
        else if (type == WEATHER_TYPE.SNOW)
        {
            RainPic = ResourcesManager.Load("Texture/rain") as Texture;
            EffectMaterial.SetTexture("_RainPic", RainPic);
        }
        else
        {
            
        }
    }

    void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        if (EffectMaterial != null)
        {
            Graphics.Blit(src, dest, EffectMaterial);
        }
        else
        {
            // Without a material the frame passes through unchanged.
            Graphics.Blit(src, dest);
        }
    }
}
