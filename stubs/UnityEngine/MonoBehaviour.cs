// Stands in for UnityEngine.MonoBehaviour and the engine's player loop: messages, coroutines, Invoke, Destroy, scene objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal string method;
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, onEnabled, started;
		public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string method) { return StartCoroutine(method, null); }
		public Coroutine StartCoroutine(string method, object value)
		{
			MethodInfo m = Runtime.FindMethod(GetType(), method, value != null ? 1 : 0);
			// A method name that is not found gives null with no message here, while Unity logs
			// that the coroutine couldn't be started.
			return m == null ? null : Runtime.StartCoroutine(this, (IEnumerator)m.Invoke(this, value != null ? new[] { value } : null), method);
		}
		/// <summary>
		/// The name is not checked, and a missing method is skipped without a message when due,
		/// unlike Unity, which logs that the method couldn't be called.
		/// </summary>
		public void Invoke(string method, float time) { Runtime.invokes.Add(new Runtime.Invocation { owner = this, method = method, at = Time.time + time }); }
	}

	internal static class Runtime
	{
		internal class Invocation { public MonoBehaviour owner; public string method; public float at; }
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Component> engineParts = new List<Component>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		// Method lookup by name on the type and its bases, private ones included; argc -1 takes any arity.
		internal static MethodInfo FindMethod(Type t, string name, int argc)
		{
			var key = (t, name, argc);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type b = t; b != null && found == null && b != typeof(MonoBehaviour); b = b.BaseType)
				foreach (MethodInfo m in b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && (argc < 0 ? m.GetParameters().Length <= 1 : m.GetParameters().Length == argc)) { found = m; break; }
			methods[key] = found;
			return found;
		}

		internal static void Report(Exception e)
		{
			while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			string[] st = (e.StackTrace ?? "").Split('\n');
			// Exceptions from messages and coroutines go out as one LogError line with the
			// exception type, message and at most four stack lines, rather than as an exception
			// log entry with the full trace as in Unity.
			Debug.LogError(e.GetType().Name + ": " + e.Message + " |" + string.Join(" |", st.Take(4).Select(s => s.Trim())));
		}

		static object Call(MonoBehaviour b, string name)
		{
			MethodInfo m = FindMethod(b.GetType(), name, 0);
			if (m == null) return null;
			try
			{
				object r = m.Invoke(b, null);
				if (r is IEnumerator) StartCoroutine(b, (IEnumerator)r, name);
				return r;
			}
			catch (Exception e) { Report(e); return null; }
		}

		internal static bool Send(MonoBehaviour b, string name, object value)
		{
			MethodInfo m = FindMethod(b.GetType(), name, 1);
			if (m == null || (value != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(value)) || (value == null && m.GetParameters()[0].ParameterType.IsValueType))
				m = FindMethod(b.GetType(), name, 0);
			if (m == null) return false;
			try
			{
				object r = m.Invoke(b, m.GetParameters().Length == 1 ? new[] { value } : null);
				if (r is IEnumerator) StartCoroutine(b, (IEnumerator)r, name);
			}
			catch (Exception e) { Report(e); }
			return true;
		}

		internal static void Added(Component c)
		{
			if (c.gameObject.template) return;
			c.OnAttached();
			if (!(c is MonoBehaviour)) { engineParts.Add(c); return; }
			if (c.gameObject.activeInHierarchy) Wake((MonoBehaviour)c);
		}

		static void Wake(MonoBehaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				behaviours.Add(b);
				Call(b, "Awake");
			}
			if (b.enabled && !b.onEnabled && !b.destroyed && b.gameObject.activeInHierarchy)
			{
				b.onEnabled = true;
				Call(b, "OnEnable");
			}
		}

		static void Sleep(MonoBehaviour b)
		{
			if (b.onEnabled)
			{
				b.onEnabled = false;
				Call(b, "OnDisable");
			}
		}

		internal static void EnabledChanged(MonoBehaviour b)
		{
			if (b.enabled) Wake(b); else Sleep(b);
		}

		// A subtree became active or inactive in the hierarchy.
		internal static void ActivationChanged(GameObject go, bool nowActive)
		{
			if (go.template || (!go.activeFlag && nowActive)) return;
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed) continue;
				if (!(c is MonoBehaviour)) continue;
				if (nowActive) Wake((MonoBehaviour)c);
				else { Sleep((MonoBehaviour)c); StopCoroutines((MonoBehaviour)c); }
			}
			foreach (Transform t in go.transform.children.ToArray())
				if (t.gameObject.activeFlag) ActivationChanged(t.gameObject, nowActive);
		}

		internal static void SetTemplate(GameObject go, bool template)
		{
			go.template = template;
			foreach (Transform t in go.transform.children) SetTemplate(t.gameObject, template);
		}

		// Built trees enter the scene together: they leave template state, then wake up.
		internal static void Enter(params GameObject[] trees)
		{
			foreach (GameObject root in trees)
			{
				SetTemplate(root, false);
				if (root.transform.parent == null && !roots.Contains(root)) roots.Add(root);
				foreach (Component c in root.transform.Walk(true))
					if (!(c is MonoBehaviour) && !(c is Transform)) { c.OnAttached(); engineParts.Add(c); }
			}
			foreach (GameObject root in trees)
				if (root.activeInHierarchy) ActivationChanged(root, true);
		}

		internal static void StopCoroutines(MonoBehaviour b)
		{
			foreach (Coroutine c in coroutines) if (c.owner == b) c.done = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour b, IEnumerator routine, string method)
		{
			if (!b.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + b.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = b, method = method };
			if (routine == null) { co.done = true; return co; }
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			co.frame = Time.frameCount;
			co.wait = null;
			while (!co.done)
			{
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Report(e); co.done = true; return; }
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { co.stack.Push((IEnumerator)y); continue; }
				co.wait = y;
				if (y is WaitForSeconds) co.until = Time.time + ((WaitForSeconds)y).seconds;
				return;
			}
		}

		static bool Ready(Coroutine co)
		{
			object w = co.wait;
			if (w is WaitForSeconds) return Time.time >= co.until;
			if (w is Coroutine) return ((Coroutine)w).done;
			if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
			if (w is WWW) return ((WWW)w).isDone;
			return co.frame != Time.frameCount;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || !co.owner || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				if (Ready(co)) Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void RunInvokes()
		{
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.at > Time.time || !invokes.Contains(i)) continue;
				if (!i.owner) { invokes.Remove(i); continue; }
				invokes.Remove(i);
				if (i.owner.gameObject.activeInHierarchy) Call(i.owner, i.method);
			}
		}

		internal static void Quit()
		{
			foreach (MonoBehaviour b in behaviours.ToArray()) if (Live(b)) Call(b, "OnApplicationQuit");
		}

		static bool Live(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		static void Phase(string name)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (!Live(b)) continue;
				if (!b.started) { b.started = true; Call(b, "Start"); if (!Live(b)) continue; }
				if (name != null) Call(b, name);
			}
		}

		// One frame of the player loop.
		internal static void Frame()
		{
			Time.Advance();
			Input.NextFrame();
			Phase(null);
			Time.inFixed = true;
			while (Time.NextFixedStep())
			{
				Phase("FixedUpdate");
				foreach (Component c in engineParts.ToArray()) if (!c.destroyed && c.gameObject.activeInHierarchy) c.FixedTick();
			}
			Time.inFixed = false;
			Phase("Update");
			RunInvokes();
			RunCoroutines();
			foreach (Component c in engineParts.ToArray()) if (!c.destroyed && c.gameObject.activeInHierarchy) c.FrameTick();
			Phase("LateUpdate");
			EndOfFrame();
			Application.LoadPending();
		}

		internal static void QueueDestroy(Object o, float t)
		{
			doomed.Add(new KeyValuePair<Object, float>(o, Time.time + t));
		}

		static void EndOfFrame()
		{
			foreach (var d in doomed.ToArray())
				if (d.Value <= Time.time) { doomed.Remove(d); if (!Object.Dead(d.Key)) DestroyNow(d.Key); }
		}

		internal static void DestroyNow(Object o)
		{
			GameObject go = o as GameObject;
			if (go != null)
			{
				if (go.activeInHierarchy) ActivationChanged(go, false);
				KillTree(go);
				Transform p = go.transform.parent;
				if (p != null) p.children.Remove(go.transform);
				roots.Remove(go);
				return;
			}
			Component c = o as Component;
			if (c != null)
			{
				// Destroying a Transform alone does nothing and logs nothing here; Unity refuses
				// it too but logs an error that points to destroying the game object instead.
				if (c is Transform) return;
				if (c is MonoBehaviour) { Sleep((MonoBehaviour)c); StopCoroutines((MonoBehaviour)c); }
				Kill(c);
				c.gameObject.components.Remove(c);
				return;
			}
			o.destroyed = true;
		}

		static void KillTree(GameObject go)
		{
			foreach (Transform t in go.transform.children.ToArray()) KillTree(t.gameObject);
			foreach (Component c in go.components.ToArray()) Kill(c);
			go.destroyed = true;
		}

		static void Kill(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				StopCoroutines(b);
				if (b.awoken) Call(b, "OnDestroy");
				behaviours.Remove(b);
				invokes.RemoveAll(i => i.owner == b);
			}
			else engineParts.Remove(c);
			c.destroyed = true;
		}

		// Scene change: every root not kept across loads goes at once.
		internal static void ClearScene()
		{
			foreach (GameObject go in roots.ToArray())
				if (!go.keepOnLoad) DestroyNow(go);
			doomed.RemoveAll(d => Object.Dead(d.Key));
		}

		internal static IEnumerable<GameObject> AllActive()
		{
			foreach (GameObject r in roots.ToArray())
				foreach (GameObject g in Tree(r)) yield return g;
		}

		static IEnumerable<GameObject> Tree(GameObject go)
		{
			if (go.destroyed || !go.activeFlag) yield break;
			yield return go;
			foreach (Transform t in go.transform.children.ToArray())
				foreach (GameObject g in Tree(t.gameObject)) yield return g;
		}

		// Whether the names of go and its parents end with (or, rooted, equal) the '/'-joined path.
		internal static bool PathMatches(GameObject go, string path, bool ignoreClone)
		{
			string[] parts = path.Trim('/').Split('/');
			Transform t = go.transform;
			for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
			{
				if (t == null) return false;
				string n = ignoreClone ? t.name.Replace("(Clone)", "") : t.name;
				if (n != parts[i]) return false;
			}
			return !path.StartsWith("/") || t == null;
		}
	}
}
