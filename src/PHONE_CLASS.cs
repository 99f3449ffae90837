public enum PHONE_CLASS
{
	HIGH = 0,
	LOW = 1,
}
