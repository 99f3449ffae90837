/// <summary>
/// Damage sources. CUT shares NPC's value 0, and no member has the value 2.
/// </summary>
public enum DAMAGE_TYPE
{
	NPC = 0,
	GIVE_UP = 1,
	CUT = NPC,
	POISON = 3,
	SICK = 4,
	COLD = 5,
	HUNGRY = 6,
	THIRSTY = 7,
}
