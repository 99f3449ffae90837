/// <summary>
/// Settings for one style of floating damage text, held as public fields with no logic of their
/// own. They cover starting velocity and acceleration on two axes, show and fade durations, and
/// text colour and size. They also hold from/to vectors for two position stages, two scale stages
/// and alpha, each stage with its own duration. Colours are kept as strings. The later timing and
/// size fields default to -1 and the extra colour strings to empty, rather than 0. effectX and
/// effectY default to 1.
/// </summary>
public class DamageBoardTypeData
{
    public int ID;
    public float VelocityX;
    public float VelocityY;
    public float AccelerationX;
    public float AccelerationY;
    public float ShowTime;
    public float FadeTime;
    public string TextColor;//字体颜色
    public float TextSize;
    public float MaxNum;
    public float Position1ToX;
    public float Position1ToY;
    public float Position1ToZ;

    public float Position1FromX;
    public float Position1FromY;
    public float Position1FromZ;
    public float Position2ToX;
    public float Position2ToY;
    public float Position2ToZ;
    public float Position2FromX;
    public float Position2FromY;
    public float Position2FromZ;
    public float Scale1ToX;
    public float Scale1ToY;
    public float Scale1ToZ;
    public float Scale1FromX;
    public float Scale1FromY;
    public float Scale1FromZ;
    public float Scale2ToX;
    public float Scale2ToY;
    public float Scale2ToZ;
    public float Scale2FromX;
    public float Scale2FromY;
    public float Scale2FromZ;
    public float AlphaToX;
    public float AlphaToY;
    public float AlphaToZ;
    public float AlphaFromX;
    public float AlphaFromY;
    public float AlphaFromZ;
    public int Effect;
    public float NewTextSize;
    public float ScaleDelayTime = -1;
    public string TopColor = string.Empty;
    public string BottomColor = string.Empty;
    public float TextSizeMax = -1;
    public float ScalePlusTime = -1;
    public float TextSizeOver = -1;
    public float ScaleMinusTime = -1;
    public float PostionTime1 = -1;
    public float PostionTime2 = -1;
    public float ScaleTime1 = -1;
    public float ScaleTime2 = -1;
    public float AlphaTime = -1;
    public string EffectColor = string.Empty;
    /// <summary>
    /// 非Text类型用到的字段
    /// </summary>
    public int effectX = 1;
    public int effectY = 1;
}
