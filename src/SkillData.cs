using UnityEngine;

public class SkillData
{
    public int ID = -1;
    public float CDSecond = 1;
    public int TraceDistance;
    public string ActionName = string.Empty;
    public int EffInfoId = -1;

    /// <summary> TraceDistance is in tenths of a metre </summary>
    public float TraceDistanceMeter
    {
        get { return TraceDistance / 10f; }
    }
}
