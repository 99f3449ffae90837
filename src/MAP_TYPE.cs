// Every play map is one type under four names; values are MapData.MapType.
public enum MAP_TYPE
{
	MAIN_SCENE = 0,
	HOME_MAP = 1,
	VILLAGE = HOME_MAP,
	GAME_MAP = HOME_MAP,
	GAME_PLAY_MAP = HOME_MAP,
	SIMPLE_RESOURCE_MAP = 2,
	CHOOSE_MAP = 3,
}
