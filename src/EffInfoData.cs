/*
 * Table row for an effect, with type, range, duration and speed.
 */
using UnityEngine;

public class EffInfoData
{
    public int ID = -1;
    public int EffType;
    public float Range = 1;
    public float LastTime;
    public float Speed = 20;
}
