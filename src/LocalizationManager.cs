/// <summary>
/// Static entry point whose one call hands dictionary loading to StrDictionary.Load.
/// </summary>
public class LocalizationManager
{
	public static void BundleLoadDictionary()
	{
		StrDictionary.Load();
	}
}
