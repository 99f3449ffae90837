// Effect codes of the tables (EventData Eff, EquipData EffectVal, UpgradeData Effect).
public enum ATTRIBUTE_TYPE
{
	ITEM = 1,
	ATK = 2,
	HP_VALUE = 3,
	DEF = 4,
	HUNGRY_VALUE = 5,
	WALK_SPEED = 6,
	WATER_VALUE = 7,
	COLD_LIMIT = 8,
	COLD_VALUE = 9,
	SICK_VAL = 10,
	ADD_CONDITION = 23,
	REMOVE_CONDITION = 24,
}
