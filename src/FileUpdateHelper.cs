/// <summary>
/// Download manager subclass whose empty Awake override skips the base Awake.
/// </summary>
public class FileUpdateHelper : EasyDownloadFireManager
{
	protected override void Awake()
	{
	}
}
