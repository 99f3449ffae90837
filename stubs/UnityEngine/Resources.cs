// Stands in for UnityEngine.Resources, TextAsset, WWW and AssetBundle: views and text from Resources/, blank art placeholders, file:// and http:// reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] data;
		public string text { get { return Encoding.UTF8.GetString(data); } }
		public byte[] bytes { get { return data; } }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly string[] textExt = { ".txt", ".bytes", ".json", ".xml", ".csv" };

		public static Object Load(string path) { return Load(path, null); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type type)
		{
			string key = path + "|" + type;
			Object o;
			if (cache.TryGetValue(key, out o) && !Object.Dead(o)) return o;
			o = Find(path, type);
			if (o != null) cache[key] = o;
			return o;
		}

		static Object Find(string path, Type type)
		{
			string file = Path.Combine(EngineHost.ResourcesDir, path);
			bool objectType = type == null || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			if (objectType && File.Exists(file + ".prefab"))
			{
				GameObject go = View(File.ReadAllText(file + ".prefab", Encoding.UTF8), path);
				return type == null || type == typeof(GameObject) ? go : go.GetComponent(type);
			}
			if (type == null || type == typeof(TextAsset))
				foreach (string ext in textExt)
					if (File.Exists(file + ext)) return new TextAsset { name = Path.GetFileName(path), data = File.ReadAllBytes(file + ext) };
			if (type == typeof(TextAsset)) return null;
			// Unity's Resources.Load returns null for a path with no asset. This stub instead
			// returns a blank object of the asked or guessed type; only a TextAsset request still
			// gets null.
			return Blank(path, type);
		}

		// A view file's first root, as an inactive template.
		internal static GameObject View(string text, string name)
		{
			List<GameObject> roots = ViewLoader.Load(text, name);
			if (roots.Count == 0) return new GameObject(Path.GetFileName(name), true);
			return roots[0];
		}

		// Art that is not rebuilt here: a blank object of the asked type (by the path's words when no type is asked); a missing prefab is warned of.
		internal static Object Blank(string path, Type type)
		{
			string n = Path.GetFileName(path), lower = path.ToLowerInvariant();
			if (type == null)
				type = lower.Contains("tex") || lower.Contains("icon") || lower.Contains("pic") || lower.Contains("lightmap") ? typeof(Texture2D)
					: lower.Contains("mat") ? typeof(Material)
					: typeof(GameObject);
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) Debug.LogWarning("Resources: no prefab " + path);
			if (type == typeof(GameObject)) return new GameObject(n, true);
			if (typeof(Component).IsAssignableFrom(type)) return new GameObject(n, true).AddComponent(type);
			if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(2, 2) { name = n };
			if (type == typeof(Material)) return new Material((Shader)null) { name = n };
			if (type == typeof(Shader)) return Shader.Find(n);
			Object o = (Object)Activator.CreateInstance(type, true);
			o.name = n;
			return o;
		}

	}

	public class AssetBundle : Object
	{
		internal byte[] data;
		Object main;
		public Object mainAsset
		{
			get
			{
				if (main == null)
				{
					string text = Encoding.UTF8.GetString(data).Trim();
					main = text.Length > 0 && !text.Contains("\0") ? Resources.View(text, name) : new GameObject(name, true);
				}
				return main;
			}
		}
		public Object[] LoadAll() { return new[] { mainAsset }; }
		/// <summary>
		/// The name is ignored: every call returns the bundle's one main asset, where Unity looks
		/// the named asset up.
		/// </summary>
		public Object Load(string n) { return mainAsset; }
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects && main != null && main.destroyed == false) main.destroyed = true;
			destroyed = true;
		}
	}

	// Reads the whole URL when made (file:// or a plain path from disk, http:// over the network), so it is done at once.
	public class WWW
	{
		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
		byte[] data;
		AssetBundle bundle;
		readonly string url;
		public string error { get; private set; }
		/// <summary>
		/// Unity's WWW loads in the background, but here the constructor has already finished the
		/// request, so this is always true.
		/// </summary>
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }

		public WWW(string url)
		{
			this.url = url;
			try
			{
				if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				{
					HttpResponseMessage r = http.GetAsync(url).GetAwaiter().GetResult();
					if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
					else data = r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
				}
				else
				{
					string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? "/" + Uri.UnescapeDataString(url.Substring(7)).TrimStart('/') : url;
					if (File.Exists(path)) data = File.ReadAllBytes(path);
					else error = "Couldn't open file " + path;
				}
			}
			catch (Exception e) { error = e.GetBaseException().Message; }
		}

		public byte[] bytes { get { return data ?? new byte[0]; } }
		public string text { get { return data != null ? Encoding.UTF8.GetString(data) : ""; } }
		// An empty file is no bundle.
		public AssetBundle assetBundle
		{
			get
			{
				if (bundle == null && data != null && data.Length > 0) bundle = new AssetBundle { data = data, name = Path.GetFileNameWithoutExtension(new Uri(url, UriKind.RelativeOrAbsolute).IsAbsoluteUri ? new Uri(url).LocalPath : url) };
				return bundle;
			}
		}
		/// <summary>
		/// Always a new 2x2 texture: the downloaded bytes are not decoded as Unity would decode
		/// them.
		/// </summary>
		public Texture2D texture { get { return new Texture2D(2, 2); } }
	}
}
