// Stands in for UnityEngine rendering types as plain holders (nothing is drawn) and Camera projection.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2 }
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
	public enum TextureWrapMode { Repeat, Clamp }

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
		/// <summary>
		/// This is always true. Unity reports whether the shader can run on the current hardware.
		/// </summary>
		public bool isSupported { get { return true; } }
		public static Shader Find(string name)
		{
			Shader s;
			// A shader is made and cached for any name, so this never returns null. Unity returns
			// null when no shader has that name.
			if (!found.TryGetValue(name, out s)) found[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader;
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source) { shader = source.shader; name = source.name; props = new Dictionary<string, object>(source.props); }
		/// <summary>
		/// The text only becomes the name, and the shader stays null. Unity builds a shader from
		/// the given source.
		/// </summary>
		public Material(string contents) { name = contents; }
		internal Material() { }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		T Get<T>(string n) { object v; return props.TryGetValue(n, out v) && v is T ? (T)v : default(T); }
		public void SetFloat(string n, float v) { props[n] = v; }
		public void SetColor(string n, Color v) { props[n] = v; }
		public Color GetColor(string n) { object v; return props.TryGetValue(n, out v) && v is Color ? (Color)v : Color.white; }
		public void SetTexture(string n, Texture v) { props[n] = v; }
		public Texture GetTexture(string n) { return Get<Texture>(n); }
		public void SetVector(string n, Vector4 v) { props[n] = v; }
		public void SetMatrix(string n, Matrix4x4 v) { props[n] = v; }
		internal override Object CloneAsset() { return new Material(this); }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public TextureFormat format;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height; this.format = format;
			pixels = new Color[width * height];
		}
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = format == TextureFormat.Alpha8 ? new Color(0, 0, 0, c.a) : c; }
		public void SetPixels(Color[] c) { for (int i = 0; i < pixels.Length && i < c.Length; i++) pixels[i] = format == TextureFormat.Alpha8 ? new Color(0, 0, 0, c[i].a) : c[i]; }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		internal override Object CloneAsset() { var t = (Texture2D)base.CloneAsset(); t.pixels = (Color[])pixels.Clone(); return t; }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
		public Vector2[] uv = new Vector2[0];
		public int[] triangles = new int[0];
		public void Clear() { vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh ?? (sharedMesh = new Mesh()); } set { sharedMesh = value; } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		internal Material[] sharedMaterials = { new Material() };
		public Material sharedMaterial { get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; } set { sharedMaterials = new[] { value }; } }
		bool own;
		public Material material
		{
			get { if (!own && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial); own = true; } return sharedMaterial; }
			set { sharedMaterial = value; own = true; }
		}
		public Material[] materials { get { return sharedMaterials; } set { sharedMaterials = value; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
		public bool updateWhenOffscreen;
	}
	public class LineRenderer : Renderer
	{
		internal Vector3[] positions = new Vector3[0];
		public void SetVertexCount(int n) { Array.Resize(ref positions, n); }
		public void SetPosition(int i, Vector3 p) { positions[i] = p; }
	}


	public class ParticleSystem : Component
	{
		/// <summary>
		/// Play, Stop and Clear do nothing here. No particles are simulated.
		/// </summary>
		public void Play() { }
		public void Stop() { }
		public void Clear() { }
	}
	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public void ClearParticles() { }
	}

	public class Light : Behaviour
	{
		public Color color = Color.white;
	}

	public class LightmapData
	{
		public Texture2D lightmapFar;
	}
	public static class LightmapSettings
	{
		public static LightmapData[] lightmaps = new LightmapData[0];
	}
	public static class RenderSettings
	{
		public static bool fog;
		public static Color fogColor = Color.gray;
		public static float fogEndDistance = 300f;
	}
	public static class Graphics
	{
		/// <summary>
		/// All Blit overloads do nothing, so the destination never receives the source or the
		/// material's output. Unity copies the source into the destination through the material.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f, nearClipPlane = 0.3f;
		public float[] layerCullDistances = new float[32];
		public bool layerCullSpherical;
		public DepthTextureMode depthTextureMode;
		public RenderTexture targetTexture;
		public float aspect { get { return Screen.width / (float)Screen.height; } }

		public static Camera main
		{
			get
			{
				foreach (Component c in Runtime.engineParts)
					if (c is Camera && !c.destroyed && ((Camera)c).enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return (Camera)c;
				return null;
			}
		}
		public static Camera mainCamera { get { return main; } }

		// Viewport: (0,0) bottom left to (1,1) top right; z is the distance along the view direction.
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 v = transform.InverseTransformPoint(p);
			Vector3 s = transform.lossyScale;
			v = new Vector3(v.x * s.x, v.y * s.y, v.z * s.z);
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), z = Math.Abs(v.z) < 1e-6f ? 1e-6f : v.z;
			return new Vector3(0.5f + v.x / (z * h * aspect) * 0.5f, 0.5f + v.y / (z * h) * 0.5f, v.z);
		}
		Vector3 ViewportToWorldPoint(Vector3 p)
		{
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * p.z;
			Vector3 local = new Vector3((p.x - 0.5f) * 2f * h * aspect, (p.y - 0.5f) * 2f * h, p.z);
			return transform.position + transform.rotation * local;
		}
		public Ray ScreenPointToRay(Vector3 p)
		{
			Vector3 far = ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, 1f));
			return new Ray(transform.position, far - transform.position);
		}
	}

}
