/// <summary>
/// Weapon kinds, with NONE as 0, the type's default value.
/// </summary>
public enum WEAPON_TYPE
{
	NONE = 0,
	PISTOL = 1,
	RIFLE = 2,
	SHOTGUN = 3,
	BOMB = 4,
	TRAP = 5,
	POTION = 6,
}
