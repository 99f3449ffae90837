// Stands in for NGUI's UIDragDropItem: follows the drag, then drops on the nearest other collider of its UI root.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	bool mDragging;
	Vector3 mStartPos;

	protected virtual void OnPress(bool isPressed)
	{
	}

	protected virtual void OnDragStart()
	{
		StartDragging();
	}

	protected virtual void StartDragging()
	{
		mDragging = true;
		mStartPos = transform.localPosition;
	}

	void OnDrag(Vector2 delta)
	{
		if (mDragging)
			transform.localPosition += (Vector3)delta;
	}

	void OnDragEnd()
	{
		if (!mDragging)
			return;
		mDragging = false;
		GameObject surface = gameObject;
		float best = float.MaxValue;
		foreach (GameObject go in EngineHost.AllActive())
		{
			float d = Vector3.Distance(go.transform.position, transform.position);
			if (go != gameObject && d < best && go.transform.root == transform.root && go.GetComponent<Collider>() != null)
			{
				best = d;
				surface = go;
			}
		}
		OnDragDropRelease(surface);
	}

	// Back to its place; the receiver sorts out the items.
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		transform.localPosition = mStartPos;
	}
}
