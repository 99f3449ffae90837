/*
 * Sky-to-scene flags and offsets; CheckRange clamps the three floats to 0 through 1 and leaves the
 * flags alone.
 */
using UnityEngine;
using System;

[Serializable]
public class TOD_WorldParameters
{
    public bool SetAmbientLight = false;
    public bool SetFogColor = false;
    public float FogColorBias;
    public float ViewerHeight;
    public float HorizonOffset;

    public void CheckRange()
    {
        FogColorBias = Mathf.Clamp01(FogColorBias);
        ViewerHeight = Mathf.Clamp01(ViewerHeight);
        HorizonOffset = Mathf.Clamp01(HorizonOffset);
    }
}
