/*
 * Places a MapBlockData at zero-based block coordinates X and Y on a map's grid.
 */
using UnityEngine;

public class MapBlockGameData
{
    public int X;
    public int Y;
    public MapBlockData BolckData;
}
