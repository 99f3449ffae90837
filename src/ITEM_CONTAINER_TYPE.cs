// The backpack goes by three names.
public enum ITEM_CONTAINER_TYPE
{
	INVALID = -1,
	BACK_PACK = 0,
	ITEM_BACKPACK = BACK_PACK,
	Item = BACK_PACK,
	EQUIP_PACK = 1,
	BOX = 2,
}
