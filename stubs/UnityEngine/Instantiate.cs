// Stands in for UnityEngine's Object.Instantiate: clones a whole tree and remaps the references inside it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Vector3? pos, Quaternion? rot)
		{
			if (Object.Dead(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (src == null)
			{
				Object a = original.CloneAsset();
				a.name = original.name + "(Clone)";
				return a;
			}
			var map = new Dictionary<Object, Object>();
			GameObject copy = Build(src, null, map);
			copy.name = src.name + "(Clone)";
			foreach (var kv in map)
				if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map);
			if (pos.HasValue) copy.transform.localPosition = pos.Value;
			if (rot.HasValue) copy.transform.localRotation = rot.Value;
			Runtime.Enter(copy);
			return map[original];
		}

		static GameObject Build(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name, true) { layer = src.layer, tag = src.tag, activeFlag = src.activeFlag };
			map[src] = go;
			Transform st = src.transform, t = go.transform;
			map[st] = t;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			if (parent != null) t.SetParent(parent, false);
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.Attach(go);
				go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform ch in st.children) if (!ch.gameObject.destroyed) Build(ch.gameObject, t, map);
			return go;
		}

		// Copies what the engine would serialize: public or [SerializeField] fields; every field of the engine's own types.
		internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(object) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t == typeof(MonoBehaviour) ? new FieldInfo[0] : t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool engine = t.Namespace == "UnityEngine";
					if (!engine && !Serialized(f)) continue;
					if (typeof(Delegate).IsAssignableFrom(f.FieldType) && !engine) continue;
					object v = f.GetValue(from);
					if (!engine && v != null && !Serializable(v.GetType())) continue;
					f.SetValue(to, Copy(v, map, 0, engine));
				}
		}

		internal static bool Serialized(FieldInfo f)
		{
			return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)));
		}

		static bool Serializable(Type t)
		{
			// Any struct passes here, and Copy hands it back whole, so references inside it to
			// objects of the cloned tree still point at the originals; Unity copies a custom
			// struct only when it is [Serializable], and remaps such references.
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType) return true;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IDictionary).IsAssignableFrom(t);
		}

		static object Copy(object v, Dictionary<Object, Object> map, int depth, bool shallow)
		{
			// A null field stays null in the clone, whereas Unity's serializer fills a null field
			// of a [Serializable] class type with a new instance.
			if (v == null) return null;
			Object uo = v as Object;
			if (uo != null) { Object m; return map.TryGetValue(uo, out m) ? m : uo; }
			Type t = v.GetType();
			if (t.IsValueType || t == typeof(string) || depth > 8) return v;
			if (t.IsArray)
			{
				Array a = (Array)v, r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map, depth + 1, shallow), i);
				return r;
			}
			if (v is IList && t.IsGenericType)
			{
				var r = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) r.Add(Copy(e, map, depth + 1, shallow));
				return r;
			}
			if (v is IDictionary && t.IsGenericType)
			{
				var r = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in (IDictionary)v) r[e.Key] = Copy(e.Value, map, depth + 1, shallow);
				return r;
			}
			if (shallow || !t.IsSerializable || v is Delegate) return v;
			object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
				foreach (FieldInfo f in b.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (Serialized(f) && !typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(n, Copy(f.GetValue(v), map, depth + 1, false));
			return n;
		}
	}
}
