/*
 * Holds one text row; Text simply returns English_Text, the only language field here.
 */
using UnityEngine;
using System;


public class TextData
{
    public int ID = -1;
    public string English_Text = String.Empty;

    public string Text
    {
        get
        {
            return English_Text;
        }
    }
}
