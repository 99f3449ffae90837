/*
 * Table row for an action, giving its length and the time its hit lands.
 */
using UnityEngine;

public class ActionData
{
    public string ID = string.Empty;
    public float Time = 1;
    public float HitTime = 0.5f;
}
