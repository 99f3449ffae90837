/*
 * Light and coloring weights; CheckRange clamps each one to 0 through 1, so a value of 1.4 is
 * stored as 1.
 */
using UnityEngine;
using System;

[Serializable]
public class TOD_LightParameters
{
    public float Falloff = 0.7f;
    public float Coloring = 0.5f;
    public float SkyColoring = 0.5f;
    public float CloudColoring = 0.9f;

    public void CheckRange()
    {
        Falloff = Mathf.Clamp01(Falloff);
        Coloring = Mathf.Clamp01(Coloring);
        SkyColoring = Mathf.Clamp01(SkyColoring);
        CloudColoring = Mathf.Clamp01(CloudColoring);
    }
}
