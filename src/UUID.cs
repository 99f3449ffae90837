/// <summary>
/// Hands out 1, 2, 3 and onward from a static counter, one per call.
/// </summary>
public class UUID
{
	private static int mCurId = 0;

	public static int GenUUID()
	{
		return ++mCurId;
	}
}
