// Stands in for UnityEngine.Object: the base of every engine object, with Unity's "destroyed equals null" comparison, Destroy and Instantiate.
using System;

namespace UnityEngine
{
	public class Object
	{
		private string _name = string.Empty;

		internal bool destroyed;
		internal bool destroyQueued;

		public HideFlags hideFlags { get; set; }

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		public override string ToString()
		{
			return name + " (" + GetType().Name + ")";
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		private static bool IsAlive(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return IsAlive(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null);
			bool bNull = ReferenceEquals(b, null);
			if (aNull && bNull)
			{
				return true;
			}
			if (bNull)
			{
				return !IsAlive(a);
			}
			if (aNull)
			{
				return !IsAlive(b);
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		internal Object ShallowCopy()
		{
			return (Object)MemberwiseClone();
		}

		/// <summary>
		/// The copy Instantiate makes of an asset (a material, a texture, ...).
		/// </summary>
		internal virtual Object CopyForInstantiate()
		{
			return ShallowCopy();
		}

		/// <summary>
		/// Destruction happens at the end of the current frame, as in Unity.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (!IsAlive(obj) || obj.destroyQueued)
			{
				return;
			}
			EngineLoop.QueueDestroy(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (!IsAlive(obj))
			{
				return;
			}
			EngineLoop.DestroyNow(obj);
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, null);
		}
	}

	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSaveInEditor = 4,
		NotEditable = 8,
		DontSaveInBuild = 16,
		DontUnloadUnusedAsset = 32,
		DontSave = 52,
		HideAndDontSave = 61
	}
}
