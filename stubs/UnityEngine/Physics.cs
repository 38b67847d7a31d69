// Stand-in for the Unity engine: rigid bodies, colliders and overlap messages (no solver).
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public float maxAngularVelocity = 7f;
		public bool useGravity = true;
		public bool isKinematic;
		public bool detectCollisions = true;
		public RigidbodyConstraints constraints;
		// Forces wait for the next physics step, as in Unity: velocity reads do not see them yet.
		Vector3 m_accel, m_deltaV, m_angAccel, m_deltaW;
		Vector3? m_movePosition;

		public bool freezeRotation
		{
			get { return (constraints & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation; }
			set { constraints = value ? constraints | RigidbodyConstraints.FreezeRotation : constraints & ~RigidbodyConstraints.FreezeRotation; }
		}

		static void Add(ref Vector3 accel, ref Vector3 deltaV, Vector3 f, ForceMode mode, float mass)
		{
			switch (mode)
			{
				case ForceMode.Force: accel += f / mass; break;
				case ForceMode.Acceleration: accel += f; break;
				case ForceMode.Impulse: deltaV += f / mass; break;
				default: deltaV += f; break;
			}
		}
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { Add(ref m_accel, ref m_deltaV, force, mode, mass); }
		// The inertia tensor is taken as the mass on every axis.
		public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { Add(ref m_angAccel, ref m_deltaW, torque, mode, mass); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { AddTorque(transform.rotation * torque, mode); }
		public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			// Direction and falloff are measured from the body's transform position here, and no
			// torque results. Unity measures from the point on the body's colliders nearest the
			// explosion and applies the force at that point.
			Vector3 l_dir = transform.position - (position - Vector3.up * upwardsModifier);
			float l_dist = l_dir.magnitude;
			if (radius > 0f && l_dist > radius) return;
			float l_falloff = radius > 0f ? 1f - l_dist / radius : 1f;
			AddForce((l_dist > 0f ? l_dir / l_dist : Vector3.up) * force * l_falloff, mode);
		}
		public void MovePosition(Vector3 position) { m_movePosition = position; }

		internal void Integrate(float dt)
		{
			Transform l_t = transform;
			if (m_movePosition.HasValue) { l_t.position = m_movePosition.Value; m_movePosition = null; }
			if (isKinematic) { m_accel = m_deltaV = m_angAccel = m_deltaW = Vector3.zero; return; }
			velocity += (m_accel + (useGravity ? Physics.gravity : Vector3.zero)) * dt + m_deltaV;
			angularVelocity += m_angAccel * dt + m_deltaW;
			m_accel = m_deltaV = m_angAccel = m_deltaW = Vector3.zero;
			velocity *= 1f / (1f + drag * dt);
			angularVelocity *= 1f / (1f + angularDrag * dt);
			if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
			var c = constraints;
			velocity = new Vector3((c & RigidbodyConstraints.FreezePositionX) != 0 ? 0f : velocity.x,
				(c & RigidbodyConstraints.FreezePositionY) != 0 ? 0f : velocity.y, (c & RigidbodyConstraints.FreezePositionZ) != 0 ? 0f : velocity.z);
			angularVelocity = new Vector3((c & RigidbodyConstraints.FreezeRotationX) != 0 ? 0f : angularVelocity.x,
				(c & RigidbodyConstraints.FreezeRotationY) != 0 ? 0f : angularVelocity.y, (c & RigidbodyConstraints.FreezeRotationZ) != 0 ? 0f : angularVelocity.z);
			l_t.position += velocity * dt;
			float l_w = angularVelocity.magnitude;
			if (l_w > 0f) l_t.rotation = Quaternion.AngleAxis(l_w * dt * Mathf.Rad2Deg, angularVelocity / l_w) * l_t.rotation;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		// World-space shape: a sphere (radius >= 0) or an axis-aligned box (radius < 0, half extents).
		internal virtual bool Shape(out Vector3 center, out Vector3 half, out float radius) { center = half = Vector3.zero; radius = 0f; return false; }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override bool Shape(out Vector3 c, out Vector3 half, out float r)
		{
			Vector3 s = transform.lossyScale;
			c = transform.TransformPoint(center);
			r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			half = new Vector3(r, r, r);
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override bool Shape(out Vector3 c, out Vector3 half, out float r)
		{
			Quaternion q = transform.rotation;
			Vector3 e = Vector3.Scale(size, transform.lossyScale) * 0.5f;
			Vector3 x = q * new Vector3(e.x, 0f, 0f), y = q * new Vector3(0f, e.y, 0f), z = q * new Vector3(0f, 0f, e.z);
			c = transform.TransformPoint(center);
			// A rotated box is tested as the axis-aligned box that encloses it. So near its
			// corners it can report contact where Unity's oriented box would not.
			half = new Vector3(Mathf.Abs(x.x) + Mathf.Abs(y.x) + Mathf.Abs(z.x), Mathf.Abs(x.y) + Mathf.Abs(y.y) + Mathf.Abs(z.y), Mathf.Abs(x.z) + Mathf.Abs(y.z) + Mathf.Abs(z.z));
			r = -1f;
			return true;
		}
	}

	// No joints are simulated; the ragdoll only sets these flags.
	public class CharacterJoint : Component
	{
		public bool enableProjection;
		public bool enablePreprocessing = true;
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
	}

	public class Collision
	{
		public Collider collider;
		public Rigidbody rigidbody;
		public ContactPoint[] contacts;
				public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		static Dictionary<(Collider, Collider), bool> s_touching = new Dictionary<(Collider, Collider), bool>();

		static bool Live(Collider c)
		{
			if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) return false;
			Rigidbody rb = c.attachedRigidbody;
			return rb == null || rb.detectCollisions;
		}

		static Vector3 Closest(Vector3 c, Vector3 half, float r, Vector3 p)
		{
			if (r >= 0f) { Vector3 d = p - c; return d.magnitude <= r ? p : c + d.normalized * r; }
			return new Vector3(Mathf.Clamp(p.x, c.x - half.x, c.x + half.x), Mathf.Clamp(p.y, c.y - half.y, c.y + half.y), Mathf.Clamp(p.z, c.z - half.z, c.z + half.z));
		}

		static bool Overlap(Collider a, Collider b, out Vector3 point, out Vector3 normal)
		{
			point = normal = Vector3.zero;
			if (!a.Shape(out Vector3 ca, out Vector3 ha, out float ra) || !b.Shape(out Vector3 cb, out Vector3 hb, out float rb)) return false;
			bool l_hit;
			if (ra >= 0f && rb >= 0f) l_hit = (ca - cb).magnitude <= ra + rb;
			else if (ra < 0f && rb < 0f)
				l_hit = Mathf.Abs(ca.x - cb.x) <= ha.x + hb.x && Mathf.Abs(ca.y - cb.y) <= ha.y + hb.y && Mathf.Abs(ca.z - cb.z) <= ha.z + hb.z;
			else if (ra >= 0f) l_hit = (Closest(cb, hb, rb, ca) - ca).magnitude <= ra;
			else l_hit = (Closest(ca, ha, ra, cb) - cb).magnitude <= rb;
			if (!l_hit) return false;
			// This stub reports one contact: the midpoint of each shape's closest point to the
			// other's center, with the normal along the line between the centers. Unity reports
			// the actual contact points and normals.
			point = (Closest(ca, ha, ra, cb) + Closest(cb, hb, rb, ca)) * 0.5f;
			normal = (ca - cb).normalized;
			return true;
		}

		internal static void Step(float dt)
		{
			if (dt <= 0f) return;
			var l_colliders = new List<Collider>();
			var l_bodies = new List<Rigidbody>();
			foreach (GameObject l_go in Engine.SceneObjects)
			{
				if (!l_go.activeInHierarchy) continue;
				foreach (Rigidbody l_rb in l_go.GetComponents<Rigidbody>()) l_rb.Integrate(dt);
				foreach (Collider l_c in l_go.GetComponents<Collider>()) if (Live(l_c)) { l_colliders.Add(l_c); l_bodies.Add(l_c.attachedRigidbody); }
			}

			var l_now = new Dictionary<(Collider, Collider), bool>();
			var l_events = new List<Action>();
			for (int i = 0; i < l_colliders.Count; i++)
				for (int j = i + 1; j < l_colliders.Count; j++)
				{
					Collider a = l_colliders[i], b = l_colliders[j];
					Rigidbody ra = l_bodies[i], rb = l_bodies[j];
					if ((ra == null && rb == null) || (ra != null && ra == rb)) continue;
					bool l_trigger = a.isTrigger || b.isTrigger;
					// Collision messages need a body that is not kinematic; trigger messages need any body.
					if (!l_trigger && (ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
					if (!Overlap(a, b, out Vector3 l_point, out Vector3 l_normal)) continue;
					var l_key = s_touching.ContainsKey((b, a)) ? (b, a) : (a, b);
					l_now[l_key] = l_trigger;
					string l_phase = s_touching.ContainsKey(l_key) ? "Stay" : "Enter";
					l_events.Add(() => Send(a, b, l_trigger, l_phase, l_point, l_normal));
				}
			// Like Unity, no Exit when a side was disabled, deactivated, destroyed or unloaded.
			var l_live = new HashSet<Collider>(l_colliders);
			foreach (var l_pair in s_touching)
				if (!l_now.ContainsKey(l_pair.Key) && l_live.Contains(l_pair.Key.Item1) && l_live.Contains(l_pair.Key.Item2))
				{
					var l_k = l_pair.Key;
					bool l_trigger = l_pair.Value;
					l_events.Add(() => Send(l_k.Item1, l_k.Item2, l_trigger, "Exit", Vector3.zero, Vector3.zero));
				}
			s_touching = l_now;
			foreach (Action l_e in l_events) l_e();
		}

		static void Send(Collider a, Collider b, bool trigger, string phase, Vector3 point, Vector3 normal)
		{
			SendTo(a, b, trigger, phase, point, normal);
			SendTo(b, a, trigger, phase, point, -normal);
		}

		static void SendTo(Collider self, Collider other, bool trigger, string phase, Vector3 point, Vector3 normal)
		{
			if (self == null || other == null) return;
			Rigidbody l_selfRb = self.attachedRigidbody, l_otherRb = other.attachedRigidbody;
			object l_arg = other;
			if (!trigger)
				l_arg = new Collision
				{
					collider = other, rigidbody = l_otherRb,
					contacts = new[] { new ContactPoint { point = point, normal = normal } }
				};
			string l_msg = (trigger ? "OnTrigger" : "OnCollision") + phase;
			self.gameObject.SendMessage(l_msg, l_arg, SendMessageOptions.DontRequireReceiver);
			if (l_selfRb != null && l_selfRb.gameObject != self.gameObject && l_selfRb.gameObject.activeInHierarchy)
				l_selfRb.gameObject.SendMessage(l_msg, l_arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
