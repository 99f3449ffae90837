/// <summary>
/// One named value, Player, standing for the integer 8.
/// </summary>
public enum GAMELAYER
{
	Player = 8,
}
