// Stands in for UnityEngine.Animator and the legacy Animation: records what plays, clip lengths and clip events from views.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum AvatarTarget { Root, Body, LeftFoot, RightFoot, LeftHand, RightHand }

	public struct MatchTargetWeightMask
	{
		public MatchTargetWeightMask(Vector3 positionXYZWeight, float rotationWeight) { }
	}

	public struct AnimatorStateInfo
	{
		internal int hash, tag;
		internal float time, len;
		public int nameHash { get { return hash; } }
		public int tagHash { get { return tag; } }
		public float normalizedTime { get { return len > 0f ? time / len : 0f; } }
		public float length { get { return len; } }
	}

	// Clip lengths, clip events, states entered by parameters, root motion and tags: set by the view loader (see Views.cs).
	internal class ClipTable
	{
		internal readonly Dictionary<string, float> lengths = new Dictionary<string, float>();
		internal readonly Dictionary<string, int> layers = new Dictionary<string, int>();
		internal readonly Dictionary<string, List<string>> events = new Dictionary<string, List<string>>();
		internal readonly Dictionary<string, string> tags = new Dictionary<string, string>();
		internal readonly List<string[]> enters = new List<string[]>();
		internal string motionParam;
		internal float motionSpeed;
		internal static string Short(string s) { int i = s.LastIndexOf('.'); return i < 0 ? s : s.Substring(i + 1); }
		internal float Length(string s) { float l; return s != null && (lengths.TryGetValue(s, out l) || lengths.TryGetValue(Short(s), out l)) ? l : 0f; }
		internal void Fire(Component owner, string clip)
		{
			List<string> l;
			if (clip != null && (events.TryGetValue(clip, out l) || events.TryGetValue(Short(clip), out l)))
				foreach (string m in l) owner.gameObject.SendMessage(m, null, SendMessageOptions.DontRequireReceiver);
		}
	}

	public class Animator : Behaviour
	{
		class Layer { public int hash; public string name; public float time, weight = 1f; public bool fired; }
		static readonly Dictionary<int, string> names = new Dictionary<int, string>();
		internal ClipTable clips = new ClipTable();
		readonly Dictionary<int, float> floats = new Dictionary<int, float>();
		readonly Dictionary<int, int> ints = new Dictionary<int, int>();
		readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
		readonly Dictionary<int, Layer> layers = new Dictionary<int, Layer>();
		public bool applyRootMotion;
		public float speed = 1f;
		public Vector3 deltaPosition { get; private set; }
		public Quaternion deltaRotation { get { return Quaternion.identity; } }

		public static int StringToHash(string name)
		{
			int h = 0;
			foreach (char c in name) h = unchecked(h * 31 + c);
			names[h] = name;
			return h;
		}

		Layer L(int i) { Layer l; if (!layers.TryGetValue(i, out l)) layers[i] = l = new Layer(); return l; }
		public void Play(string state) { Play(StringToHash(state), -1, 0f); }
		public void Play(string state, int layer) { Play(StringToHash(state), layer, 0f); }
		public void Play(string state, int layer, float normalizedTime) { Play(StringToHash(state), layer, normalizedTime); }
		public void Play(int hash) { Play(hash, -1, 0f); }
		public void Play(int hash, int layer) { Play(hash, layer, 0f); }
		public void Play(int hash, int layer, float normalizedTime)
		{
			string n;
			names.TryGetValue(hash, out n);
			int li;
			if (layer < 0) layer = n != null && (clips.layers.TryGetValue(n, out li) || clips.layers.TryGetValue(ClipTable.Short(n), out li)) ? li : 0;
			Layer l = L(layer);
			l.hash = hash; l.name = n; l.fired = false;
			l.time = (float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime) * clips.Length(n);
		}
		public void CrossFade(string state, float t) { Play(StringToHash(state), -1, 0f); }
		public void CrossFade(string state, float t, int layer) { Play(StringToHash(state), layer, 0f); }
		public void CrossFade(string state, float t, int layer, float normalizedTime) { Play(StringToHash(state), layer, normalizedTime); }
		public void CrossFade(int hash, float t) { Play(hash, -1, 0f); }
		public void CrossFade(int hash, float t, int layer) { Play(hash, layer, 0f); }
		public void CrossFade(int hash, float t, int layer, float normalizedTime) { Play(hash, layer, normalizedTime); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			Layer l = L(layer);
			string tag;
			return new AnimatorStateInfo { hash = l.hash, time = l.time, len = clips.Length(l.name), tag = l.name != null && clips.tags.TryGetValue(l.name, out tag) ? StringToHash(tag) : 0 };
		}
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layer) { return new AnimatorStateInfo(); }
		public bool IsInTransition(int layer) { return false; }
		public void SetLayerWeight(int layer, float w) { L(layer).weight = w; }

		public void SetFloat(string n, float v) { SetFloat(StringToHash(n), v); }
		public void SetFloat(int h, float v) { floats[h] = v; Entered(h, v); }
		public void SetFloat(string n, float v, float damp, float dt) { SetFloat(StringToHash(n), v, damp, dt); }
		public void SetFloat(int h, float v, float damp, float dt)
		{
			float cur = GetFloat(h);
			floats[h] = damp > 0f ? cur + (v - cur) * Math.Min(1f, dt / damp) : v;
		}
		float GetFloat(int h) { float v; return floats.TryGetValue(h, out v) ? v : 0f; }
		public void SetInteger(string n, int v) { SetInteger(StringToHash(n), v); }
		public void SetInteger(int h, int v) { int old; bool had = ints.TryGetValue(h, out old); ints[h] = v; if (!had || old != v) Entered(h, v); }
		public void SetBool(string n, bool v) { SetBool(StringToHash(n), v); }
		public void SetBool(int h, bool v) { bool old; bool had = bools.TryGetValue(h, out old); bools[h] = v; if (!had || old != v) Entered(h, v); }

		void Entered(int h, object v)
		{
			string n;
			if (!names.TryGetValue(h, out n)) return;
			foreach (string[] e in clips.enters)
				if (e[0] == n && string.Equals(e[1], Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture), StringComparison.OrdinalIgnoreCase))
					Play(e[2]);
		}

		public void SetLookAtPosition(Vector3 p) { }
		public void SetLookAtWeight(float w) { }
		public void SetLookAtWeight(float w, float body, float head, float eyes) { }
		public void SetLookAtWeight(float w, float body, float head, float eyes, float clamp) { }
		public void MatchTarget(Vector3 pos, Quaternion rot, AvatarTarget target, MatchTargetWeightMask mask, float start, float end) { }

		internal override void FrameTick()
		{
			if (!enabled) return;
			float dt = Time.deltaTime * speed;
			foreach (Layer l in new List<Layer>(layers.Values))
			{
				l.time += dt;
				float len = clips.Length(l.name);
				if (!l.fired && len > 0f && l.time >= len) { l.fired = true; clips.Fire(this, l.name); }
			}
			deltaPosition = clips.motionParam != null ? transform.forward * (GetFloat(StringToHash(clips.motionParam)) * clips.motionSpeed * dt) : Vector3.zero;
			bool handled = false;
			foreach (Component c in gameObject.components.ToArray())
				if (c is MonoBehaviour && ((MonoBehaviour)c).isActiveAndEnabled && Runtime.FindMethod(c.GetType(), "OnAnimatorMove", 0) != null)
				{
					handled = true;
					Runtime.Send((MonoBehaviour)c, "OnAnimatorMove", null);
				}
			if (!handled && applyRootMotion) transform.position += deltaPosition;
		}
	}

	public class AnimationState
	{
		public string name;
		public float length, time, speed = 1f, weight = 1f;
		public bool enabled;
		internal bool fired;
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
	}

	public class Animation : Behaviour
	{
		internal ClipTable clips = new ClipTable();
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public string clipName;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				if (!states.TryGetValue(name, out s) && clips.lengths.ContainsKey(name))
					states[name] = s = new AnimationState { name = name, length = clips.Length(name) };
				return s;
			}
		}
		public bool Play() { string d = clipName ?? First(); return d != null && Play(d); }
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) { Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState o in states.Values) o.enabled = false;
			s.enabled = true; s.time = 0f; s.fired = false;
			return true;
		}
		public void CrossFade(string name) { Play(name); }
		public void CrossFade(string name, float fade) { Play(name); }
		public void Stop() { foreach (AnimationState s in states.Values) { s.enabled = false; s.time = 0f; } }
		string First() { foreach (string n in clips.lengths.Keys) return n; return null; }

		internal override void OnAttached() { if (enabled) Play(); }

		internal override void FrameTick()
		{
			if (!enabled) return;
			foreach (AnimationState s in new List<AnimationState>(states.Values))
			{
				if (!s.enabled) continue;
				s.time += Time.deltaTime * s.speed;
				if (s.time < s.length) continue;
				if (!s.fired) { s.fired = true; clips.Fire(this, s.name); }
				s.enabled = false; s.time = 0f;
			}
		}
	}
}
