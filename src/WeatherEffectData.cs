/*
 * Holds one weather look: light and fog colours as text, fog distance and density, and two
 * light-map and sky-map names. The colour properties parse their text again on every read and
 * build an opaque Unity Color.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class WeatherEffectData
{
    public int ID = -1;
    public string LightColor = string.Empty;
    public string FogColor = string.Empty;
    public string FloorFogColor = string.Empty;
    public float FogDis;
    public float FogDensity;

    public string LightMap1 = string.Empty;
    public string Skymap1 = string.Empty;
    public string LightMap2 = string.Empty;
    public string Skymap2 = string.Empty;

    /// <summary>
    /// Each part of "r_g_b" is divided by 256, so "128_64_0" gives (0.5, 0.25, 0), and 255 gives
    /// about 0.996, never exactly 1. Fewer than three parts throw, extra parts are ignored, and
    /// alpha is always 1.
    /// </summary>
    public Color CLightColor
    {
        get
        {
            string[] clightColor = LightColor.Split('_');
            List<float> rgb = new List<float>();
            for (int i = 0; i < clightColor.Length; ++i)
            {
                rgb.Add(int.Parse(clightColor[i]) / 256f);
            }
            return new Color(rgb[0], rgb[1], rgb[2], 1f);
        }
    }

    /// <summary>
    /// Same parsing as CLightColor, applied to FogColor.
    /// </summary>
    public Color CFogColor
    {
        get
        {
            string[] cfogColor = FogColor.Split('_');
            List<float> rgb = new List<float>();
            for (int i = 0; i < cfogColor.Length; ++i)
            {
                rgb.Add(int.Parse(cfogColor[i]) / 256f);
            }
            return new Color(rgb[0], rgb[1], rgb[2], 1f);
        }
    }

    /// <summary>
    /// Same parsing as CLightColor, applied to FloorFogColor.
    /// </summary>
    public Color CFloorFogColor
    {
        get
        {
            string[] floorFogColor = FloorFogColor.Split('_');
            List<float> rgb = new List<float>();
            for (int i = 0; i < floorFogColor.Length; ++i)
            {
                rgb.Add(int.Parse(floorFogColor[i]) / 256f);
            }
            return new Color(rgb[0], rgb[1], rgb[2], 1f);
        }
    }
}
