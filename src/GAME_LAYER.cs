/// <summary>
/// Two named integer values: UI_EFFECT is 17 and MAP_ITEM is 18.
/// </summary>
public enum GAME_LAYER
{
	UI_EFFECT = 17,
	MAP_ITEM = 18,
}
