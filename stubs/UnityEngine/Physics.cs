// Stand-in for UnityEngine's 3D physics (Unity 4 API): colliders as world AABBs and spheres, Euler-integrated rigidbodies, ray and capsule queries, trigger and collision messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; set; }
		public float distance { get; set; }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
	}

	/// <summary>What OnCollisionEnter receives; every member describes the other object.</summary>
	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject
		{
			get { return collider.gameObject; }
		}
		public Vector3 relativeVelocity { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
	}

	/// <summary>Base of the colliders; the physics world is the set of colliders on active scene objects.</summary>
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		/// <summary>The Rigidbody on this object or the nearest parent.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null)
					{
						return body;
					}
				}
				return null;
			}
		}

		/// <summary>World-space axis-aligned bounding box.</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 min, max;
				GetAabb(out min, out max);
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		internal virtual void GetAabb(out Vector3 min, out Vector3 max)
		{
			min = max = transform.position;
		}

		/// <summary>A ray that starts inside the collider does not hit it, as in Unity.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float distance;
			if (!RayTest(ray, out distance) || distance > maxDistance)
			{
				return false;
			}
			hitInfo.collider = this;
			hitInfo.distance = distance;
			hitInfo.point = ray.origin + ray.direction * distance;
			return true;
		}

		/// <summary>
		/// Every collider except a sphere is ray-tested against its world AABB. A box turned by
		/// other than a multiple of 90 degrees is therefore also hit in the space between it and
		/// its AABB, where Unity, which tests the turned box itself, reports a miss.
		/// </summary>
		internal virtual bool RayTest(Ray ray, out float distance)
		{
			Vector3 min, max;
			GetAabb(out min, out max);
			return Physics.RayAabb(ray.origin, ray.direction, min, max, out distance);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		/// <summary>Exact for 90-degree turns, a box around the turned box for other rotations.</summary>
		internal override void GetAabb(out Vector3 min, out Vector3 max)
		{
			Transform t = transform;
			Vector3 scale = t.lossyScale;
			Vector3 c = t.TransformPoint(center);
			Vector3 ax = Abs(t.right * (size.x * scale.x * 0.5f));
			Vector3 ay = Abs(t.up * (size.y * scale.y * 0.5f));
			Vector3 az = Abs(t.forward * (size.z * scale.z * 0.5f));
			Vector3 e = ax + ay + az;
			min = c - e;
			max = c + e;
		}

		static Vector3 Abs(Vector3 v)
		{
			return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z));
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		internal Vector3 WorldCenter
		{
			get { return transform.TransformPoint(center); }
		}

		internal float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}

		internal override void GetAabb(out Vector3 min, out Vector3 max)
		{
			Vector3 c = WorldCenter;
			float r = WorldRadius;
			Vector3 e = new Vector3(r, r, r);
			min = c - e;
			max = c + e;
		}

		internal override bool RayTest(Ray ray, out float distance)
		{
			distance = 0f;
			Vector3 c = WorldCenter;
			float r = WorldRadius;
			Vector3 m = ray.origin - c;
			float b = Vector3.Dot(m, ray.direction);
			float cc = Vector3.Dot(m, m) - r * r;
			float disc = b * b - cc;
			if (cc < 0f || b > 0f || disc < 0f)
			{
				return false;
			}
			distance = -b - Mathf.Sqrt(disc);
			return true;
		}
	}

	/// <summary>
	/// Point mass moved by the engine's fixed step (see EngineFixedUpdate); no rotation dynamics and no contact response.
	/// </summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }

		Vector3 acceleration;
		Vector3 velocityChange;

		/// <summary>
		/// Read-only in this stub, whereas Unity's Rigidbody.position can also be set.
		/// </summary>
		public Vector3 position
		{
			get { return transform.position; }
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			switch (mode)
			{
				case ForceMode.Force:
					acceleration += force / mass;
					break;
				case ForceMode.Acceleration:
					acceleration += force;
					break;
				case ForceMode.Impulse:
					velocityChange += force / mass;
					break;
				default:
					velocityChange += force;
					break;
			}
		}

		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force)
		{
			AddForce(new Vector3(x, y, z), mode);
		}

		/// <summary>Semi-implicit Euler: forces and gravity into velocity, drag, then velocity into position.</summary>
		protected internal override void EngineFixedUpdate()
		{
			if (!isKinematic)
			{
				float dt = Time.fixedDeltaTime;
				Vector3 a = acceleration;
				if (useGravity)
				{
					a += Physics.gravity;
				}
				Vector3 v = velocity + a * dt + velocityChange;
				v *= Mathf.Clamp01(1f - drag * dt);
				velocity = v;
				transform.position += v * dt;
			}
			acceleration = Vector3.zero;
			velocityChange = Vector3.zero;
		}
	}

	public static class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		/// <summary>Overlapping pairs of the last step, keyed by the two instance ids (smaller first).</summary>
		static readonly Dictionary<(int, int), Collider[]> touching = new Dictionary<(int, int), Collider[]>();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (RaycastHit hit in Cast(ray, distance, layerMask))
			{
				if (!found || hit.distance < hitInfo.distance)
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		static List<RaycastHit> Cast(Ray ray, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in LiveColliders())
			{
				RaycastHit hit;
				if (InMask(c, layerMask) && c.Raycast(ray, out hit, distance))
				{
					hits.Add(hit);
				}
			}
			return hits;
		}

		/// <summary>True if a collider in the mask comes within radius of the segment start..end (box corners count as rounded off by radius only roughly).</summary>
		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layermask = DefaultRaycastLayers)
		{
			foreach (Collider c in LiveColliders())
			{
				if (!InMask(c, layermask))
				{
					continue;
				}
				SphereCollider sphere = c as SphereCollider;
				if (sphere != null)
				{
					float r = sphere.WorldRadius + radius;
					if (SqrDistanceToSegment(sphere.WorldCenter, start, end) <= r * r)
					{
						return true;
					}
					continue;
				}
				Vector3 min, max;
				c.GetAabb(out min, out max);
				Vector3 e = new Vector3(radius, radius, radius);
				if (SegmentHitsAabb(start, end, min - e, max + e))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Contact pass, called by the engine loop once per fixed step after the rigidbodies moved: sends
		/// OnTriggerEnter/Stay/Exit(Collider) and OnCollisionEnter(Collision) to both GameObjects of each pair.
		/// </summary>
		internal static void Simulate()
		{
			List<Collider> live = LiveColliders();
			int n = live.Count;
			Vector3[] mins = new Vector3[n];
			Vector3[] maxs = new Vector3[n];
			Rigidbody[] bodies = new Rigidbody[n];
			for (int i = 0; i < n; i++)
			{
				live[i].GetAabb(out mins[i], out maxs[i]);
				bodies[i] = live[i].attachedRigidbody;
			}
			List<Action> messages = new List<Action>();
			HashSet<(int, int)> now = new HashSet<(int, int)>();
			// Each pair with at least one body once: i has a body, j has none or comes later.
			for (int i = 0; i < n; i++)
			{
				if (bodies[i] == null)
				{
					continue;
				}
				for (int j = 0; j < n; j++)
				{
					if (j == i || bodies[j] != null && (j < i || bodies[j] == bodies[i]))
					{
						continue;
					}
					Collider a = live[i];
					Collider b = live[j];
					bool trigger = a.isTrigger || b.isTrigger;
					if (a.gameObject == b.gameObject || !trigger && bodies[i].isKinematic && (bodies[j] == null || bodies[j].isKinematic)
						|| !Overlap(a, mins[i], maxs[i], b, mins[j], maxs[j]))
					{
						continue;
					}
					(int, int) key = Key(a, b);
					now.Add(key);
					bool entered = !touching.ContainsKey(key);
					touching[key] = new Collider[] { a, b };
					if (trigger)
					{
						string name = entered ? "OnTriggerEnter" : "OnTriggerStay";
						messages.Add(() => Send(a, name, b));
						messages.Add(() => Send(b, name, a));
					}
					else if (entered)
					{
						// The one contact point is the centre of the overlap of the two AABBs, not
						// a point on the surfaces as Unity reports. For example, boxes spanning x
						// 0..2 and 1..4 give max(0,1) = 1 and min(2,4) = 2, so x = 1.5.
						Vector3 point = (Vector3.Max(mins[i], mins[j]) + Vector3.Min(maxs[i], maxs[j])) * 0.5f;
						Vector3 va = bodies[i].velocity;
						Vector3 vb = bodies[j] != null ? bodies[j].velocity : Vector3.zero;
						Collision toA = MakeCollision(b, point, vb - va);
						Collision toB = MakeCollision(a, point, va - vb);
						messages.Add(() => Send(a, "OnCollisionEnter", toA));
						messages.Add(() => Send(b, "OnCollisionEnter", toB));
					}
				}
			}
			// Pairs that stopped touching: trigger exit only while both are still live (Unity sends none on disable or destroy).
			HashSet<Collider> liveSet = new HashSet<Collider>(live);
			foreach (KeyValuePair<(int, int), Collider[]> pair in new List<KeyValuePair<(int, int), Collider[]>>(touching))
			{
				if (now.Contains(pair.Key))
				{
					continue;
				}
				touching.Remove(pair.Key);
				Collider a = pair.Value[0];
				Collider b = pair.Value[1];
				if ((a.isTrigger || b.isTrigger) && liveSet.Contains(a) && liveSet.Contains(b))
				{
					messages.Add(() => Send(a, "OnTriggerExit", b));
					messages.Add(() => Send(b, "OnTriggerExit", a));
				}
			}
			foreach (Action message in messages)
			{
				message();
			}
		}

		static void Send(Collider to, string message, object arg)
		{
			if (to != null && to.gameObject.activeInHierarchy)
			{
				to.gameObject.SendMessage(message, arg);
			}
		}

		static Collision MakeCollision(Collider other, Vector3 point, Vector3 relativeVelocity)
		{
			ContactPoint contact = new ContactPoint();
			contact.point = point;
			Collision collision = new Collision();
			collision.collider = other;
			collision.relativeVelocity = relativeVelocity;
			collision.contacts = new ContactPoint[] { contact };
			return collision;
		}

		static (int, int) Key(Collider a, Collider b)
		{
			int ia = a.GetInstanceID();
			int ib = b.GetInstanceID();
			return ia < ib ? (ia, ib) : (ib, ia);
		}

		static bool Overlap(Collider a, Vector3 minA, Vector3 maxA, Collider b, Vector3 minB, Vector3 maxB)
		{
			if (minA.x > maxB.x || minB.x > maxA.x || minA.y > maxB.y || minB.y > maxA.y || minA.z > maxB.z || minB.z > maxA.z)
			{
				return false;
			}
			SphereCollider sa = a as SphereCollider;
			SphereCollider sb = b as SphereCollider;
			if (sa != null && sb != null)
			{
				float r = sa.WorldRadius + sb.WorldRadius;
				return (sa.WorldCenter - sb.WorldCenter).sqrMagnitude <= r * r;
			}
			if (sa != null)
			{
				return SphereTouchesAabb(sa, minB, maxB);
			}
			if (sb != null)
			{
				return SphereTouchesAabb(sb, minA, maxA);
			}
			// Any pair without a sphere counts as touching as soon as the world AABBs overlap, so
			// turned boxes touch sooner here than the oriented boxes do in Unity.
			return true;
		}

		static bool SphereTouchesAabb(SphereCollider s, Vector3 min, Vector3 max)
		{
			Vector3 c = s.WorldCenter;
			Vector3 p = new Vector3(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y), Mathf.Clamp(c.z, min.z, max.z));
			float r = s.WorldRadius;
			return (p - c).sqrMagnitude <= r * r;
		}

		/// <summary>Enabled colliders on active scene objects, in scene order.</summary>
		static List<Collider> LiveColliders()
		{
			List<Collider> live = new List<Collider>();
			foreach (Collider c in GameObject.CollectComponents(typeof(Collider), false))
			{
				if (c.enabled)
				{
					live.Add(c);
				}
			}
			return live;
		}

		static bool InMask(Collider c, int layerMask)
		{
			return ((1 << c.gameObject.layer) & layerMask) != 0;
		}

		static float SqrDistanceToSegment(Vector3 p, Vector3 a, Vector3 b)
		{
			Vector3 ab = b - a;
			float len2 = ab.sqrMagnitude;
			float t = len2 > 0f ? Mathf.Clamp01(Vector3.Dot(p - a, ab) / len2) : 0f;
			return (a + ab * t - p).sqrMagnitude;
		}

		static bool SegmentHitsAabb(Vector3 a, Vector3 b, Vector3 min, Vector3 max)
		{
			float t0 = 0f;
			float t1 = 1f;
			Vector3 d = b - a;
			for (int axis = 0; axis < 3; axis++)
			{
				if (!Slab(a[axis], d[axis], min[axis], max[axis], ref t0, ref t1))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>Ray against a box (slab test). Rays from inside the box miss.</summary>
		internal static bool RayAabb(Vector3 origin, Vector3 direction, Vector3 min, Vector3 max, out float distance)
		{
			distance = 0f;
			float t0 = float.NegativeInfinity;
			float t1 = float.PositiveInfinity;
			int entryAxis = -1;
			for (int axis = 0; axis < 3; axis++)
			{
				float before = t0;
				if (!Slab(origin[axis], direction[axis], min[axis], max[axis], ref t0, ref t1))
				{
					return false;
				}
				if (t0 != before)
				{
					entryAxis = axis;
				}
			}
			if (entryAxis < 0 || t0 < 0f)
			{
				return false;
			}
			distance = t0;
			return true;
		}

		/// <summary>Clips the parameter range [t0, t1] of o + t*d to min..max on one axis.</summary>
		static bool Slab(float o, float d, float min, float max, ref float t0, ref float t1)
		{
			if (d == 0f)
			{
				return o >= min && o <= max;
			}
			float near = (min - o) / d;
			float far = (max - o) / d;
			if (near > far)
			{
				float swap = near;
				near = far;
				far = swap;
			}
			if (near > t0)
			{
				t0 = near;
			}
			if (far < t1)
			{
				t1 = far;
			}
			return t0 <= t1;
		}
	}
}
