// Values are the building ids (SceneItemData.FunctionType, BuildingData.ID).
public enum BUILDING_TYPE
{
	NONE = 0,
	ITEM_HOUSE = 2003,
	IRON_HOUSE = 2004,
	MAIL_BOX = 2005,
	STORE_HOUSE = 2007,
}
