/*
 * Pairs an effect config, resolved from DataManager once at construction, with a start delay and
 * the sender's position.
 */
using UnityEngine;

public class PlayEffInfoMotionData
{
    public EffInfoData EffInfoData;
    public float DelayTime;
    public Vector3 SenderPos;

    public PlayEffInfoMotionData(int id, float delayTime, Vector3 senderPos)
    {
        this.EffInfoData = DataManager.GetEffInfoDataById(id);
        DelayTime = delayTime;
        SenderPos = senderPos;
    }
}
