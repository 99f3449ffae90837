/// <summary>
/// Equipment subtype codes for arrows (3) and meat (5).
/// </summary>
public enum EQUIP_SUBTYPE
{
	ARROW = 3,
	MEAT = 5,
}
