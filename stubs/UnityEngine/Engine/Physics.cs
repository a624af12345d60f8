// Stands in for Unity's physics: colliders, rigid bodies, joints and the character controller keep their settings; a character controller that moves gets the trigger messages of the trigger colliders it enters and leaves; a raycast along a Ray (mouse picking) hits the nearest enabled collider's box in the scene, the other Physics queries find nothing (there is no physics world).
using System;
using System.Collections.Generic;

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

		/// <summary>
		/// The trigger colliders this controller's box overlaps, for OnTriggerEnter/OnTriggerExit.
		/// </summary>
		private readonly List<Collider> _touching = new List<Collider>();

		public CollisionFlags Move(Vector3 motion)
		{
			transform.position = transform.position + motion;
			if (motion != Vector3.zero)
			{
				UpdateTriggers();
			}
			return CollisionFlags.None;
		}

		/// <summary>
		/// As Unity does for a moving character controller: when its box starts (stops) overlapping
		/// an enabled trigger collider of the active scene, both objects get OnTriggerEnter
		/// (OnTriggerExit) with the other's collider.
		/// </summary>
		private void UpdateTriggers()
		{
			List<Collider> now = new List<Collider>();
			Bounds mine = bounds;
			foreach (Collider col in (Collider[])EngineLoop.FindSceneObjects(typeof(Collider), false, null))
			{
				if (col.enabled && col.isTrigger && col.gameObject != gameObject && mine.Intersects(col.bounds))
				{
					now.Add(col);
				}
			}
			foreach (Collider col in now)
			{
				if (!_touching.Contains(col))
				{
					col.gameObject.SendMessage("OnTriggerEnter", this, SendMessageOptions.DontRequireReceiver);
					gameObject.SendMessage("OnTriggerEnter", col, SendMessageOptions.DontRequireReceiver);
				}
			}
			foreach (Collider col in _touching)
			{
				if (!now.Contains(col) && !col.destroyed)
				{
					col.gameObject.SendMessage("OnTriggerExit", this, SendMessageOptions.DontRequireReceiver);
					gameObject.SendMessage("OnTriggerExit", col, SendMessageOptions.DontRequireReceiver);
				}
			}
			_touching.Clear();
			_touching.AddRange(now);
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

		/// <summary>
		/// The nearest enabled collider of the active scene whose box the ray enters within
		/// maxDistance.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(ray, out hitInfo, maxDistance, -1);
		}

		/// <summary>
		/// As the ray version, among the colliders on the layers of the mask (NGUI's event camera
		/// picks with it).
		/// </summary>
		internal static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			float nearest = maxDistance;
			foreach (Collider col in (Collider[])EngineLoop.FindSceneObjects(typeof(Collider), false, null))
			{
				float distance;
				if (col.enabled && (layerMask & (1 << col.gameObject.layer)) != 0 && HitsBox(ray, col.bounds, out distance) && distance <= nearest)
				{
					nearest = distance;
					hitInfo.collider = col;
					hitInfo.point = ray.origin + ray.direction * distance;
				}
			}
			return hitInfo.collider != null;
		}

		/// <summary>
		/// Slab test: the distance along the ray where it enters the box. As in Unity, a box the ray
		/// starts inside is not hit.
		/// </summary>
		private static bool HitsBox(Ray ray, Bounds box, out float distance)
		{
			float enter = 0f;
			float exit = float.MaxValue;
			Vector3 min = box.min;
			Vector3 max = box.max;
			for (int axis = 0; axis < 3; axis++)
			{
				float o = Axis(ray.origin, axis);
				float d = Axis(ray.direction, axis);
				if (Math.Abs(d) < 1e-8f)
				{
					if (o < Axis(min, axis) || o > Axis(max, axis))
					{
						distance = 0f;
						return false;
					}
					continue;
				}
				float t1 = (Axis(min, axis) - o) / d;
				float t2 = (Axis(max, axis) - o) / d;
				enter = Math.Max(enter, Math.Min(t1, t2));
				exit = Math.Min(exit, Math.Max(t1, t2));
			}
			distance = enter;
			return enter > 0f && enter <= exit;
		}

		private static float Axis(Vector3 v, int axis)
		{
			return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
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
