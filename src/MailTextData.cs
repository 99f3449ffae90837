/*
 * Holds one mail template row: a name and its body text, with no parsing.
 */
using UnityEngine;
using System;
public class MailTextData
{
    public int ID = -1;
    public string MailName = String.Empty;
    public string Text = String.Empty;
}
