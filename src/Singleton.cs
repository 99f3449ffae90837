/// <summary>
/// Creates one shared T with new on the first Instance read and returns that same object
/// afterwards.
/// </summary>
public class Singleton<T> where T : class, new()
{
	private static T mInstance;

	public static T Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new T();
			}
			return mInstance;
		}
	}
}
