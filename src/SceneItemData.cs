/*
 * Describes one placeable scene object, exposing its numeric type codes as enums and its radius in
 * metres.
 */
using UnityEngine;

public class SceneItemData
{
    public int ID = -1;
    public string PrefabName = string.Empty;
    public int PrefabRadius;
    public int ItemType;
    public int FunctionType;
    public int ResourceItemId = -1;
    public int ResourceItemNum;
    public int MaxHP;
    public int WeaponMinDamage;
    public byte PosType;
    public int SameTypeRadius;
    public int AllTypeRadius;
    public int Exp;

    public OBJ_TYPE SceneItemType
    {
        get { return (OBJ_TYPE)ItemType; }
    }

    /// <summary>
    /// ResourceType and BuildingType both cast the same FunctionType number, just to different
    /// enums, with no range check.
    /// </summary>
    public RESOURCE_TYPE ResourceType
    {
        get { return (RESOURCE_TYPE)FunctionType; }
    }

    public BUILDING_TYPE BuildingType
    {
        get { return (BUILDING_TYPE)FunctionType; }
    }

    /// <summary>
    /// Uses hundredths of a metre, so 150 gives 1.5.
    /// </summary>
    public float PrefabRadiusMeter
    {
        get
        {
            return PrefabRadius / 100f;
        }
    }
}
