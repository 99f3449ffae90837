/*
 * Plain key, parameter and value text for one row of this table, with no parsing.
 */
using UnityEngine;
using System;


public class FlurryData
{
    public int ID = -1;
    public string key = String.Empty;
    public string param = String.Empty;
    public string Value = String.Empty;
}
