// Stands in for UnityEngine's Time, Random, Debug, PlayerPrefs, Application, Screen, SystemInfo and attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ImageEffectOpaque : Attribute { }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string item) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute
	{
		public readonly float min, max;
		public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
	}
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t, Type t1) { m_Type0 = t; m_Type1 = t1; }
		public RequireComponent(Type t, Type t1, Type t2) { m_Type0 = t; m_Type1 = t1; m_Type2 = t2; }
	}

	public static class Time
	{
		/// <summary>
		/// Every frame in this stub lasts exactly 1/30 s of unscaled time, whereas Unity measures
		/// the real time that passed between frames.
		/// </summary>
		internal const float Frame = 1f / 30f;
		internal static bool inFixed;
		static float scaledDelta, fixedAccum;
		public static float time, realtimeSinceStartup, unscaledDeltaTime;
		public static float fixedDeltaTime = 0.02f, timeScale = 1f;
		public static int frameCount;
		public static float deltaTime { get { return inFixed ? fixedDeltaTime : scaledDelta; } }
		internal static void Advance()
		{
			frameCount++;
			unscaledDeltaTime = Frame;
			realtimeSinceStartup += Frame;
			scaledDelta = Frame * timeScale;
			time += scaledDelta;
			fixedAccum += scaledDelta;
		}
		internal static bool NextFixedStep()
		{
			if (fixedDeltaTime <= 0f || fixedAccum < fixedDeltaTime - 1e-6f) return false;
			fixedAccum -= fixedDeltaTime;
			return true;
		}
	}

	public static class Random
	{
		/// <summary>
		/// The generator is seeded with 0, so every run draws the same numbers, unlike Unity, which
		/// seeds its generator differently on each start.
		/// </summary>
		static System.Random rnd = new System.Random(0);
		public static int Range(int min, int max) { return max > min ? rnd.Next(min, max) : min; }
		public static float Range(float min, float max) { return min + (float)rnd.NextDouble() * (max - min); }
	}

	public static class Debug
	{
		/// <summary>
		/// This is always false in this stub, whereas Unity reports true in the editor and in
		/// development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }
		public static void Log(object message) { Console.Out.WriteLine(Line(message)); }
		/// <summary>
		/// The context object is ignored in this stub, while Unity uses it to link the message to
		/// that object.
		/// </summary>
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + Line(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Console.Out.WriteLine("Error: " + Line(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		static string Line(object m) { return (m == null ? "Null" : m.ToString()).Replace("\r", "").Replace("\n", "\\n"); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		/// <summary>
		/// Prefs are kept in a tab-separated text file in the data folder, unlike Unity, which uses
		/// a store specific to each platform, such as the registry on Windows.
		/// </summary>
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null) return prefs;
				prefs = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
					{
						string[] p = line.Split('\t');
						if (p.Length < 3) continue;
						string k = Unescape(p[1]), v = Unescape(p[2]);
						if (p[0] == "i") prefs[k] = int.Parse(v, CultureInfo.InvariantCulture);
						else prefs[k] = v;
					}
				AppDomain.CurrentDomain.ProcessExit += (s, e) => Save();
				return prefs;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var b = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}
		public static void Save()
		{
			if (prefs == null) return;
			var sb = new StringBuilder();
			foreach (var kv in prefs)
			{
				string t = kv.Value is int ? "i" : "s";
				string v = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(t).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
		}
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { Prefs.Remove(key); }
		public static void SetInt(string key, int value) { Prefs[key] = value; }
		public static void SetString(string key, string value) { Prefs[key] = value ?? ""; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int def) { object v; return Prefs.TryGetValue(key, out v) && v is int ? (int)v : def; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string def) { object v; return Prefs.TryGetValue(key, out v) && v is string ? (string)v : def; }
	}

	public sealed class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public static class Application
	{
		static string pendingLevel;
		static AsyncOperation pendingOp;
		public static bool isEditor { get { return false; } }
		public static string persistentDataPath
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		public static string streamingAssetsPath { get { return Path.Combine(EngineHost.ResourcesDir, "StreamingAssets"); } }
		public static void Quit()
		{
			if (EngineHost.quit) return;
			Runtime.Quit();
			PlayerPrefs.Save();
			EngineHost.quit = true;
		}
		public static void LoadLevel(string name) { pendingLevel = name; pendingOp = null; }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			pendingLevel = name;
			pendingOp = new AsyncOperation();
			return pendingOp;
		}
		internal static void LoadPending()
		{
			if (pendingLevel == null) return;
			string name = pendingLevel;
			AsyncOperation op = pendingOp;
			pendingLevel = null;
			pendingOp = null;
			LoadNow(name);
			if (op != null) { op.progress = 1f; op.isDone = true; }
		}
		internal static void LoadNow(string name)
		{
			Runtime.ClearScene();
			string path = Path.Combine(EngineHost.ResourcesDir, "Scenes", name + ".scene");
			if (!File.Exists(path)) { Debug.LogError("Scene not found: " + name); return; }
			Runtime.Enter(ViewLoader.Load(File.ReadAllText(path, Encoding.UTF8), name).ToArray());
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 1280x720 in this stub, whereas Unity reports the real size of the
		/// window or screen.
		/// </summary>
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
	}

	public static class SystemInfo
	{
		/// <summary>
		/// These are fixed figures in this stub, whereas Unity reports the real hardware of the
		/// device.
		/// </summary>
		public static int systemMemorySize { get { return 2048; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static bool supportsImageEffects { get { return true; } }
		public static bool supportsRenderTextures { get { return true; } }
	}

	// No Android here: every lookup answers null.
	public class AndroidJavaObject
	{
		public AndroidJavaObject(string className, params object[] args) { }
		public T Call<T>(string method, params object[] args) { return default(T); }
		public void Call(string method, params object[] args) { }
		public T GetStatic<T>(string field) { return default(T); }
	}
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
