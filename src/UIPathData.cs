// A screen's prefab path (under Resources/UI/), its layer and whether it hides the base screens.
public class UIPathData
{
	public enum UIType
	{
		TYPE_ITEM,
		TYPE_BASE,
		TYPE_BASE_POP,
		TYPE_MENU,
		TYPE_MENU_POP,
		TYPE_MENU_TOP,
		TYPE_MESSAGE,
	}

	public string Path;
	public UIType Type;
	public bool IsHideBaseUI;

	public UIPathData(string path, UIType type, bool isHideBaseUI, bool flag2, bool flag3, bool flag4, bool flag5)
	{
		Path = path;
		Type = type;
		IsHideBaseUI = isHideBaseUI;
	}
}
