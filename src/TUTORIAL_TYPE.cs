// Bit indexes of the saved tutorial state.
public enum TUTORIAL_TYPE
{
	START_TUTORIAL = 0,
	MAP_TUTORIAL = 1,
	CLICK_ENTER = 2,
	UPGRADE = 3,
	MORE_GAMES_TIP = 4,
}
