/// <summary>
/// Character animation states, whose values index AnimationLogic's clip name array.
/// </summary>
public enum ANIMATION_STATE
{
	IDLE = 0,
	RUN = 1,
	WALK = 2,
	DIE = 3,
}
