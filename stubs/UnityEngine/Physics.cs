// Stand-in for the engine: plain physics (box, sphere and capsule colliders, casts, character controller, rigidbody, contact messages).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	// A collider in world space: a box (centre c, rotation q, half extents e) grown by radius r.
	internal struct Shape
	{
		public Vector3 c, e;
		public Quaternion q;
		public float r;
		public Vector3 Clamp(Vector3 l) { return new Vector3(Mathf.Clamp(l.x, -e.x, e.x), Mathf.Clamp(l.y, -e.y, e.y), Mathf.Clamp(l.z, -e.z, e.z)); }
		public Vector3 Near(Vector3 p) { return c + q * Clamp(Quaternion.Inverse(q) * (p - c)); }
		public float Bound { get { return e.magnitude + r; } }
	}

	public class Collider : Component
	{
		bool on = true;
		public bool enabled { get { Engine.Check(this); return on; } set { Engine.Check(this); on = value; } }
		public bool isTrigger;
		internal virtual Shape Shape() { return new Shape { c = transform.position, q = Quaternion.identity }; }
		internal bool Counts { get { return !destroyed && on && gameObjectValue.activeInHierarchy; } }
		internal Rigidbody Body
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent) { var r = t.GetComponent<Rigidbody>(); if (r != null) return r; }
				return null;
			}
		}
		// What a hit reports as its transform: the rigidbody's when there is one.
		internal Transform Top { get { Rigidbody r = Body; return r != null ? r.transform : transform; } }
		internal override void EngineUpdate() { Physics.Step(); }

		internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
		internal static Shape Capsule(Transform t, Vector3 center, float radius, float height, int dir, Quaternion q)
		{
			Vector3 k = Abs(t.lossyScale);
			float r = radius * Math.Max(Physics.At(k, (dir + 1) % 3), Physics.At(k, (dir + 2) % 3)), h = Math.Max(height * Physics.At(k, dir) / 2 - r, 0);
			return new Shape { c = t.TransformPoint(center), q = q, r = r, e = new Vector3(dir == 0 ? h : 0, dir == 1 ? h : 0, dir == 2 ? h : 0) };
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Shape Shape() { Transform t = transform; return new Shape { c = t.TransformPoint(center), q = t.rotation, e = Abs(Vector3.Scale(size, t.lossyScale)) / 2 }; }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Shape Shape()
		{
			Transform t = transform;
			Vector3 k = Abs(t.lossyScale);
			return new Shape { c = t.TransformPoint(center), q = t.rotation, r = radius * Math.Max(k.x, Math.Max(k.y, k.z)) };
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public int direction = 1;
		internal override Shape Shape() { return Capsule(transform, center, radius, height, direction, transform.rotation); }
	}

	// An upright capsule. Move goes through walls but stops on ground below it (non-trigger colliders
	// outside its own hierarchy) and reports every collider it then touches.
	public class CharacterController : Collider
	{
		const float Skin = 0.08f;
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public bool isGrounded { get; private set; }
		internal override Shape Shape() { return Capsule(transform, center, radius, height, 1, Quaternion.identity); }
		bool Ignored(Collider c) { return c.isTrigger || Physics.Under(c.transform, transform); }

		/// <summary>
		/// Returns nothing, unlike Unity's Move, which returns CollisionFlags telling which sides
		/// were hit.
		/// </summary>
		public void Move(Vector3 motion)
		{
			Transform t = transform;
			t.position += motion;
			Shape s = Shape();
			float bottom = s.c.y - s.e.y - s.r;
			Vector3 o = s.c;
			o.y = Math.Max(o.y, o.y - motion.y);
			isGrounded = false;
			if (motion.y <= 0)
				foreach (RaycastHit h in Physics.Cast(o, Vector3.down, 0, o.y - bottom + Skin, -1, false, Ignored).Take(1))
				{
					if (h.point.y > bottom) t.position += Vector3.up * (h.point.y - bottom);
					isGrounded = true;
				}
			s = Shape();
			foreach (Collider c in Physics.Live())
				if (!Ignored(c) && Physics.Gap(s, c.Shape()) <= Skin)
					gameObject.SendMessage("OnControllerColliderHit", new ControllerColliderHit { collider = c }, SendMessageOptions.DontRequireReceiver);
		}
	}

	public class Rigidbody : Component
	{
		/// <summary>
		/// useGravity is only stored and nothing here moves a body, unlike Unity, where gravity and
		/// forces move a non-kinematic body on each physics step.
		/// </summary>
		public bool isKinematic, useGravity = true;
		/// <summary>
		/// Moves the body at once, unlike Unity, which moves it during the next physics step.
		/// </summary>
		public void MovePosition(Vector3 position) { transform.position = position; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
		/// <summary>
		/// A default hit has no collider, so reading this throws here, while Unity gives null.
		/// </summary>
		public Transform transform { get { return collider.Top; } }
		/// <summary>
		/// This also throws on a default hit, where Unity gives null.
		/// </summary>
		public Rigidbody rigidbody { get { return collider.Body; } }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider.Top; } }
	}

	public class ControllerColliderHit
	{
		public Collider collider { get; internal set; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;
		const float Far = float.PositiveInfinity;

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Far, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit h;
			return Raycast(origin, direction, out h, maxDistance, layerMask);
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Far, int layerMask = DefaultRaycastLayers)
		{
			RaycastHit[] all = RaycastAll(origin, direction, maxDistance, layerMask);
			hitInfo = all.FirstOrDefault();
			return all.Length > 0;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Far, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}
		// Nearest first. A ray ignores colliders it starts inside; a sphere cast reports them at
		// distance 0 with a zero point.
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Far, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, 0, maxDistance, layerMask, false, null);
		}
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Far, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, radius, maxDistance, layerMask, true, null);
		}
		public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = Far, int layerMask = DefaultRaycastLayers)
		{
			return SphereCastAll(ray.origin, radius, ray.direction, maxDistance, layerMask);
		}

		internal static float At(Vector3 v, int i) { return i == 0 ? v.x : i == 1 ? v.y : v.z; }
		internal static bool Under(Transform t, Transform root)
		{
			for (; !ReferenceEquals(t, null); t = t.parent) if (ReferenceEquals(t, root)) return true;
			return false;
		}
		internal static List<Collider> Live() { return Engine.objects.SelectMany(g => g.components).OfType<Collider>().Where(c => c.Counts).ToList(); }

		internal static RaycastHit[] Cast(Vector3 o, Vector3 d, float r, float max, int mask, bool keepStart, Func<Collider, bool> skip)
		{
			d = d.normalized;
			var hits = new List<RaycastHit>();
			foreach (Collider c in Live())
			{
				if ((mask >> c.gameObject.layer & 1) == 0 || skip != null && skip(c)) continue;
				// March in the shape's own frame: clip to its grown box, then step by the distance left.
				Shape s = c.Shape();
				Quaternion iq = Quaternion.Inverse(s.q);
				Vector3 lo = iq * (o - s.c), ld = iq * d;
				float t = 0, t1 = max;
				for (int i = 0; i < 3; i++)
				{
					float p = At(lo, i), v = At(ld, i), x = At(s.e, i) + s.r + r;
					if (Math.Abs(v) < 1e-9f) { if (Math.Abs(p) > x) t1 = -1; continue; }
					float a = (-x - p) / v, b = (x - p) / v;
					t = Math.Max(t, Math.Min(a, b));
					t1 = Math.Min(t1, Math.Max(a, b));
				}
				for (int i = 0; i < 100 && t <= t1; i++)
				{
					Vector3 p = lo + ld * t, n = s.Clamp(p);
					float g = (p - n).magnitude - s.r - r;
					if (g < 1e-4f)
					{
						if (t > 0 || keepStart)
							hits.Add(new RaycastHit { collider = c, distance = t, point = t > 0 ? s.c + s.q * (n + (p - n).normalized * s.r) : Vector3.zero });
						break;
					}
					t += g;
				}
			}
			// Sorted by distance, whereas Unity returns RaycastAll hits in no set order.
			return hits.OrderBy(h => h.distance).ToArray();
		}

		// Distance between two shapes (0 or less when they overlap), by alternating nearest points.
		internal static float Gap(Shape a, Shape b)
		{
			b.c -= a.c;
			a.c = Vector3.zero;
			float far = b.c.magnitude - a.Bound - b.Bound;
			if (far > 0) return far;
			Vector3 p = a.c, q = b.c;
			for (int i = 0; i < 16; i++) { q = b.Near(p); p = a.Near(q); }
			return (p - q).magnitude - a.r - b.r;
		}

		// Once a frame: every overlap that involves a rigidbody or character controller raises
		// Enter, Stay, or Exit when it ends while both colliders still count.
		static List<Collider[]> contacts = new List<Collider[]>();
		static int stepped = -1;
		internal static void Step()
		{
			// Runs at most once per rendered frame, driven by collider updates, rather than on
			// each fixed physics step as in Unity.
			if (stepped == Time.frameCount) return;
			stepped = Time.frameCount;
			List<Collider> all = Live();
			Shape[] sh = all.Select(c => c.Shape()).ToArray();
			bool[] body = all.Select(c => c is CharacterController || c.Body != null).ToArray();
			var now = new List<Collider[]>();
			for (int i = 0; i < all.Count; i++)
				for (int j = 0; j < all.Count && body[i]; j++)
				{
					Collider a = all[i], b = all[j];
					if (j == i || body[j] && j < i || Gap(sh[i], sh[j]) > 0 || Under(a.transform, b.transform) || Under(b.transform, a.transform)) continue;
					Rigidbody ra = a.Body;
					if (ra == null || ra != b.Body) now.Add(new[] { a, b });
				}
			foreach (var p in now) Tell(p, contacts.Any(o => Same(o, p)) ? "Stay" : "Enter");
			foreach (var o in contacts) if (!now.Any(p => Same(o, p))) Tell(o, "Exit");
			contacts = now;
		}
		static bool Same(Collider[] x, Collider[] y)
		{
			return ReferenceEquals(x[0], y[0]) && ReferenceEquals(x[1], y[1]) || ReferenceEquals(x[0], y[1]) && ReferenceEquals(x[1], y[0]);
		}
		static bool Moving(Collider c) { Rigidbody r = c.Body; return r != null && !r.isKinematic; }
		static void Tell(Collider[] p, string phase)
		{
			Collider a = p[0], b = p[1];
			if (!a.Counts || !b.Counts) return;
			if (a.isTrigger || b.isTrigger) { To(a, "OnTrigger" + phase, b); To(b, "OnTrigger" + phase, a); }
			else if (Moving(a) || Moving(b))
			{
				To(a, "OnCollision" + phase, new Collision { collider = b });
				To(b, "OnCollision" + phase, new Collision { collider = a });
			}
		}
		static void To(Collider c, string message, object arg)
		{
			c.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody r = c.Body;
			if (r != null && r.gameObject != c.gameObject) r.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
