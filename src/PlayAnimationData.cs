/*
 * Pairs an action name with a delay time for playing an animation.
 */
using UnityEngine;

public class PlayAnimationData
{
    public float DelayTime;
    public string ActionName = string.Empty;

    public PlayAnimationData(string actionName, float delayTime)
    {
        ActionName = actionName;
        DelayTime = delayTime;
    }
}
