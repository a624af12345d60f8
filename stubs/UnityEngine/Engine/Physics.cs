// Stands in for Unity's physics: colliders, rigid bodies, joints and the character controller keep their settings, and Physics queries find nothing (there is no physics world).
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public bool isTrigger { get; set; }

		/// <summary>
		/// The collider's box in the world, from its center and size and the object's transform.
		/// </summary>
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 size = Vector3.Scale(LocalSize(), t.lossyScale);
				return new Bounds(t.TransformPoint(LocalCenter()), new Vector3(System.Math.Abs(size.x), System.Math.Abs(size.y), System.Math.Abs(size.z)));
			}
		}

		internal virtual Vector3 LocalCenter()
		{
			return Vector3.zero;
		}

		internal virtual Vector3 LocalSize()
		{
			return Vector3.zero;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }

		public Vector3 size { get; set; } = Vector3.one;

		internal override Vector3 LocalCenter()
		{
			return center;
		}

		internal override Vector3 LocalSize()
		{
			return size;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }

		public float radius { get; set; } = 0.5f;

		internal override Vector3 LocalCenter()
		{
			return center;
		}

		internal override Vector3 LocalSize()
		{
			return Vector3.one * (radius * 2f);
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }

		public float radius { get; set; } = 0.5f;

		public float height { get; set; } = 2f;

		internal override Vector3 LocalCenter()
		{
			return center;
		}

		internal override Vector3 LocalSize()
		{
			return new Vector3(radius * 2f, height, radius * 2f);
		}
	}

	public class MeshCollider : Collider
	{
	}

	/// <summary>
	/// Without a physics world, Move goes the whole way asked.
	/// </summary>
	public class CharacterController : Collider
	{
		public Vector3 center { get; set; }

		public float radius { get; set; } = 0.5f;

		public float height { get; set; } = 2f;

		public float slopeLimit { get; set; } = 45f;

		public float stepOffset { get; set; } = 0.3f;

		public CollisionFlags Move(Vector3 motion)
		{
			transform.position = transform.position + motion;
			return CollisionFlags.None;
		}

		internal override Vector3 LocalCenter()
		{
			return center;
		}

		internal override Vector3 LocalSize()
		{
			return new Vector3(radius * 2f, height, radius * 2f);
		}
	}

	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4
	}

	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }

		public bool useGravity { get; set; } = true;
	}

	public class HingeJoint : Component
	{
		public Rigidbody connectedBody { get; set; }
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
		{
			return false;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static void IgnoreCollision(Collider collider1, Collider collider2)
		{
		}
	}
}
