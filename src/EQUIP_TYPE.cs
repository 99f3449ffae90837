/// <summary>
/// Equipment type code, where 3 means bullets.
/// </summary>
public enum EQUIP_TYPE
{
	EQUIP_BULLET = 3,
}
