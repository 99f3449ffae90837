/// <summary>
/// Two results; SUCCESS is 0, so a default value reads as success.
/// </summary>
public enum UPDATE_RESULT
{
	SUCCESS,
	FAIL,
}
