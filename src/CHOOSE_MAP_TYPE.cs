/// <summary>
/// Map choice kinds, numbered 1 to 4.
/// </summary>
public enum CHOOSE_MAP_TYPE
{
	BONUS = 1,
	ONCE = 2,
	TIME_LOCK = 3,
	ITEM_LOCK = 4,
}
