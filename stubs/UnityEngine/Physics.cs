// Stands in for UnityEngine physics and navigation: colliders, ray and sphere tests, ground at y = 0 on layer 9, Rigidbody, NavMeshAgent.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}
	public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		internal Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }
		internal virtual Bounds LocalBox { get { return new Bounds(Vector3.zero, Vector3.one); } }
		internal virtual float Bottom { get { Bounds b = LocalBox; return b.center.y - b.extents.y; } }

		// Ray against the shape in its local space (boxes; capsules by their bounds), grown by the cast radius; a ray starting inside misses.
		internal virtual bool Hit(Vector3 origin, Vector3 dir, float grow, out float dist, out Vector3 normal)
		{
			Transform t = transform;
			Vector3 lo = t.InverseTransformPoint(origin), ld = t.InverseTransformPoint(origin + dir) - lo, s = t.lossyScale;
			Bounds b = LocalBox;
			Vector3 e = b.extents + new Vector3(grow / Math.Max(Math.Abs(s.x), 1e-6f), grow / Math.Max(Math.Abs(s.y), 1e-6f), grow / Math.Max(Math.Abs(s.z), 1e-6f));
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = 0;
			for (int i = 0; i < 3; i++)
			{
				float o = lo[i] - b.center[i], d = ld[i];
				if (Math.Abs(d) < 1e-9f) { if (Math.Abs(o) > e[i]) { dist = 0; normal = Vector3.zero; return false; } continue; }
				float t1 = (-e[i] - o) / d, t2 = (e[i] - o) / d;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
				if (t1 > tmin) { tmin = t1; axis = i; }
				tmax = Math.Min(tmax, t2);
			}
			dist = Math.Max(tmin, 0f);
			Vector3 n = Vector3.zero;
			n[axis] = ld[axis] > 0 ? -1f : 1f;
			normal = (t.rotation * n).normalized;
			return tmax >= dist && tmin >= 0f;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Bounds LocalBox { get { return new Bounds(center, size); } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		internal override Bounds LocalBox
		{
			get { Vector3 s = new Vector3(radius * 2f, radius * 2f, radius * 2f); s[direction] = Math.Max(height, radius * 2f); return new Bounds(center, s); }
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Bounds LocalBox { get { return new Bounds(center, Vector3.one * radius * 2f); } }
		internal override bool Hit(Vector3 origin, Vector3 dir, float grow, out float dist, out Vector3 normal)
		{
			Vector3 s = transform.lossyScale, c = transform.TransformPoint(center);
			float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))) + grow;
			Vector3 m = origin - c;
			float b = Vector3.Dot(m, dir), q = Vector3.Dot(m, m) - r * r, disc = b * b - q;
			dist = 0f; normal = Vector3.up;
			if (q > 0f && b > 0f || disc < 0f) return false;
			dist = Math.Max(0f, -b - (float)Math.Sqrt(disc));
			normal = (origin + dir * dist - c).normalized;
			return true;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static BoxCollider ground;

		// The flat ground all maps stand on: y = 0, layer 9.
		internal static BoxCollider Ground
		{
			get
			{
				if (ground != null) return ground;
				var go = new GameObject("Ground", true) { layer = 9 };
				go.template = false;
				ground = go.AddComponent<BoxCollider>();
				ground.size = new Vector3(1e6f, 1f, 1e6f);
				ground.center = new Vector3(0f, -0.5f, 0f);
				return ground;
			}
		}

		internal static bool Cast(Vector3 origin, Vector3 dir, float radius, float maxDistance, int mask, Collider skip, out RaycastHit hit)
		{
			hit = new RaycastHit();
			dir = dir.normalized;
			float best = maxDistance;
			bool found = false;
			if ((mask & (1 << 9)) != 0 && dir.y < -1e-6f && origin.y >= 0f)
			{
				float d = Math.Max(0f, (origin.y - radius) / -dir.y);
				if (d <= best) { best = d; found = true; hit = new RaycastHit { collider = Ground, distance = d, point = origin + dir * d - Vector3.up * 0f, normal = Vector3.up }; hit.point = new Vector3(hit.point.x, 0f, hit.point.z); }
			}
			foreach (Component c in Runtime.engineParts.ToArray())
			{
				Collider col = c as Collider;
				if (col == null || col == skip || !col.enabled || col.destroyed || (mask & (1 << col.gameObject.layer)) == 0 || !col.gameObject.activeInHierarchy) continue;
				float d; Vector3 n;
				if (col.Hit(origin, dir, radius, out d, out n) && d <= best)
				{
					best = d; found = true;
					hit = new RaycastHit { collider = col, distance = d, point = origin + dir * d - n * radius, normal = n };
				}
			}
			return found;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) { return Cast(origin, direction, 0f, maxDistance, DefaultRaycastLayers, null, out hit); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask) { return Cast(origin, direction, 0f, maxDistance, layerMask, null, out hit); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask) { return Cast(ray.origin, ray.direction, 0f, maxDistance, layerMask, null, out hit); }
		public static bool SphereCast(Ray ray, float radius, float maxDistance, int layerMask) { RaycastHit h; return Cast(ray.origin, ray.direction, radius, maxDistance, layerMask, null, out h); }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float drag;
		public bool isKinematic, useGravity = true;
		public RigidbodyConstraints constraints;
		Vector3 accel, impulse;
		bool grounded;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void AddForce(Vector3 f) { AddForce(f, ForceMode.Force); }
		public void AddForce(Vector3 f, ForceMode mode)
		{
			// The stub has no mass, so Force and Acceleration both add the same acceleration, and
			// Impulse and VelocityChange both add straight to velocity. In Unity, Force and
			// Impulse are divided by the body's mass.
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration) accel += f;
			else impulse += f;
		}
		/// <summary>
		/// The position is ignored, so this is just a plain AddForce. Unity also adds the torque
		/// that comes from applying the force off the centre of mass.
		/// </summary>
		public void AddForceAtPosition(Vector3 f, Vector3 pos) { AddForce(f, ForceMode.Force); }

		internal override void FixedTick()
		{
			float dt = Time.fixedDeltaTime;
			if (isKinematic) { accel = impulse = Vector3.zero; return; }
			velocity += impulse + accel * dt + (useGravity ? Physics.gravity * dt : Vector3.zero);
			accel = impulse = Vector3.zero;
			if (drag > 0f) velocity *= 1f / (1f + drag * dt);
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) angularVelocity.x = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) angularVelocity.y = 0f;
			if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) angularVelocity.z = 0f;
			Transform t = transform;
			Collider own = GetComponent<Collider>();
			Vector3 step = velocity * dt;
			RaycastHit hit;
			float len = step.magnitude;
			if (len > 1e-6f && own != null && Physics.Cast(t.position + Vector3.up * (own.LocalBox.center.y * t.lossyScale.y), step, 0f, len, Physics.DefaultRaycastLayers & ~(1 << 9), own, out hit) && hit.collider.attachedRigidbody != this)
			{
				Touch(hit.collider);
				t.position += step.normalized * hit.distance;
				velocity = Vector3.zero;
			}
			else t.position += step;
			if (angularVelocity.sqrMagnitude > 1e-12f)
				t.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * t.rotation;
			float bottom = t.position.y + (own != null ? own.Bottom * t.lossyScale.y : 0f);
			if (bottom < 0f)
			{
				t.position -= new Vector3(0f, bottom, 0f);
				if (!grounded) Touch(Physics.Ground);
				if (velocity.y < 0f) velocity.y = 0f;
				grounded = true;
			}
			else grounded = bottom < 0.01f;
		}

		void Touch(Collider other)
		{
			gameObject.SendMessage("OnCollisionEnter", new Collision { collider = other }, SendMessageOptions.DontRequireReceiver);
			if (other != Physics.Ground)
				other.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = GetComponent<Collider>() }, SendMessageOptions.DontRequireReceiver);
		}
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f, angularSpeed = 120f, acceleration = 8f, stoppingDistance, radius = 0.5f, height = 2f;
		public bool autoBraking = true;
		public int walkableMask = -1;
		public ObstacleAvoidanceType obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
		Vector3 destination;
		bool hasPath, isStopped;
		/// <summary>
		/// This always returns true and just stores the target. Unity computes a path on the
		/// navmesh, and it returns false when the request fails.
		/// </summary>
		public bool SetDestination(Vector3 target) { destination = target; hasPath = true; isStopped = false; return true; }
		public void Stop() { isStopped = true; }
		public void ResetPath() { hasPath = false; }

		/// <summary>
		/// The agent moves in a straight line to the destination at full speed. The acceleration,
		/// radius, height, walkableMask, autoBraking and obstacle avoidance settings are never
		/// used.
		/// </summary>
		internal override void FrameTick()
		{
			if (!enabled || !hasPath || isStopped) return;
			Transform t = transform;
			Vector3 to = destination - t.position;
			float d = to.magnitude;
			if (d <= Math.Max(stoppingDistance, 1e-3f)) return;
			float step = Math.Min(speed * Time.deltaTime, d - stoppingDistance);
			t.position += to / d * Math.Max(step, 0f);
			Vector3 flat = new Vector3(to.x, 0f, to.z);
			if (flat.sqrMagnitude > 1e-6f)
				t.rotation = Quaternion.RotateTowards(t.rotation, Quaternion.LookRotation(flat), angularSpeed * Time.deltaTime);
		}
	}

	public class NavMeshPath
	{
		public Vector3[] corners = new Vector3[0];
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;
		public static bool CalculatePath(Vector3 from, Vector3 to, int areaMask, NavMeshPath path)
		{
			// This always gives a straight two-corner path, ignores areaMask and returns true.
			// Unity searches the navmesh and returns false when no path is found.
			path.corners = new[] { from, to };
			return true;
		}
	}
}
