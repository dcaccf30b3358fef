// Stand-in for Unity: colliders, Rigidbody, SpringJoint, Physics and LayerMask. Only as much
// geometry as the game's input needs: Raycast tests a ray against the enabled sphere, box and
// capsule colliders in the layer mask, and two colliders of which one is a trigger get
// OnTriggerEnter once when they come to overlap. A non-kinematic Rigidbody moves by its velocity
// once a frame (the forces added, gravity and drag first; frozen axes stay); no collisions or joints.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CollisionDetectionMode { Discrete = 0, Continuous = 1, ContinuousDynamic = 2 }
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14, FreezeAll = 126 }
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public struct RaycastHit
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Collider collider { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}

	public abstract partial class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center = Vector3.zero;

		public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }

		public abstract Bounds bounds { get; }

		// The distance along the ray to this collider, or a negative value when it misses.
		internal abstract float Intersect(Ray ray);

		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float distance = Intersect(ray);
			if (distance < 0f || distance > maxDistance) return false;
			hitInfo.collider = this;
			hitInfo.distance = distance;
			hitInfo.point = ray.GetPoint(distance);
			// Unity gives the surface normal at the hit point. Here the normal points from the
			// centre of the collider's bounds to the hit point, so on a box it is usually not
			// square to the face that was hit.
			hitInfo.normal = (hitInfo.point - bounds.center).normalized;
			return true;
		}

		protected float MaxScale
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
			}
		}

		internal static float IntersectSphere(Ray ray, Vector3 center, float radius)
		{
			Vector3 offset = ray.origin - center;
			float b = Vector3.Dot(offset, ray.direction);
			float c = Vector3.Dot(offset, offset) - radius * radius;
			// Unity's raycasts do not detect a collider when the ray starts inside it. Here a ray
			// starting inside or on the sphere hits at distance 0; for example, a ray from the
			// centre of a sphere of radius 1 returns 0.
			if (c <= 0f) return 0f;
			float discriminant = b * b - c;
			if (b > 0f || discriminant < 0f) return -1f;
			return -b - Mathf.Sqrt(discriminant);
		}
	}

	public partial class SphereCollider : Collider
	{
		public float radius = 0.5f;

		private Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

		public override Bounds bounds
		{
			get { float world_radius = radius * MaxScale; return new Bounds(WorldCenter, Vector3.one * world_radius * 2f); }
		}

		internal override float Intersect(Ray ray) { return IntersectSphere(ray, WorldCenter, radius * MaxScale); }
	}

	public partial class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Bounds result = new Bounds(transform.TransformPoint(center), Vector3.zero);
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1f : 1f, (i & 2) == 0 ? -1f : 1f, (i & 4) == 0 ? -1f : 1f));
					result.Encapsulate(transform.TransformPoint(corner));
				}
				return result;
			}
		}

		// Slab test in the box's own space.
		internal override float Intersect(Ray ray)
		{
			Matrix4x4 to_local = transform.worldToLocalMatrix;
			Vector3 origin = to_local.MultiplyPoint3x4(ray.origin) - center;
			Vector3 direction = to_local.MultiplyVector(ray.direction);
			Vector3 half = size * 0.5f;
			float near = float.NegativeInfinity;
			float far = float.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++)
			{
				if (Mathf.Abs(direction[axis]) < 1e-8f)
				{
					if (origin[axis] < -half[axis] || origin[axis] > half[axis]) return -1f;
					continue;
				}
				float t1 = (-half[axis] - origin[axis]) / direction[axis];
				float t2 = (half[axis] - origin[axis]) / direction[axis];
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
			}
			if (near > far || far < 0f) return -1f;
			// As with spheres, and unlike Unity, a ray that starts inside the box hits at distance
			// 0 here.
			float local_distance = Mathf.Max(near, 0f);
			Vector3 world_hit = transform.localToWorldMatrix.MultiplyPoint3x4(origin + center + direction * local_distance);
			return Vector3.Distance(ray.origin, world_hit);
		}
	}

	public partial class CapsuleCollider : Collider
	{
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		private void Segment(out Vector3 a, out Vector3 b, out float world_radius)
		{
			world_radius = radius * MaxScale;
			Vector3 axis = Vector3.zero;
			axis[direction] = Mathf.Max(0f, height * 0.5f - radius);
			a = transform.TransformPoint(center - axis);
			b = transform.TransformPoint(center + axis);
		}

		public override Bounds bounds
		{
			get
			{
				Vector3 a, b;
				float world_radius;
				Segment(out a, out b, out world_radius);
				Bounds result = new Bounds(a, Vector3.one * world_radius * 2f);
				result.Encapsulate(new Bounds(b, Vector3.one * world_radius * 2f));
				return result;
			}
		}

		// The nearest hit of the spheres swept along the capsule's segment.
		internal override float Intersect(Ray ray)
		{
			Vector3 a, b;
			float world_radius;
			Segment(out a, out b, out world_radius);
			float best = -1f;
			// Unity intersects the capsule exactly. Here it is tested as 17 spheres spaced evenly
			// along the segment, so a ray grazing the side can slip through the dips between
			// neighbouring spheres or meet the surface slightly late.
			const int steps = 16;
			for (int i = 0; i <= steps; i++)
			{
				float distance = IntersectSphere(ray, Vector3.Lerp(a, b, i / (float)steps), world_radius);
				if (distance >= 0f && (best < 0f || distance < best)) best = distance;
			}
			return best;
		}
	}

	public partial class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public RigidbodyConstraints constraints;
		public CollisionDetectionMode collisionDetectionMode;
		public bool detectCollisions = true;

		private Vector3 m_velocity_change;

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		// As in Unity, a force acts for one fixed time step.
		public void AddForce(Vector3 force, ForceMode mode)
		{
			switch (mode)
			{
				case ForceMode.Force: m_velocity_change += force * (Time.fixedDeltaTime / mass); break;
				case ForceMode.Acceleration: m_velocity_change += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: m_velocity_change += force / mass; break;
				default: m_velocity_change += force; break;
			}
		}

		internal void Move(float delta_time)
		{
			velocity += m_velocity_change;
			m_velocity_change = Vector3.zero;
			if (isKinematic) return;
			if (useGravity) velocity += Physics.gravity * delta_time;
			velocity *= Mathf.Clamp(1f - drag * delta_time, 0f, 1f);
			Vector3 move = velocity * delta_time;
			for (int axis = 0; axis < 3; axis++)
			{
				if (((int)constraints & (2 << axis)) != 0) move[axis] = 0f;
			}
			transform.position += move;
		}
		public void Sleep() { }
		public void WakeUp() { }
	}

	public partial class SpringJoint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor;
		public Vector3 connectedAnchor;
		public float spring = 2f;
		public float damper = 0.2f;
		public float minDistance;
		public float maxDistance;
	}

	public struct LayerMask
	{
		private static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Buble", "Enemy", "HitBox", "WetModel" };

		public int value;

		public static int NameToLayer(string layerName)
		{
			return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(s_names, layerName);
		}

		public static string LayerToName(int layer) { return layer >= 0 && layer < s_names.Length ? s_names[layer] : ""; }

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { LayerMask mask = new LayerMask(); mask.value = value; return mask; }
	}

	public static class Physics
	{
		private static HashSet<long> s_overlaps = new HashSet<long>();

		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		// One frame of rigid-body motion.
		internal static void MoveBodies(float delta_time)
		{
			foreach (GameObject game_object in Engine.AllSceneObjects())
			{
				if (!game_object.activeInHierarchy) continue;
				foreach (Rigidbody body in game_object.GetComponents<Rigidbody>()) body.Move(delta_time);
			}
		}

		private static List<Collider> EnabledColliders()
		{
			List<Collider> result = new List<Collider>();
			foreach (GameObject game_object in Engine.AllSceneObjects())
			{
				if (!game_object.activeInHierarchy) continue;
				foreach (Collider collider in game_object.GetComponents<Collider>())
				{
					if (collider.enabled) result.Add(collider);
				}
			}
			return result;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, float.PositiveInfinity, -5); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, -5); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider collider in EnabledColliders())
			{
				if ((layerMask & (1 << collider.gameObject.layer)) == 0) continue;
				RaycastHit hit;
				if (!collider.Raycast(ray, out hit, maxDistance)) continue;
				if (!found || hit.distance < hitInfo.distance) { hitInfo = hit; found = true; }
			}
			return found;
		}

		// Sends OnTriggerEnter to both sides of a pair that has come to overlap this frame.
		internal static void SendTriggers()
		{
			List<Collider> colliders = EnabledColliders();
			HashSet<long> overlaps = new HashSet<long>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i];
					Collider b = colliders[j];
					// Unity sends trigger messages only when one of the pair has a Rigidbody, but
					// here any pair with a trigger counts. Overlap is also judged on axis-aligned
					// bounds rather than the real shapes. This method sends neither OnTriggerStay
					// nor OnTriggerExit, both of which Unity also sends.
					if (!a.isTrigger && !b.isTrigger || a.gameObject == b.gameObject) continue;
					if (!a.bounds.Intersects(b.bounds)) continue;
					long key = ((long)Mathf.Min(a.GetInstanceID(), b.GetInstanceID()) << 32) | (uint)Mathf.Max(a.GetInstanceID(), b.GetInstanceID());
					overlaps.Add(key);
					if (s_overlaps.Contains(key)) continue;
					a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
					b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
				}
			}
			s_overlaps = overlaps;
		}
	}
}
