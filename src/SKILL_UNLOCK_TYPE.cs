/// <summary>
/// Two unlock kinds numbered from 1, so 0 matches neither.
/// </summary>
public enum SKILL_UNLOCK_TYPE
{
	LEVEL = 1,
	SKILL = 2,
}
