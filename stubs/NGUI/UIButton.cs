// Stands in for NGUI's UIButton, UIToggle and UISlider.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current;
	public bool isEnabled = true;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		if (!isEnabled)
			return;
		UIButton prev = current;
		current = this;
		EventDelegate.sender = gameObject;
		EventDelegate.Execute(onClick);
		current = prev;
	}
}

public class UIToggle : MonoBehaviour
{
	public bool value;

	void OnClick()
	{
		value = !value;
	}
}

public class UISlider : MonoBehaviour
{
	public float value;
}
