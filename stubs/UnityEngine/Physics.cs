// Stand-in for the Unity engine (not Unity's code): plain physics and navigation. Bodies fall and
// move by their velocity and stop dead on the ground plane y = 0; colliders have world-axis bounds;
// overlaps send trigger and collision messages; there is no collision response and no layer matrix.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;
		public bool detectCollisions = true;
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
	}
	public class FixedJoint : Joint { }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		protected virtual Vector3 Center => Vector3.zero;
		protected virtual Vector3 Size => Vector3.one;

		/// <summary>World-axis bounds of the box from position, rotation and scale; empty where the collider is disabled.</summary>
		public Bounds bounds
		{
			get
			{
				if (!enabled) return new Bounds(transform.position, Vector3.zero);
				Vector3 half = Vector3.Scale(Size, transform.lossyScale) * 0.5f;
				Quaternion r = transform.rotation;
				Vector3 ax = r * new Vector3(half.x, 0, 0), ay = r * new Vector3(0, half.y, 0), az = r * new Vector3(0, 0, half.z);
				var extents = new Vector3(MathF.Abs(ax.x) + MathF.Abs(ay.x) + MathF.Abs(az.x), MathF.Abs(ax.y) + MathF.Abs(ay.y) + MathF.Abs(az.y), MathF.Abs(ax.z) + MathF.Abs(ay.z) + MathF.Abs(az.z));
				return new Bounds(transform.TransformPoint(Center), extents * 2);
			}
		}
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent) if (t.GetComponent<Rigidbody>() is Rigidbody body) return body;
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		protected override Vector3 Center => center;
		protected override Vector3 Size => size;
	}

	public class CharacterController : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;
		public Vector3 center = new Vector3(0, 1, 0);
		public bool isGrounded { get; private set; }
		public Vector3 velocity { get; private set; }
		protected override Vector3 Center => center;
		protected override Vector3 Size => new Vector3(radius * 2, height, radius * 2);

		/// <summary>Moves, never below y = 0.</summary>
		public void Move(Vector3 motion)
		{
			Vector3 from = transform.position, to = from + motion;
			isGrounded = to.y <= 0;
			if (to.y < 0) to.y = 0;
			transform.position = to;
			velocity = (to - from) / Time.deltaTime;
		}
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts;
	}

	public static class Physics
	{
		public static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static HashSet<(Collider, Collider)> sPairs = new HashSet<(Collider, Collider)>();

		/// <summary>One step: bodies and agents move, then overlaps that begin or end send their messages.</summary>
		internal static void Step()
		{
			float dt = Time.deltaTime;
			foreach (Rigidbody body in Engine.Live<Rigidbody>().Where(b => !b.isKinematic))
			{
				if (body.useGravity) body.velocity += gravity * dt;
				Vector3 p = body.transform.position + body.velocity * dt;
				if (p.y < 0)
				{
					p.y = 0;
					body.velocity = Vector3.zero;
				}
				body.transform.position = p;
			}
			foreach (NavMeshAgent agent in Engine.Live<NavMeshAgent>()) agent.Step(dt);

			Collider[] colliders = Engine.Live<Collider>().Where(c => c.enabled && (c.attachedRigidbody?.detectCollisions ?? true)).ToArray();
			var taking = new HashSet<Collider>(colliders);
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Length; i++)
			{
				for (int j = i + 1; j < colliders.Length; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (a.gameObject == b.gameObject || !a.bounds.Intersects(b.bounds)) continue;
					now.Add((a, b));
					if (sPairs.Contains((a, b))) continue;
					if (a.isTrigger || b.isTrigger)
					{
						Engine.SendToObject(a.gameObject, "OnTriggerEnter", b);
						Engine.SendToObject(b.gameObject, "OnTriggerEnter", a);
					}
					else if (Moving(a) || Moving(b))
					{
						Engine.SendToObject(a.gameObject, "OnCollisionEnter", Hit(a, b));
						Engine.SendToObject(b.gameObject, "OnCollisionEnter", Hit(b, a));
					}
				}
			}
			foreach (var (a, b) in sPairs)
			{
				if (now.Contains((a, b)) || !(a.isTrigger || b.isTrigger) || !taking.Contains(a) || !taking.Contains(b)) continue;
				Engine.SendToObject(a.gameObject, "OnTriggerExit", b);
				Engine.SendToObject(b.gameObject, "OnTriggerExit", a);
			}
			sPairs = now;
		}

		static bool Moving(Collider c) => c.attachedRigidbody is Rigidbody body && !body.isKinematic && body.velocity != Vector3.zero;

		/// <summary>What <paramref name="self"/> is told: the other collider, the relative velocity and one contact at the centre of the overlap.</summary>
		static Collision Hit(Collider self, Collider other)
		{
			Bounds a = self.bounds, b = other.bounds;
			Vector3 point = (Vector3.Max(a.min, b.min) + Vector3.Min(a.max, b.max)) * 0.5f;
			Vector3 mine = self.attachedRigidbody?.velocity ?? Vector3.zero, theirs = other.attachedRigidbody?.velocity ?? Vector3.zero;
			return new Collision { collider = other, relativeVelocity = theirs - mine, contacts = new[] { new ContactPoint { point = point } } };
		}
	}

	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }
	public class NavMeshPath
	{
		public NavMeshPathStatus status = NavMeshPathStatus.PathInvalid;
	}

	/// <summary>The whole ground plane is walkable: the agent walks straight to its destination at its speed while enabled.</summary>
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		Vector3? mDestination;

		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
		{
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}
		public bool SetDestination(Vector3 target)
		{
			mDestination = target;
			return true;
		}
		internal void Step(float dt)
		{
			if (!enabled || mDestination == null) return;
			Vector3 to = mDestination.Value - transform.position;
			to.y = 0;
			float step = speed * dt;
			if (to.magnitude <= step)
			{
				transform.position += to;
				return;
			}
			transform.position += to.normalized * step;
			transform.rotation = Quaternion.LookRotation(to, Vector3.up);
		}
	}
}
