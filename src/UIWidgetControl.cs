using UnityEngine;

public class UIWidgetControl
{
	// Scales a width laid out for an 800x480 screen to the current screen's aspect.
	public static int GetFitWidth(int width)
	{
		return Mathf.RoundToInt(width * (480f * Screen.width / Screen.height) / 800f);
	}
}
