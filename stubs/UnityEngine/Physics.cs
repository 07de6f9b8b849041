// Stand-in for the Unity engine: colliders by their bounds, ray casts, rigid bodies and contacts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		const float contactGap = 0.01f;

		internal static void Reset() { touching.Clear(); }

		static List<T> Live<T>() where T : Component
		{
			List<T> list = new List<T>();
			foreach (GameObject go in Engine.objects)
			{
				if (!go.activeInHierarchy) { continue; }
				foreach (Component c in go.components)
				{
					if (c is T t && !c.destroyed && (!(c is Collider col) || col.enabled)) { list.Add(t); }
				}
			}
			return list;
		}

		// The nearest hit on an enabled collider of an active object; a collider the ray starts inside is not hit.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float nearest = float.MaxValue;
			foreach (Collider c in Live<Collider>())
			{
				// Unity tests each collider's true shape, but this stub tests only the
				// axis-aligned world box around it. A capsule or a turned box is therefore hit on
				// that box's faces.
				Bounds b = c.bounds;
				if (b.Contains(ray.origin)) { continue; }
				float t = Enter(ray, b);
				if (t <= maxDistance && t < nearest)
				{
					nearest = t;
					hitInfo = new RaycastHit { point = ray.origin + ray.direction * t, collider = c };
				}
			}
			return hitInfo.collider != null;
		}

		static float Enter(Ray ray, Bounds b)
		{
			float tMin = 0, tMax = float.MaxValue;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] min = { b.min.x, b.min.y, b.min.z }, max = { b.max.x, b.max.y, b.max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < min[i] || o[i] > max[i]) { return float.MaxValue; }
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				tMin = Math.Max(tMin, Math.Min(t1, t2));
				tMax = Math.Min(tMax, Math.Max(t1, t2));
			}
			return tMin <= tMax ? tMin : float.MaxValue;
		}

		static bool Overlap(Bounds a, Bounds b, float gap)
		{
			return a.min.x < b.max.x + gap && b.min.x < a.max.x + gap && a.min.y < b.max.y + gap && b.min.y < a.max.y + gap && a.min.z < b.max.z + gap && b.min.z < a.max.z + gap;
		}

		// One physics step: bodies move, are pushed out of what they overlap, and new contacts are told.
		internal static void Step(float dt)
		{
			// Each collider's body, found once for the step.
			List<(Collider collider, Rigidbody body)> colliders = new List<(Collider, Rigidbody)>();
			foreach (Collider c in Live<Collider>())
			{
				// Triggers are left out of the step, so this stub never sends OnTriggerEnter,
				// unlike Unity. It also sends no OnCollisionStay or OnCollisionExit, and contacts
				// have no friction or bounce.
				if (!c.isTrigger) { colliders.Add((c, c.attachedRigidbody)); }
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach (Rigidbody body in Live<Rigidbody>())
			{
				if (body.isKinematic || body.destroyed || !body.gameObject.activeInHierarchy) { continue; }
				body.velocity = body.Constrained((body.velocity + gravity * dt) * (1 / (1 + body.drag * dt)), 2);
				body.angularVelocity = body.Constrained(body.angularVelocity * (1 / (1 + body.angularDrag * dt)), 16);
				Transform t = body.transform;
				t.position += body.velocity * dt;
				float speed = body.angularVelocity.magnitude;
				if (speed > 0) { t.rotation = Quaternion.AngleAxis(speed * dt * 57.29578f, body.angularVelocity) * t.rotation; }

				List<Collision> started = new List<Collision>();
				foreach ((Collider own, Rigidbody ownBody) in colliders)
				{
					if (ownBody != body) { continue; }
					foreach ((Collider other, Rigidbody otherBody) in colliders)
					{
						// Two non-kinematic bodies are skipped here, so they pass through each
						// other in this stub, where Unity would collide them.
						if (otherBody == body || (otherBody != null && !otherBody.isKinematic)) { continue; }
						Bounds a = own.bounds, b = other.bounds;
						if (!Overlap(a, b, contactGap)) { continue; }
						now.Add((own, other));
						if (Overlap(a, b, 0)) { PushOut(body, a, b); }
						if (!touching.Contains((own, other)))
						{
							Vector3 point = (Vector3.Max(a.min, b.min) + Vector3.Min(a.max, b.max)) / 2;
							started.Add(new Collision { collider = other, contacts = new[] { new ContactPoint { thisCollider = own, point = point } } });
						}
					}
				}
				foreach (Collision c in started)
				{
					// Only the moving body's objects get the message in this stub. In Unity the
					// object that was hit also receives OnCollisionEnter.
					Engine.SendMessage(body.gameObject, "OnCollisionEnter", c);
					GameObject own = c.contacts[0].thisCollider.gameObject;
					if (own != body.gameObject) { Engine.SendMessage(own, "OnCollisionEnter", c); }
				}
			}
			touching = now;
		}

		// Upward when the collider stands above the other's top, else along the shallowest axis; the
		// velocity into the other is removed.
		static void PushOut(Rigidbody body, Bounds a, Bounds b)
		{
			Vector3 push;
			if (a.center.y > b.max.y)
			{
				push = new Vector3(0, b.max.y - a.min.y, 0);
			}
			else
			{
				float px = Math.Min(a.max.x - b.min.x, b.max.x - a.min.x);
				float py = Math.Min(a.max.y - b.min.y, b.max.y - a.min.y);
				float pz = Math.Min(a.max.z - b.min.z, b.max.z - a.min.z);
				if (px <= py && px <= pz) { push = new Vector3(a.center.x < b.center.x ? -px : px, 0, 0); }
				else if (py <= pz) { push = new Vector3(0, a.center.y < b.center.y ? -py : py, 0); }
				else { push = new Vector3(0, 0, a.center.z < b.center.z ? -pz : pz); }
			}
			push = body.Constrained(push, 2);
			body.transform.position += push;
			Vector3 v = body.velocity;
			if (push.x * v.x < 0) { v.x = 0; }
			if (push.y * v.y < 0) { v.y = 0; }
			if (push.z * v.z < 0) { v.z = 0; }
			body.velocity = v;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;
		public Bounds bounds { get { return WorldBounds(); } }
		internal virtual Bounds WorldBounds() { return new Bounds(transform.position, transform.position); }

		internal Bounds Around(Vector3[] points)
		{
			Bounds b = new Bounds(points[0], points[0]);
			foreach (Vector3 p in points) { b.min = Vector3.Min(b.min, p); b.max = Vector3.Max(b.max, p); }
			return b;
		}

		// The body that moves this collider: its own, or the nearest parent's.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null) { return body; }
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1, 1, 1);

		internal override Bounds WorldBounds()
		{
			Vector3[] corners = new Vector3[8];
			for (int i = 0; i < 8; i++)
			{
				Vector3 local = center + new Vector3(((i & 1) - 0.5f) * size.x, ((i >> 1 & 1) - 0.5f) * size.y, ((i >> 2 & 1) - 0.5f) * size.z);
				corners[i] = transform.position + transform.rotation * local;
			}
			return Around(corners);
		}
	}

	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f;
		public float height = 2;

		// Upright along the object's y axis.
		internal override Bounds WorldBounds()
		{
			Vector3 half = transform.rotation * new Vector3(0, Math.Max(height / 2 - radius, 0), 0);
			Vector3 c = transform.position + transform.rotation * center;
			Bounds b = Around(new[] { c - half, c + half });
			Vector3 r = new Vector3(radius, radius, radius);
			return new Bounds(b.min - r, b.max + r);
		}
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		FreezePositionX = 2,
		FreezePositionZ = 8,
		FreezeRotationY = 32,
		FreezeRotation = 112
	}

	public enum ForceMode
	{
		Impulse = 1
	}

	public class Rigidbody : Component
	{
		public float mass = 1;
		// Per world axis, for AddTorque.
		public Vector3 inertiaTensor = new Vector3(1, 1, 1);
		public Vector3 velocity;
		// Radians per second.
		public Vector3 angularVelocity;
		bool kinematic;
		// A body made kinematic loses its motion.
		public bool isKinematic
		{
			get { return kinematic; }
			set
			{
				kinematic = value;
				if (value) { Sleep(); }
			}
		}
		public float drag;
		public float angularDrag;
		public RigidbodyConstraints constraints;

		public void AddForce(Vector3 force, ForceMode mode)
		{
			// The mode is ignored, and every call adds force / mass to the velocity, as Unity's
			// Impulse does. For example, a force of (0, 5, 0) on a mass of 2 adds 2.5 upward.
			if (!isKinematic) { velocity = Constrained(velocity + force / mass, 2); }
		}

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
			if (!isKinematic)
			{
				angularVelocity = Constrained(angularVelocity + new Vector3(torque.x / inertiaTensor.x, torque.y / inertiaTensor.y, torque.z / inertiaTensor.z), 16);
			}
		}

		public void Sleep()
		{
			velocity = Vector3.zero;
			angularVelocity = Vector3.zero;
		}

		// Zeroes the frozen axes; firstFlag is the x flag of positions (2) or rotations (16).
		internal Vector3 Constrained(Vector3 v, int firstFlag)
		{
			int c = (int)constraints;
			return new Vector3((c & firstFlag) != 0 ? 0 : v.x, (c & firstFlag * 2) != 0 ? 0 : v.y, (c & firstFlag * 4) != 0 ? 0 : v.z);
		}
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts;
		public Transform transform { get { return collider.transform; } }
	}

	public struct ContactPoint
	{
		public Collider thisCollider;
		public Vector3 point;
	}
}
