/*
 * Holds one loading-screen tip: its text and title, with no parsing.
 */
using UnityEngine;
using System;
public class LoadingTipsData
{
    public int ID = -1;
    public string TIPS = String.Empty;
    public string title = String.Empty;
}
