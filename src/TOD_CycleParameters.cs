/*
 * Date, time and location settings, kept valid by CheckRange.
 */
using UnityEngine;
using System;

[Serializable]
public class TOD_CycleParameters
{
    public float Hour = 12;
    public int Day = 1;
    public int Month = 3;
    public int Year = 2000;
    public float MoonPhase = 0;
    public float Latitude = 0;
    public float Longitude = 0;
    public float UTC = 0;

    public void CheckRange()
    {
        // Year and Month are clamped before Day because DaysInMonth needs them valid; Day 31 in
        // month 4 becomes 30.
        Year = Mathf.Clamp(Year, 1, 9999);
        Month = Mathf.Clamp(Month, 1, 12);
        Day = Mathf.Clamp(Day, 1, DateTime.DaysInMonth(Year, Month));
        // Hour wraps instead of clamping: 25 becomes 1, and -1 becomes 23.
        Hour = Mathf.Repeat(Hour, 24.0f);
        Longitude = Mathf.Clamp(Longitude, -180.0f, 180.0f);
        Latitude = Mathf.Clamp(Latitude, -90.0f, 90.0f);
        MoonPhase = Mathf.Clamp(MoonPhase, -1.0f, 1.0f);
    }
}
