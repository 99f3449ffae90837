// Scene item types as the int GetTargetItemObjByType takes.
public static class MAP_OBJECT_TYPE
{
	public const int BUILDING_OBJ = (int)OBJ_TYPE.BUILDING;
}
