// Stand-in for Unity's engine (UnityEngine), written for this project: box colliders, rigid bodies, trigger/collision messages, raycasts, the top-down camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;
		bool isEnabled = true;
		public bool enabled { get => isEnabled; set => isEnabled = value; }
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (var t = transform; t != null; t = t.parentT)
					if (t.gameObject.GetComponent<Rigidbody>() is Rigidbody rb) return rb;
				return null;
			}
		}
		internal virtual Vector3 Center => Vector3.zero;
		internal virtual Vector3 Size => Vector3.one;
		// the world-space box (axis-aligned around the rotated box)
		internal void Box(out Vector3 min, out Vector3 max)
		{
			// Overlaps and raycasts use the world-axis box around the rotated collider, so a
			// rotated collider reaches further than Unity's oriented box.
			var t = transform;
			Vector3 c = t.TransformPoint(Center), s = t.lossyScale, z = Size;
			Vector3 h = new Vector3(Math.Abs(z.x * s.x), Math.Abs(z.y * s.y), Math.Abs(z.z * s.z)) * 0.5f;
			Quaternion q = t.rotation;
			Vector3 ax = q * new Vector3(h.x, 0, 0), ay = q * new Vector3(0, h.y, 0), az = q * new Vector3(0, 0, h.z);
			Vector3 e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			min = c - e; max = c + e;
		}
		internal bool Live => !destroyed && isEnabled && go.activeInHierarchy;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Vector3 Center => center;
		internal override Vector3 Size => size;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
	}

	public class Collision
	{
		public Collider collider;
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Rigidbody rigidbody => collider?.attachedRigidbody;
		public Transform transform => rigidbody != null ? rigidbody.transform : collider?.transform;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static readonly Dictionary<long, (Collider a, Collider b, bool trigger)> pairs = new Dictionary<long, (Collider, Collider, bool)>();

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance = Mathf.Infinity, int layerMask = ~0)
		{
			hit = default;
			bool found = false;
			foreach (var c in Engine.colliders.ToArray())
			{
				// The default mask takes every layer, Ignore Raycast too, unlike Unity's default.
				if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				c.Box(out var min, out var max);
				// A ray starting inside a box hits it at distance 0; Unity misses colliders that
				// contain the ray's origin.
				if (Slab(ray, min, max, out float t) && t <= distance)
				{
					distance = t;
					found = true;
					hit = new RaycastHit { collider = c };
				}
			}
			return found;
		}

		static bool Slab(Ray r, Vector3 min, Vector3 max, out float t)
		{
			double t0 = 0, t1 = double.MaxValue;
			t = 0;
			for (int i = 0; i < 3; i++)
			{
				double o = r.origin[i], d = r.direction[i];
				if (Math.Abs(d) < 1e-12) { if (o < min[i] || o > max[i]) return false; continue; }
				double a = (min[i] - o) / d, b = (max[i] - o) / d;
				if (a > b) (a, b) = (b, a);
				t0 = Math.Max(t0, a); t1 = Math.Min(t1, b);
				if (t0 > t1) return false;
			}
			t = (float)t0;
			return true;
		}

		// highest point of any live box (where the camera's picking rays start)
		internal static float Top()
		{
			float top = float.NegativeInfinity;
			foreach (var c in Engine.colliders.ToArray())
				if (c.Live) { c.Box(out _, out var max); top = Math.Max(top, max.y); }
			return top;
		}

		internal static void Step(float dt)
		{
			foreach (var rb in Engine.bodies.ToArray())
			{
				if (rb.destroyed || !rb.gameObject.activeInHierarchy) continue;
				if (rb.useGravity) rb.velocity += gravity * dt;
				// Bodies move by velocity alone: overlapping colliders pass through each other
				// instead of being pushed apart as in Unity.
				if (rb.velocity.sqrMagnitude > 0) rb.transform.position += rb.velocity * dt;
			}
			var cols = Engine.colliders.Where(c => c.Live).ToArray();
			int n = cols.Length;
			var min = new Vector3[n]; var max = new Vector3[n]; var rbs = new Rigidbody[n];
			for (int i = 0; i < n; i++) { cols[i].Box(out min[i], out max[i]); rbs[i] = cols[i].attachedRigidbody; }
			var now = new Dictionary<long, (Collider, Collider, bool)>();
			var events = new List<(string kind, Collider a, Collider b, bool trigger)>();
			for (int i = 0; i < n; i++)
				for (int j = i + 1; j < n; j++)
				{
					if (rbs[i] == null && rbs[j] == null) continue; // static boxes never meet
					if (rbs[i] != null && ReferenceEquals(rbs[i], rbs[j])) continue; // parts of one body
					if (!(min[i].x < max[j].x && min[j].x < max[i].x && min[i].y < max[j].y && min[j].y < max[i].y && min[i].z < max[j].z && min[j].z < max[i].z)) continue;
					Collider a = cols[i], b = cols[j];
					if (a.id > b.id) (a, b) = (b, a);
					long key = ((long)a.id << 32) | (uint)b.id;
					bool trigger = a.isTrigger || b.isTrigger;
					now[key] = (a, b, trigger);
					if (!pairs.ContainsKey(key)) events.Add(("Enter", a, b, trigger));
				}
			foreach (var kv in pairs)
				if (!now.ContainsKey(kv.Key) && kv.Value.a.Live && kv.Value.b.Live) events.Add(("Exit", kv.Value.a, kv.Value.b, kv.Value.trigger));
			pairs.Clear();
			foreach (var kv in now) pairs[kv.Key] = kv.Value;
			foreach (var (kind, a, b, trigger) in events)
			{
				// Only OnCollisionEnter, OnTriggerEnter and OnTriggerExit are sent; Unity also
				// sends the Stay messages and OnCollisionExit.
				if (trigger) { Send(a, "OnTrigger" + kind, b); Send(b, "OnTrigger" + kind, a); }
				else if (kind == "Enter") { Send(a, "OnCollisionEnter", new Collision { collider = b }); Send(b, "OnCollisionEnter", new Collision { collider = a }); }
			}
		}
		// to the collider's object and, when it differs, to its rigid body's object
		static void Send(Collider self, string message, object arg)
		{
			if (self.destroyed) return;
			var g = self.gameObject;
			g.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			var rb = self.attachedRigidbody;
			if (rb != null && !ReferenceEquals(rb.gameObject, g)) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}

	// a plain top-down view: world x/z map to screen x/y around the camera's position
	public class Camera : Behaviour
	{
		public float scale = 10; // screen pixels per world unit
		public static Camera main => Engine.MainCamera();
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) * scale + Screen.width / 2f, (p.z - c.z) * scale + Screen.height / 2f, c.y - p.y);
		}
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 c = transform.position;
			float top = Math.Max(c.y, Physics.Top() + 1);
			return new Ray(new Vector3(c.x + (s.x - Screen.width / 2f) / scale, top, c.z + (s.y - Screen.height / 2f) / scale), Vector3.down);
		}
	}
}
