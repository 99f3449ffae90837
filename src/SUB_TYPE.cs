/// <summary>
/// Three sub-types with values 3 to 5, so 0 matches none.
/// </summary>
public enum SUB_TYPE
{
	BAOZHA = 3,
	WEAPON = 4,
	FOOD = 5,
}
