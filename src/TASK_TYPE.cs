/// <summary>
/// Three task kinds numbered 1 to 3, so 0 matches none.
/// </summary>
public enum TASK_TYPE
{
	COLLECT = 1,
	KILL = 2,
	BUILD = 3,
}
