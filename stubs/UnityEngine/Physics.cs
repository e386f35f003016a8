// Stand-in for the Unity engine (not rebuilt): plain physics, every collider a sphere; rigidbodies moved
// by their velocity; plain navigation on flat, all-walkable ground.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();
		internal virtual Vector3 Center => transform.position;
		internal virtual float Radius => 0;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;
		internal override Vector3 Center => transform.TransformPoint(center);
		internal override float Radius
		{
			get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
		}
	}

	public class Rigidbody : Component
	{
		public float mass = 1, drag;
		public Vector3 velocity;
		public bool isKinematic;

		/// <summary>
		/// Velocity changes at once, and even on a body with isKinematic set; Unity applies forces
		/// at the next physics step and ignores them on kinematic bodies.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			float dt = Time.fixedDeltaTime;
			velocity += mode == ForceMode.Force ? force * (dt / mass) : mode == ForceMode.Acceleration ? force * dt
				: mode == ForceMode.Impulse ? force / mass : force;
		}
		public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.rotation * force, mode);
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
			Vector3 from = explosionPosition - Vector3.up * upwardsModifier, d = transform.position - from;
			float falloff = explosionRadius > 0 ? 1 - Mathf.Clamp01((transform.position - explosionPosition).magnitude / explosionRadius) : 1;
			AddForce(d.normalized * explosionForce * falloff, mode);
		}
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform => collider == null ? null : (collider.attachedRigidbody?.transform ?? collider.transform);
		public Rigidbody rigidbody => collider?.attachedRigidbody;
	}

	public class Collision
	{
		public Collider collider;
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
		public Rigidbody rigidbody => collider.attachedRigidbody;
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = ~0;
		static HashSet<(int, int)> touching = new HashSet<(int, int)>();

		static IEnumerable<Collider> Colliders(int layerMask) => Engine.objects
			.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0)
			.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && c);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = RaycastAll(origin, direction, maxDistance, layerMask).FirstOrDefault();
			return hitInfo.collider != null;
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			var hits = new List<RaycastHit>();
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero) return hits.ToArray();
			foreach (var c in Colliders(layerMask))
			{
				Vector3 oc = origin - c.Center;
				float r = c.Radius, b = Vector3.Dot(oc, dir), q = oc.sqrMagnitude - r * r;
				if (q <= 0 || b > 0 || b * b - q < 0) continue;
				float t = -b - (float)Math.Sqrt(b * b - q);
				if (t > maxDistance) continue;
				Vector3 p = origin + dir * t;
				hits.Add(new RaycastHit { point = p, normal = (p - c.Center).normalized, distance = t, collider = c });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers) =>
			Colliders(layerMask).Where(c => (c.Center - position).magnitude < radius + c.Radius).ToArray();

		// One physics step: bodies move by their velocity, then newly touching pairs are told.
		internal static void Step(float dt)
		{
			foreach (var rb in Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
				if (!rb.isKinematic)
				{
					rb.velocity *= 1 / (1 + rb.drag * dt);
					rb.transform.position += rb.velocity * dt;
				}
			var all = Colliders(AllLayers).ToList();
			var now = new HashSet<(int, int)>();
			var enter = new List<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (a.transform.root == b.transform.root || (a.Center - b.Center).magnitude >= a.Radius + b.Radius) continue;
					var key = (Math.Min(a.GetInstanceID(), b.GetInstanceID()), Math.Max(a.GetInstanceID(), b.GetInstanceID()));
					now.Add(key);
					if (!touching.Contains(key)) enter.Add((a, b));
				}
			touching = now;
			foreach (var (a, b) in enter)
			{
				bool trigger = a.isTrigger || b.isTrigger;
				Tell(a, b, trigger);
				Tell(b, a, trigger);
			}
		}

		static void Tell(Collider self, Collider other, bool trigger)
		{
			if (!self || !self.gameObject.activeInHierarchy || !other) return;
			var targets = new List<GameObject> { self.gameObject };
			var rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) targets.Add(rb.gameObject);
			foreach (var go in targets)
				foreach (var mb in go.components.OfType<MonoBehaviour>().Where(m => m.enabled && m.awoken).ToList())
					Engine.Send(mb, trigger ? "OnTriggerEnter" : "OnCollisionEnter",
						trigger ? (object)other : new Collision { collider = other });
		}
	}

	public struct NavMeshHit
	{
		public Vector3 position;
	}

	public static class NavMesh
	{
		public const int AllAreas = -1;
		/// <summary>
		/// Always succeeds at the source point. Unity returns the nearest NavMesh point within
		/// maxDistance, and false when there is none.
		/// </summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition };
			return true;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f, baseOffset;
		public Vector3 destination;
		bool moving;

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			return moving = true;
		}

		// Walks each enabled agent straight to its destination at its speed, over the flat ground.
		internal static void Step(float dt)
		{
			foreach (var agent in Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<NavMeshAgent>()).ToList())
			{
				if (!agent.enabled || !agent.moving) continue;
				Vector3 pos = agent.transform.position, to = new Vector3(agent.destination.x, pos.y, agent.destination.z);
				Vector3 d = to - pos;
				float step = agent.speed * dt;
				agent.transform.position = d.magnitude <= step ? to : pos + d.normalized * step;
				agent.moving = d.magnitude > step;
			}
		}
	}
}
