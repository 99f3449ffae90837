// Stands in for UnityEngine.Input: keys and the pointer, fed by the host through EngineHost.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319, Mouse0 = 323, Mouse1, Mouse2
	}
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position, deltaPosition;
		public float deltaTime;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly List<KeyCode> queued = new List<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static Vector2 pendingPos, pos, lastPos, pending2, pos2, last2;
		static bool pendingPress, press, wasPress, pendingPress2, press2, wasPress2;

		internal static void Queue(KeyCode key) { queued.Add(key); }
		internal static void Pointer(Vector2 p, bool pressed) { pendingPos = p; pendingPress = pressed; }
		internal static void SecondTouch(Vector2 p, bool pressed) { pending2 = p; pendingPress2 = pressed; }

		internal static void NextFrame()
		{
			up.Clear();
			up.UnionWith(down);
			down.Clear();
			down.UnionWith(queued);
			queued.Clear();
			lastPos = pos;
			wasPress = press;
			pos = pendingPos;
			press = pendingPress;
			last2 = pos2;
			wasPress2 = press2;
			pos2 = pending2;
			press2 = pendingPress2;
		}

		/// <summary>
		/// A queued key is down for one frame and counts as released on the very next frame,
		/// whereas Unity follows the real key and can report it held across many frames.
		/// </summary>
		public static bool GetKeyUp(KeyCode k) { return up.Contains(k) || (k == KeyCode.Mouse0 && !press && wasPress); }
		/// <summary>
		/// Only button 0 is tracked in this stub, while Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButton(int b) { return b == 0 && press; }
		public static Vector3 mousePosition { get { return pos; } }
		public static int touchCount { get { return (press || wasPress ? 1 : 0) + (press2 || wasPress2 ? 1 : 0); } }
		public static Touch GetTouch(int i)
		{
			return i == 0 ? ReadTouch(pos, lastPos, press, wasPress) : ReadTouch(pos2, last2, press2, wasPress2);
		}

		static Touch ReadTouch(Vector2 pos, Vector2 lastPos, bool press, bool wasPress)
		{
			TouchPhase ph = !wasPress ? TouchPhase.Began : !press ? TouchPhase.Ended : pos != lastPos ? TouchPhase.Moved : TouchPhase.Stationary;
			return new Touch { position = pos, deltaPosition = wasPress ? pos - lastPos : Vector2.zero, deltaTime = Time.unscaledDeltaTime, phase = ph };
		}
	}
}
