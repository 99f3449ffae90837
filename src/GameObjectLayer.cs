/// <summary>
/// Two named integer values: NPC is 10 and xRay is 13.
/// </summary>
public enum GameObjectLayer
{
	NPC = 10,
	xRay = 13,
}
