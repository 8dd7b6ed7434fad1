// Stand-in for the Unity engine (UnityEngine): colliders, rigidbodies, collisions and Physics.Raycast. There is no
// physics simulation: bodies keep the values set on them; a raycast tests the colliders' bounds.
namespace UnityEngine
{
	/// <summary>
	/// Raycast keeps the nearest collider whose axis-aligned world bounds the ray enters, found by
	/// a slab test.
	/// </summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		// world bounds; zero size at the position for a plain collider
		public virtual Bounds bounds
		{
			get { return new Bounds(transform.position, Vector3.zero); }
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get { return Renderer.WorldBounds(transform, new Bounds(center, size)); }
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
	}

	public class Collision
	{
		public Collider collider;
		public Vector3 relativeVelocity;

		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
	}

	public enum ForceMode2D
	{
		Force = 0, Impulse = 1
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float mass = 1f;
		public float gravityScale = 1f;
		public bool isKinematic;
		public bool fixedAngle;

		public void AddForce(Vector2 force)
		{
			AddForce(force, ForceMode2D.Force);
		}

		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			// Velocity changes at once here, while Unity applies forces in the next physics step.
			velocity += (mode == ForceMode2D.Force ? force * Time.fixedDeltaTime : force) / mass;
		}
	}

	public class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Ray ray)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, float.PositiveInfinity, -1);
		}

		public static bool Raycast(Ray ray, float distance)
		{
			RaycastHit hit;
			return Raycast(ray, out hit, distance, -1);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			return Raycast(ray, out hitInfo, float.PositiveInfinity, -1);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			return Raycast(ray, out hitInfo, distance, -1);
		}

		// the nearest enabled collider on an active object (in the layer mask) whose bounds the ray crosses
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float best = float.PositiveInfinity;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
			{
				if (!c.enabled || ((1 << c.gameObject.layer) & layerMask) == 0)
				{
					continue;
				}
				float d;
				if (Cross(ray, c.bounds, out d) && d <= distance && d < best)
				{
					best = d;
					hitInfo.collider = c;
					hitInfo.distance = d;
					hitInfo.point = ray.GetPoint(d);
				}
			}
			return hitInfo.collider != null;
		}

		static bool Cross(Ray ray, Bounds b, out float distance)
		{
			float near = 0f;
			float far = float.PositiveInfinity;
			Vector3 o = ray.origin;
			Vector3 dir = ray.direction;
			Vector3 min = b.min;
			Vector3 max = b.max;
			distance = 0f;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(dir[i]) < 1e-8f)
				{
					if (o[i] < min[i] || o[i] > max[i])
					{
						return false;
					}
					continue;
				}
				float t1 = (min[i] - o[i]) / dir[i];
				float t2 = (max[i] - o[i]) / dir[i];
				near = Mathf.Max(near, Mathf.Min(t1, t2));
				far = Mathf.Min(far, Mathf.Max(t1, t2));
				if (near > far)
				{
					return false;
				}
			}
			// Near stays 0 when the origin is inside the bounds, so that collider is hit at
			// distance 0; Unity's raycast ignores a collider the ray starts inside.
			distance = near;
			return true;
		}
	}
}
