// Stands in for UnityEngine.GameObject: a named node of the scene tree with a layer, an active flag and its components (the Transform first).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		private readonly Transform _transform;
		private int _layer;
		private bool _activeSelf = true;

		/// <summary>
		/// True for objects of the scene; false for assets (Resources placeholders), whose scripts do not run.
		/// </summary>
		internal bool inScene;

		/// <summary>
		/// Stands for a missing prefab: asked for a component it lacks, it supplies a blank one.
		/// </summary>
		internal bool placeholder;

		public bool isStatic { get; set; }

		/// <summary>
		/// Any string is accepted as a tag here, whereas Unity throws for a tag that is not defined
		/// in the project's tag list.
		/// </summary>
		public string tag { get; set; } = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, true)
		{
		}

		internal GameObject(string name, bool scene)
		{
			this.name = name;
			_transform = new Transform();
			_transform.go = this;
			components.Add(_transform);
			inScene = scene;
			if (scene)
			{
				EngineLoop.AddRoot(this);
			}
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public Transform transform
		{
			get { return _transform; }
		}

		/// <summary>
		/// Unity accepts layers 0 to 31; another value is refused with an error and the layer stays.
		/// </summary>
		public int layer
		{
			get { return _layer; }
			set
			{
				if (value < 0 || value > 31)
				{
					Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]");
					return;
				}
				_layer = value;
			}
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = _transform; t != null; t = t.parent)
				{
					if (!t.go._activeSelf)
					{
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// Active in the scene and not destroyed: its scripts get their messages.
		/// </summary>
		internal bool IsLive
		{
			get { return inScene && !destroyed && activeInHierarchy; }
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value)
			{
				return;
			}
			List<GameObject> before = EngineLoop.LiveSubtree(this);
			_activeSelf = value;
			EngineLoop.ApplyLiveChange(this, before);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent: " + componentType + " is not a component type");
				return null;
			}
			if (componentType == typeof(Transform))
			{
				return _transform;
			}
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type needed in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if (needed != null && GetComponent(needed) == null)
					{
						AddComponent(needed);
					}
				}
			}
			// No [DisallowMultipleComponent] check is made, so a second instance of such a script
			// is added. Unity refuses it and logs an error.
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.go = this;
			components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && inScene)
			{
				EngineLoop.Register(mb);
				if (IsLive)
				{
					mb.CallAwake();
					if (mb.enabled && !mb.destroyed)
					{
						mb.CallEnable();
					}
				}
			}
			return c;
		}

		public T GetComponent<T>()
		{
			Component c = GetComponent(typeof(T));
			return c is T ? (T)(object)c : default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					return c;
				}
			}
			if (placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !Resources.IsBaseComponentType(type))
			{
				return AddComponent(type);
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			CollectOwn(typeof(T), list);
			return list.ToArray();
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			CollectOwn(type, list);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>(false);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		/// <summary>
		/// Depth first, this object first; without includeInactive only objects active in the hierarchy count.
		/// </summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			if (includeInactive || activeInHierarchy)
			{
				CollectTree(this, typeof(T), list, includeInactive);
			}
			return list.ToArray();
		}

		private void CollectOwn<T>(Type type, List<T> list)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed)
				{
					list.Add((T)(object)c);
				}
			}
		}

		private static void CollectTree<T>(GameObject go, Type type, List<T> list, bool includeInactive)
		{
			go.CollectOwn(type, list);
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (includeInactive || child.go._activeSelf)
				{
					CollectTree(child.go, type, list, includeInactive);
				}
			}
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		/// <summary>
		/// Calls the method on every script of this object, enabled or not, as Unity does.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			// The object's own active state is not checked, so an inactive object still gets the
			// message. Unity sends no messages to inactive objects.
			foreach (Component c in components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.destroyed)
				{
					continue;
				}
				if (Messages.Send(mb, methodName, value, value != null))
				{
					received = true;
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		/// <summary>
		/// The first active object of the scene with that name; a name with '/' is a path from a root.
		/// </summary>
		public static GameObject Find(string name)
		{
			if (name == null)
			{
				return null;
			}
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject root in EngineLoop.Roots())
				{
					if (root.name != parts[0] || !root._activeSelf)
					{
						continue;
					}
					Transform t = root.transform;
					for (int i = 1; i < parts.Length && t != null; i++)
					{
						t = t.Find(parts[i]);
						if (t != null && !t.go._activeSelf)
						{
							t = null;
						}
					}
					if (t != null)
					{
						return t.go;
					}
				}
				return null;
			}
			foreach (GameObject root in EngineLoop.Roots())
			{
				GameObject found = FindActive(root, name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		private static GameObject FindActive(GameObject go, string name)
		{
			if (!go._activeSelf || go.destroyed)
			{
				return null;
			}
			if (go.name == name)
			{
				return go;
			}
			foreach (Transform child in go.transform.children)
			{
				GameObject found = FindActive(child.go, name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			// The mesh is blank in this stub. Unity fills a primitive with the built-in mesh of
			// its shape.
			go.AddComponent<MeshFilter>().sharedMesh = new Mesh();
			go.AddComponent<MeshRenderer>();
			switch (type)
			{
				case PrimitiveType.Sphere:
					go.AddComponent<SphereCollider>();
					break;
				case PrimitiveType.Capsule:
				case PrimitiveType.Cylinder:
					go.AddComponent<CapsuleCollider>();
					break;
				case PrimitiveType.Plane:
				case PrimitiveType.Quad:
					go.AddComponent<MeshCollider>();
					break;
				default:
					go.AddComponent<BoxCollider>();
					break;
			}
			return go;
		}
	}

	public enum PrimitiveType
	{
		Sphere = 0,
		Capsule = 1,
		Cylinder = 2,
		Cube = 3,
		Plane = 4,
		Quad = 5
	}
}
