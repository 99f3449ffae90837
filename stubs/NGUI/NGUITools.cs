// Stands in for NGUI's NGUITools helpers.
using UnityEngine;

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
			go.SetActive(state);
	}

	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		for (int i = 0; i < go.transform.childCount; i++)
			SetLayer(go.transform.GetChild(i).gameObject, layer);
	}

	public static GameObject GetRoot(GameObject go)
	{
		return go.transform.root.gameObject;
	}
}
