/// <summary>
/// Plain playback settings for one sound. Defaults are full volume, 0.5-second fades, one
/// concurrent play and priority 128.
/// </summary>
public class SoundData
{
    public int Id;
    public string Name;
    public string FullPathName;
    public float Volume = 1f;
    public float PanLevel;
    public float MinDistance = 20;
    public float Spread = 180;
    public int IsLoop;
    public float Delay;
    public float FadeInTime = 0.5f;
    public float FadeOutTime = 0.5f;
    public int CurMaxPlayingCount = 1;
    public int Priority = 128;
}
