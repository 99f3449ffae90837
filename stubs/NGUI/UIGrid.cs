// Stands in for NGUI's layout helpers UIGrid, UITable and UIScrollView.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;

	// One row of the active children, cellWidth apart.
	public void Reposition()
	{
		int n = 0;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf)
				t.localPosition = new Vector3(cellWidth * n++, 0f, 0f);
		}
	}
}

public class UITable : MonoBehaviour
{
	// One column of the active children, each below the previous by its widget height.
	public void Reposition()
	{
		float y = 0f;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf)
				continue;
			t.localPosition = new Vector3(0f, y, 0f);
			UIWidget w = t.GetComponent<UIWidget>();
			y -= w != null ? w.height : 0f;
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	// Nothing is scrolled here.
	public void ResetPosition()
	{
	}
}
