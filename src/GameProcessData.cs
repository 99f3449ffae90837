/*
 * Pairs a row ID with a DayTime value; both default to -1 when unset.
 */
using UnityEngine;


public class GameProcessData
{
    public int ID = -1;
    public int DayTime = -1;
}
