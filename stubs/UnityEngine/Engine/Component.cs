// Stands in for UnityEngine.Component: something attached to a GameObject; lookups and messages go through its GameObject.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		/// <summary>
		/// Null only for a component never attached to an object; lookups then give null or empty
		/// arrays, and messages and tag sets are dropped, unlike Unity, where every component has a
		/// GameObject.
		/// </summary>
		internal GameObject go;

		public GameObject gameObject
		{
			get { return go; }
		}

		public Transform transform
		{
			get { return go == null ? null : go.transform; }
		}

		public override string name
		{
			get { return go == null ? base.name : go.name; }
			set
			{
				if (go == null)
				{
					base.name = value;
				}
				else
				{
					go.name = value;
				}
			}
		}

		public string tag
		{
			get { return go == null ? null : go.tag; }
			set
			{
				if (go != null)
				{
					go.tag = value;
				}
			}
		}

		public T GetComponent<T>()
		{
			return go == null ? default(T) : go.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return go == null ? null : go.GetComponent(type);
		}

		public T[] GetComponents<T>()
		{
			return go == null ? new T[0] : go.GetComponents<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return go == null ? default(T) : go.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>()
		{
			return go == null ? new T[0] : go.GetComponentsInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			return go == null ? new T[0] : go.GetComponentsInChildren<T>(includeInactive);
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

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (go != null)
			{
				go.SendMessage(methodName, value, options);
			}
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
