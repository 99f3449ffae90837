// Values are SceneItemData.ItemType for scene items.
public enum OBJ_TYPE
{
	BUILDING = 0,
	RESOURCE = 1,
	NPC = 2,
	MAIN_PLAYER = 3,
}
