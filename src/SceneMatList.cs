/*
 * Stores snow materials, per-entry snow level, color and direction, and snow and normal floor
 * objects as Unity-serialized scene settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SceneMatList:MonoBehaviour
{
    public List<Material> SceneSnowMatList ;
    public List<SnowMatData> MatData;

    public GameObject SnowFloor;
    public GameObject NormalFloor;
}

[Serializable]
public class SnowMatData
{
    public float SnowLevel;
    public Color SnowColor;
    public Vector4 SnowDirection;
}
