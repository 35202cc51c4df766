// Stand-in for the Unity engine: box and sphere colliders, rigidbodies that only keep a velocity, and
// raycasts. There is no other physics simulation.
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;

		public void AddForceAtPosition(Vector3 force, Vector3 position)
		{
			// Ignores the position and adds no spin, and it changes velocity at once by force
			// times fixedDeltaTime over mass; Unity also applies torque about the center of mass
			// when the force is off center.
			velocity += force * (Time.fixedDeltaTime / mass);
		}
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public Vector3 center;

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					var body = t.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}

		public Bounds bounds { get { return WorldBox(transform, center, LocalSize); } }

		internal abstract Vector3 LocalSize { get; }

		// Distance along the ray to where it enters the collider; a ray that starts inside misses.
		internal abstract bool Hit(Ray ray, out float distance, out Vector3 normal);

		internal static Bounds WorldBox(Transform t, Vector3 center, Vector3 size)
		{
			var box = new Bounds(t.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++)
				box.Encapsulate(t.TransformPoint(center + new Vector3(
					(i & 1) == 0 ? -size.x / 2 : size.x / 2, (i & 2) == 0 ? -size.y / 2 : size.y / 2, (i & 4) == 0 ? -size.z / 2 : size.z / 2)));
			return box;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		internal override Vector3 LocalSize { get { return size; } }

		// A slab test in the box's own space; the ray parameter is the same in both spaces.
		internal override bool Hit(Ray ray, out float distance, out Vector3 normal)
		{
			Vector3 origin = transform.InverseTransformPoint(ray.origin);
			Vector3 dir = transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			int axis = 0;
			distance = 0f;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				float min = center[i] - size[i] / 2, max = center[i] + size[i] / 2;
				if (Mathf.Abs(dir[i]) < 1e-8f)
				{
					if (origin[i] < min || origin[i] > max) return false;
					continue;
				}
				float t1 = (min - origin[i]) / dir[i], t2 = (max - origin[i]) / dir[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > enter) { enter = t1; axis = i; }
				if (t2 < exit) exit = t2;
			}
			if (enter > exit || enter < 0f) return false;
			distance = enter;
			Vector3 local = Vector3.zero;
			local[axis] = dir[axis] > 0 ? -1f : 1f;
			normal = (transform.rotation * local).normalized;
			return true;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		internal override Vector3 LocalSize { get { return Vector3.one * (2 * radius); } }

		internal override bool Hit(Ray ray, out float distance, out Vector3 normal)
		{
			Vector3 scale = transform.lossyScale;
			float r = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
			Vector3 c = transform.TransformPoint(center);
			Vector3 toCenter = c - ray.origin;
			float along = Vector3.Dot(toCenter, ray.direction);
			float d2 = toCenter.sqrMagnitude - along * along;
			distance = along - Mathf.Sqrt(Mathf.Max(0f, r * r - d2));
			normal = Vector3.zero;
			if (d2 > r * r || toCenter.sqrMagnitude < r * r || distance < 0f) return false;
			normal = (ray.GetPoint(distance) - c).normalized;
			return true;
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~4;

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		}

		// The nearest hit among the enabled colliders of active scene objects on the mask's layers.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (GameObject go in Loop.Objects())
			{
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Collider c in go.components.OfType<Collider>())
				{
					float distance;
					Vector3 normal;
					if (c.enabled && c.Hit(ray, out distance, out normal) && distance <= maxDistance && (!found || distance < hitInfo.distance))
					{
						found = true;
						hitInfo = new RaycastHit { point = ray.GetPoint(distance), normal = normal, distance = distance, collider = c };
					}
				}
			}
			return found;
		}
	}
}
