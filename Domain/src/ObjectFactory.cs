using System;
using System.Collections.Generic;
using System.Reflection;

namespace Domain
{
	/// <summary>
	/// Instances keyed by the type they were injected under; the last Inject for a type wins.
	/// A concrete class that was never injected is created with its parameterless constructor on
	/// first request and kept; an interface or abstract class that was never injected gives null.
	/// </summary>
	public class ObjectFactory : IObjectFactory
	{
		private Dictionary<Type, object> _instances = new Dictionary<Type, object>();
		private List<Type> _order = new List<Type>();
		private object _lock = new object();

		public ObjectFactory()
		{
		}

		public T GetInstance<T>()
		{
			object obj = GetInstance(typeof(T));
			if (obj is T)
			{
				return (T)obj;
			}
			return default(T);
		}

		public object GetInstance(Type type)
		{
			if (type == null)
			{
				return null;
			}
			lock (_lock)
			{
				object obj;
				if (_instances.TryGetValue(type, out obj))
				{
					return obj;
				}
				if (!type.IsClass || type.IsAbstract || type.ContainsGenericParameters)
				{
					return null;
				}
				ConstructorInfo ctor = type.GetConstructor(Type.EmptyTypes);
				if (ctor == null)
				{
					return null;
				}
				obj = ctor.Invoke(null);
				// The constructor may have registered something under the same type meanwhile.
				object existing;
				if (_instances.TryGetValue(type, out existing))
				{
					return existing;
				}
				Set(type, obj);
				return obj;
			}
		}

		public void Inject<T>(T instance)
		{
			lock (_lock)
			{
				if (instance == null)
				{
					Remove(typeof(T));
					return;
				}
				Set(typeof(T), instance);
			}
		}

		public void Remove<T>()
		{
			lock (_lock)
			{
				Remove(typeof(T));
			}
		}

		/// <summary>
		/// Every registered instance, in the order their types were first registered.
		/// </summary>
		public IList<object> GetAllInstances()
		{
			lock (_lock)
			{
				List<object> list = new List<object>();
				foreach (Type t in _order)
				{
					list.Add(_instances[t]);
				}
				return list;
			}
		}

		private void Set(Type type, object obj)
		{
			if (!_instances.ContainsKey(type))
			{
				_order.Add(type);
			}
			_instances[type] = obj;
		}

		private void Remove(Type type)
		{
			if (_instances.Remove(type))
			{
				_order.Remove(type);
			}
		}
	}
}
