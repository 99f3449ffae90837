// Stands in for FingerGestures: the drag and pinch recognizers and their gestures, read from Input.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum ContinuousGesturePhase
{
	None,
	Started,
	Updated,
	Ended,
}

public class Finger
{
	public int Index;
}

public class DragGesture
{
	public ContinuousGesturePhase Phase;
	public Vector2 DeltaMove;
	public List<Finger> Fingers = new List<Finger> { new Finger() };
}

public class PinchGesture
{
	public ContinuousGesturePhase Phase;
	public float Delta;
}

public class DragRecognizer : MonoBehaviour
{
	public event Action<DragGesture> OnGesture;
	/// <summary>
	/// UseSendMessage is ignored in this stub, while the real recognizer can also send gesture
	/// messages to objects when it is set.
	/// </summary>
	public bool UseSendMessage;
	public float MoveTolerance = 5f;
	DragGesture mGesture = new DragGesture();
	bool mDown;
	Vector2 mStart, mLast;

	void Update()
	{
		// Only the left mouse button drives drags here, always as one finger of index 0, whereas
		// the real recognizer tracks touches.
		Vector2 pos = Input.mousePosition;
		if (Input.GetMouseButton(0))
		{
			if (!mDown)
			{
				mDown = true;
				mStart = mLast = pos;
				mGesture.Phase = ContinuousGesturePhase.None;
			}
			else if (mGesture.Phase != ContinuousGesturePhase.None)
				Raise(ContinuousGesturePhase.Updated, pos - mLast);
			else if ((pos - mStart).magnitude >= MoveTolerance)
				Raise(ContinuousGesturePhase.Started, pos - mLast);
			mLast = pos;
		}
		else if (mDown)
		{
			mDown = false;
			if (mGesture.Phase != ContinuousGesturePhase.None)
				Raise(ContinuousGesturePhase.Ended, Vector2.zero);
		}
	}

	void Raise(ContinuousGesturePhase phase, Vector2 delta)
	{
		mGesture.Phase = phase;
		mGesture.DeltaMove = delta;
		if (OnGesture != null)
			OnGesture(mGesture);
	}
}

public class PinchRecognizer : MonoBehaviour
{
	public event Action<PinchGesture> OnGesture;
	public bool UseSendMessage;
	PinchGesture mGesture = new PinchGesture();
	float mGap;

	void Update()
	{
		if (Input.touchCount >= 2)
		{
			float gap = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
			bool started = mGesture.Phase == ContinuousGesturePhase.None || mGesture.Phase == ContinuousGesturePhase.Ended;
			Raise(started ? ContinuousGesturePhase.Started : ContinuousGesturePhase.Updated, started ? 0f : gap - mGap);
			mGap = gap;
		}
		else if (mGesture.Phase == ContinuousGesturePhase.Started || mGesture.Phase == ContinuousGesturePhase.Updated)
			Raise(ContinuousGesturePhase.Ended, 0f);
	}

	void Raise(ContinuousGesturePhase phase, float delta)
	{
		mGesture.Phase = phase;
		mGesture.Delta = delta;
		if (OnGesture != null)
			OnGesture(mGesture);
	}
}
