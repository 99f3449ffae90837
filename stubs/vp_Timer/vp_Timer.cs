// Stands in for vp_Timer: delayed callbacks with handles, fired on game time.
using System.Collections.Generic;
using UnityEngine;

public class vp_Timer : MonoBehaviour
{
	public delegate void Callback();

	public class Handle
	{
		internal float mTime;
		internal Callback mCallback;

		public void Cancel()
		{
			sTimers.Remove(this);
		}
	}

	static readonly List<Handle> sTimers = new List<Handle>();
	static vp_Timer sRunner;

	/// <summary>
	/// Only single-shot timers exist in this stub, whereas the real vp_Timer also takes a repeat
	/// count and an interval.
	/// </summary>
	public static void In(float delay, Callback callback, Handle timerHandle = null)
	{
		if (sRunner == null)
		{
			GameObject go = new GameObject("vp_Timer");
			DontDestroyOnLoad(go);
			sRunner = go.AddComponent<vp_Timer>();
		}
		Handle h = timerHandle ?? new Handle();
		h.Cancel();
		h.mTime = delay;
		h.mCallback = callback;
		sTimers.Add(h);
	}

	public static void DestroyAll()
	{
		sTimers.Clear();
	}

	void Update()
	{
		foreach (Handle h in sTimers.ToArray())
		{
			h.mTime -= Time.deltaTime;
			if (h.mTime <= 0f && sTimers.Remove(h))
				h.mCallback();
		}
	}
}
