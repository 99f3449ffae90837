// Equipment goes by three names.
public enum ITEM_TYPE
{
	EQUIP = 0,
	EQUIPMENT = EQUIP,
	WEAPON = EQUIP,
	RESOURCE = 1,
	COUNT = 2,
}
