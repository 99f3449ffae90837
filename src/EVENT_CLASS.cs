/// <summary>
/// Event class codes. Only STATIC, value 0, is defined.
/// </summary>
public enum EVENT_CLASS
{
	STATIC = 0,
}
