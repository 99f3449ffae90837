/// <summary>
/// Lists one missile kind, STONE, held as the value zero.
/// </summary>
public enum MISSILE_TYPE
{
	STONE = 0,
}
