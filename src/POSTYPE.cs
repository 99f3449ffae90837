// Bits of SceneItemData.PosType marking grid cells as taken; ALL blocks every kind.
public enum POSTYPE : byte
{
	ALL = 0xFF,
}
