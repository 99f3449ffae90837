// Values are SceneItemData.FunctionType for resources and EquipData.ResourceType.
public enum RESOURCE_TYPE
{
	TREE = 0,
	WOOD = TREE,
	GRASS = 1,
	STONE = 2,
	BERRY = 3,
}
