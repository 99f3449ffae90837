/*
 * Star settings; CheckRange keeps Tiling non-negative and Density between 0 and 1.
 */
using UnityEngine;
using System;

[Serializable]
public class TOD_StarParameters
{
    public float Tiling = 2;
    public float Density = 0.5f;

    public void CheckRange()
    {
        Tiling = Mathf.Max(0, Tiling);
        Density = Mathf.Clamp01(Density);
    }
}
