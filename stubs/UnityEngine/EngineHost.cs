// Stands in for the Unity player itself: the API the host program drives the engine with.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static bool quit;
		public static string ResourcesDir = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static bool QuitRequested { get { return quit; } }

		public static void Boot(string sceneName) { Application.LoadNow(sceneName); }

		public static void Step() { Runtime.Frame(); }

		public static GameObject FindByPath(string path)
		{
			foreach (GameObject go in Runtime.AllActive())
				if (Runtime.PathMatches(go, path, true)) return go;
			return null;
		}

		public static IEnumerable<GameObject> AllActive() { return Runtime.AllActive(); }

		public static void KeyPress(KeyCode key) { Input.Queue(key); }

		public static void SetPointer(Vector2 screenPos, bool down) { Input.Pointer(screenPos, down); }

		public static void SetSecondTouch(Vector2 screenPos, bool down) { Input.SecondTouch(screenPos, down); }
	}
}
