// Stands in for Unity's scene and prefab files: loads views, the plain text form described below.
// One GameObject a line, two spaces of indent per level: Name [: Component ...] [key=value ...]; "quoted name"; # starts a comment line.
// key=value sets a field or settable property of the line's components: number, string, bool, enum member (A|B), x,y[,z[,w]] for
// vectors and colours, a comma list (';' between vectors) for arrays and lists, or the '/'-path of an object in the view (null: left empty, not bound).
// A dotted key reaches into serialized data: Idle.StateName=Run, Moves.1.Speed=2 (lists grow).
// Special keys: layer=9 active=false tag=T pos=x,y,z rot=x,y,z scale=x,y,z (local) onClick=Type.Method (repeatable).
// Animator/Animation: clips=Name:seconds[:layer],... (the first is the default clip) events=Clip:Method,... (sent when Clip ends)
// enter=Param:Value:State,... (Animator: setting the int or bool Param to Value plays State)
// motion=Param:speed (Animator root motion: forward * Param * speed per second) tags=State:Tag,...
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class ViewLoader
	{
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
		static readonly HashSet<Tuple<object, string>> unset = new HashSet<Tuple<object, string>>();
		const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static Type FindType(string name)
		{
			Type t;
			if (!types.TryGetValue(name, out t))
				types[name] = t = typeof(ViewLoader).Assembly.GetTypes().Where(x => x.Name == name).OrderBy(x => typeof(Component).IsAssignableFrom(x) ? 0 : 1).FirstOrDefault();
			return t;
		}

		// Builds the view's trees as inactive templates (not in the scene) and returns the roots.
		internal static List<GameObject> Load(string text, string viewName)
		{
			var roots = new List<GameObject>();
			var stack = new List<GameObject>();
			var settings = new List<KeyValuePair<GameObject, List<string[]>>>();
			foreach (string raw in text.Replace("\r", "").Split('\n'))
			{
				string trimmed = raw.Trim();
				if (trimmed.Length == 0 || trimmed.StartsWith("#")) continue;
				int depth = (raw.Length - raw.TrimStart(' ').Length) / 2;
				List<string> tok = Tokens(trimmed);
				string name = tok[0];
				int i = 1;
				bool comps = false;
				if (name.EndsWith(":") && !raw.TrimStart().StartsWith("\"")) { name = name.Substring(0, name.Length - 1); comps = true; }
				else if (tok.Count > 1 && tok[1] == ":") { comps = true; i = 2; }
				var go = new GameObject(name, true);
				if (depth > stack.Count) depth = stack.Count;
				stack.RemoveRange(depth, stack.Count - depth);
				if (depth > 0) go.transform.SetParent(stack[depth - 1].transform, false); else roots.Add(go);
				stack.Add(go);
				var kv = new List<string[]>();
				for (; i < tok.Count; i++)
				{
					int eq = tok[i].IndexOf('=');
					if (eq > 0) { kv.Add(new[] { tok[i].Substring(0, eq), Unquote(tok[i].Substring(eq + 1)) }); continue; }
					if (!comps) { Debug.LogWarning(viewName + ": stray word " + tok[i]); continue; }
					Type t = FindType(tok[i]);
					if (t == null || !typeof(Component).IsAssignableFrom(t)) Debug.LogWarning(viewName + ": no component type " + tok[i]);
					else if (t == typeof(Transform)) continue;
					else if (go.GetComponent(t) == null || !t.IsSubclassOf(typeof(MonoBehaviour))) go.AddComponent(t);
				}
				settings.Add(new KeyValuePair<GameObject, List<string[]>>(go, kv));
			}
			foreach (var s in settings)
				foreach (string[] kv in s.Value)
				{
					try { Apply(s.Key, kv[0], kv[1], roots); }
					catch (Exception e) { Debug.LogWarning(viewName + ": " + s.Key.name + " " + kv[0] + "=" + kv[1] + ": " + e.Message); }
				}
			foreach (GameObject r in roots) Bind(r);
			return roots;
		}

		static List<string> Tokens(string line)
		{
			var l = new List<string>();
			var cur = new System.Text.StringBuilder();
			bool q = false;
			foreach (char c in line)
			{
				if (c == '"') { q = !q; cur.Append(c); continue; }
				if (c == ' ' && !q) { if (cur.Length > 0) l.Add(cur.ToString()); cur.Clear(); continue; }
				cur.Append(c);
			}
			if (cur.Length > 0) l.Add(cur.ToString());
			if (l.Count > 0) l[0] = l[0].EndsWith(":") && l[0].StartsWith("\"") ? Unquote(l[0].TrimEnd(':')) + ":" : Unquote(l[0]);
			return l;
		}

		static string Unquote(string s) { return s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"' ? s.Substring(1, s.Length - 2) : s; }

		static void Apply(GameObject go, string key, string value, List<GameObject> roots)
		{
			Transform t = go.transform;
			switch (key)
			{
			case "layer": go.layer = int.Parse(value, CultureInfo.InvariantCulture); return;
			case "active": go.activeFlag = bool.Parse(value); return;
			case "tag": go.tag = value; return;
			case "pos": t.localPosition = (Vector3)Convert(value, typeof(Vector3), go, roots); return;
			case "rot": t.localEulerAngles = (Vector3)Convert(value, typeof(Vector3), go, roots); return;
			case "scale": t.localScale = (Vector3)Convert(value, typeof(Vector3), go, roots); return;
			case "onClick": Wire(go, value); return;
			}
			ClipTable clips = go.GetComponent<Animator>() != null ? go.GetComponent<Animator>().clips : go.GetComponent<Animation>() != null ? go.GetComponent<Animation>().clips : null;
			if (clips != null && (key == "clips" || key == "events" || key == "enter" || key == "motion" || key == "tags"))
			{
				foreach (string item in value.Split(','))
				{
					string[] p = item.Split(':');
					if (key == "clips") { clips.lengths[p[0]] = float.Parse(p[1], CultureInfo.InvariantCulture); if (p.Length > 2) clips.layers[p[0]] = int.Parse(p[2]); }
					else if (key == "events") { if (!clips.events.ContainsKey(p[0])) clips.events[p[0]] = new List<string>(); clips.events[p[0]].Add(p[1]); }
					else if (key == "enter") { clips.enters.Add(p); Animator.StringToHash(p[0]); }
					else if (key == "tags") clips.tags[p[0]] = p[1];
					else { clips.motionParam = p[0]; clips.motionSpeed = float.Parse(p[1], CultureInfo.InvariantCulture); Animator.StringToHash(p[0]); }
				}
				return;
			}
			string[] path = key.Split('.');
			foreach (Component c in go.components)
			{
				object owner = c;
				for (int i = 0; owner != null && i < path.Length - 1; i++) owner = Step(owner, path[i], path[i + 1]);
				if (owner == null) continue;
				if (owner is IList) { int n = int.Parse(path[path.Length - 1]); Grow((IList)owner, n); ((IList)owner)[n] = Convert(value, Elem(owner.GetType()), go, roots); return; }
				FieldInfo f = FieldOf(owner.GetType(), path[path.Length - 1]);
				if (f != null) { object v = Convert(value, f.FieldType, go, roots); f.SetValue(owner, v); if (v == null) unset.Add(Tuple.Create(owner, f.Name)); return; }
				PropertyInfo p = owner.GetType().GetProperty(path[path.Length - 1], BindingFlags.Instance | BindingFlags.Public);
				if (p != null && p.CanWrite) { p.SetValue(owner, Convert(value, p.PropertyType, go, roots)); return; }
			}
			throw new Exception("no such field");
		}

		// One step of a dotted key (field.sub, list.2.sub) into serializable data, making what is missing.
		static object Step(object owner, string part, string next)
		{
			if (owner is IList)
			{
				IList l = (IList)owner;
				int i = int.Parse(part);
				Grow(l, i);
				if (l[i] == null) l[i] = New(Elem(owner.GetType()));
				return l[i];
			}
			FieldInfo f = FieldOf(owner.GetType(), part);
			if (f == null || f.FieldType.IsValueType) return null;
			object v = f.GetValue(owner);
			if (v == null) f.SetValue(owner, v = f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : New(f.FieldType));
			int n;
			if (v is Array && int.TryParse(next, out n) && n >= ((Array)v).Length)
			{
				Array a = Array.CreateInstance(f.FieldType.GetElementType(), n + 1);
				Array.Copy((Array)v, a, ((Array)v).Length);
				f.SetValue(owner, v = a);
			}
			return v;
		}

		static Type Elem(Type t) { return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]; }
		static object New(Type t) { return t == typeof(string) ? "" : Activator.CreateInstance(t, true); }
		static void Grow(IList l, int i)
		{
			if (l.IsFixedSize) { if (i >= l.Count) throw new Exception("array too short; set its count first"); return; }
			Type e = Elem(l.GetType());
			while (l.Count <= i) l.Add(e.IsValueType ? Activator.CreateInstance(e) : null);
		}

		static FieldInfo FieldOf(Type t, string name)
		{
			for (; t != null && t != typeof(Component); t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, Inst | BindingFlags.DeclaredOnly);
				if (f != null) return f;
			}
			return null;
		}

		// onClick=Type.Method: the nearest Type up the tree handles clicks on this object's button.
		static void Wire(GameObject go, string value)
		{
			int dot = value.LastIndexOf('.');
			string typeName = value.Substring(0, dot), method = value.Substring(dot + 1);
			Component target = null;
			for (Transform t = go.transform; t != null && target == null; t = t.parent)
				target = t.gameObject.components.FirstOrDefault(c => Is(c.GetType(), typeName));
			if (target == null) throw new Exception("no " + typeName + " up the tree");
			FieldInfo list = null;
			Component owner = null;
			foreach (Component c in go.components)
			{
				FieldInfo f = c.GetType().GetField("onClick", BindingFlags.Instance | BindingFlags.Public);
				if (f != null && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) { list = f; owner = c; break; }
			}
			if (list == null)
			{
				owner = go.AddComponent(FindType("UIButton"));
				list = owner.GetType().GetField("onClick", BindingFlags.Instance | BindingFlags.Public);
			}
			var l = (IList)list.GetValue(owner);
			if (l == null) list.SetValue(owner, l = (IList)Activator.CreateInstance(list.FieldType));
			l.Add(Activator.CreateInstance(list.FieldType.GetGenericArguments()[0], target, method));
		}

		static bool Is(Type t, string name) { for (; t != null; t = t.BaseType) if (t.Name == name) return true; return false; }

		static object Convert(string s, Type t, GameObject go, List<GameObject> roots)
		{
			if (t == typeof(string)) return s;
			if (t == typeof(bool)) return s == "1" || bool.Parse(s);
			if (t.IsEnum) return Enum.Parse(t, s.Replace('|', ','), true);
			if (t.IsPrimitive) return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
			if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Vector4) || t == typeof(Color) || t == typeof(Quaternion))
			{
				float[] f = s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).Concat(new float[4]).ToArray();
				if (t == typeof(Vector2)) return new Vector2(f[0], f[1]);
				if (t == typeof(Vector3)) return new Vector3(f[0], f[1], f[2]);
				if (t == typeof(Vector4)) return new Vector4(f[0], f[1], f[2], f[3]);
				if (t == typeof(Quaternion)) return Quaternion.Euler(f[0], f[1], f[2]);
				return new Color(f[0], f[1], f[2], s.Split(',').Length > 3 ? f[3] : 1f);
			}
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
			{
				Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				char sep = e == typeof(Vector2) || e == typeof(Vector3) || e == typeof(Vector4) || e == typeof(Color) ? ';' : ',';
				string[] parts = s.Length == 0 ? new string[0] : s.Split(sep);
				IList l = t.IsArray ? (IList)Array.CreateInstance(e, parts.Length) : (IList)Activator.CreateInstance(t);
				for (int i = 0; i < parts.Length; i++)
				{
					object v = Convert(parts[i].Trim(), e, go, roots);
					if (t.IsArray) l[i] = v; else l.Add(v);
				}
				return l;
			}
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				if (s == "null") return null;
				GameObject found = Resolve(s, go, roots);
				if (found == null) throw new Exception("no object at " + s);
				if (t == typeof(GameObject)) return found;
				// In Unity a serialized component reference points at a component that already
				// exists. Here a missing one is added to the found object, with Collider made as
				// BoxCollider and Renderer as MeshRenderer.
				return found.GetComponent(t) ?? found.AddComponent(Concrete(t));
			}
			// Any other asset reference becomes a new blank object named by the value, through
			// Resources.Blank, not the asset Unity would load.
			if (typeof(Object).IsAssignableFrom(t)) return Resources.Blank(s, t);
			throw new Exception("cannot set a " + t.Name);
		}

		static GameObject Resolve(string path, GameObject from, List<GameObject> roots)
		{
			Transform rel = from.transform.Find(path);
			if (rel != null) return rel.gameObject;
			string[] parts = path.Split('/');
			foreach (GameObject r in roots)
				if (r.name == parts[0])
				{
					Transform t = parts.Length == 1 ? r.transform : r.transform.Find(string.Join("/", parts.Skip(1)));
					if (t != null) return t.gameObject;
				}
			foreach (GameObject r in roots)
				foreach (Component c in r.transform.Walk(true))
					if (c is Transform && Runtime.PathMatches(c.gameObject, path, false)) return c.gameObject;
			return null;
		}

		static Type Concrete(Type t)
		{
			if (t == typeof(Collider)) return typeof(BoxCollider);
			if (t == typeof(Renderer)) return typeof(MeshRenderer);
			return t;
		}

		static bool Bindable(Type t) { return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !Concrete(t).IsAbstract); }

		// Fields of object types still null bind to the nearest descendant named like the field, else to a blank child of that name.
		internal static void Bind(GameObject root)
		{
			var queue = new Queue<KeyValuePair<Component, int>>();
			foreach (Component c in root.transform.Walk(true)) queue.Enqueue(new KeyValuePair<Component, int>(c, 0));
			while (queue.Count > 0)
			{
				var item = queue.Dequeue();
				Component c = item.Key;
				for (Type t = c.GetType(); t != null && t.Namespace != "UnityEngine" && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(Inst | BindingFlags.DeclaredOnly))
					{
						if (!Cloner.Serialized(f) || unset.Contains(Tuple.Create((object)c, f.Name))) continue;
						Type ft = f.FieldType;
						if (f.GetValue(c) == null && Data(ft)) { f.SetValue(c, Fill(ft, 0)); continue; }
						bool isList = ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>);
						Type et = ft.IsArray ? ft.GetElementType() : isList ? ft.GetGenericArguments()[0] : ft;
						if (!Bindable(et)) continue;
						object cur = f.GetValue(c);
						if (ft.IsArray || isList)
						{
							if (cur != null && ((IList)cur).Count > 0) continue;
							// Unity leaves an unset list or array of references empty. Here an
							// empty one is filled with every descendant named like the field,
							// depth first, and each gets the element type's component if it lacks
							// one.
							var found = InOrder(c.gameObject, f.Name).Select(g => Pick(g, et)).ToList();
							IList l = ft.IsArray ? (IList)Array.CreateInstance(et, found.Count) : (IList)Activator.CreateInstance(ft);
							for (int i = 0; i < found.Count; i++) if (ft.IsArray) l[i] = found[i]; else l.Add(found[i]);
							f.SetValue(c, l);
							continue;
						}
						if (!Object.Dead((Object)cur)) continue;
						GameObject g0 = Descendants(c.gameObject, f.Name).FirstOrDefault();
						// Unity leaves an unset single reference null. Here it takes the nearest
						// descendant named like the field, else a new blank child of that name.
						// Components added to such a child are bound in turn but create no further
						// blank children.
						if (g0 == null)
						{
							if (item.Value >= 1) continue;
							g0 = new GameObject(f.Name, true);
							g0.transform.SetParent(c.transform, false);
							int before = g0.components.Count;
							f.SetValue(c, Pick(g0, ft));
							foreach (Component added in g0.components.Skip(before)) queue.Enqueue(new KeyValuePair<Component, int>(added, item.Value + 1));
							continue;
						}
						f.SetValue(c, Pick(g0, ft));
					}
			}
		}

		// Serialized data the engine never leaves null: [Serializable] classes, lists and arrays of non-objects.
		static bool Data(Type t)
		{
			if (t.IsArray) return !typeof(Object).IsAssignableFrom(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return !typeof(Object).IsAssignableFrom(t.GetGenericArguments()[0]);
			return t.IsClass && t.IsSerializable && !t.IsAbstract && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IDictionary).IsAssignableFrom(t);
		}

		static object Fill(Type t, int depth)
		{
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			object o = New(t);
			if (depth < 6)
				foreach (FieldInfo f in t.GetFields(Inst))
					if (Cloner.Serialized(f) && f.GetValue(o) == null && Data(f.FieldType)) f.SetValue(o, Fill(f.FieldType, depth + 1));
			return o;
		}

		static object Pick(GameObject g, Type t)
		{
			if (t == typeof(GameObject)) return g;
			return g.GetComponent(t) ?? g.AddComponent(Concrete(t));
		}

		static IEnumerable<GameObject> InOrder(GameObject go, string name)
		{
			foreach (Transform t in go.transform.children)
			{
				if (t.name == name) yield return t.gameObject;
				foreach (GameObject g in InOrder(t.gameObject, name)) yield return g;
			}
		}

		// Breadth first, so the nearest comes first.
		static IEnumerable<GameObject> Descendants(GameObject go, string name)
		{
			var q = new Queue<Transform>(go.transform.children);
			while (q.Count > 0)
			{
				Transform t = q.Dequeue();
				if (t.name == name) yield return t.gameObject;
				foreach (Transform c in t.children) q.Enqueue(c);
			}
		}
	}
}
