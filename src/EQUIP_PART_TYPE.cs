// Equip pack slot index; equals ItemData.SubType.
public enum EQUIP_PART_TYPE
{
	HEAD = 0,
	BODY = 1,
	LEG = 2,
	BAG = 3,
	WEAPON = 4,
	THROW_ITEM = 5,
	BOMB = THROW_ITEM,
}
