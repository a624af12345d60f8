using System;
using System.Collections.Generic;
using System.Reflection;
using Domain;

namespace Services
{
	public class ReflectionService
	{
		private static Dictionary<Type, object> _dictionaries = new Dictionary<Type, object>();

		public ReflectionService()
		{
		}

		/// <summary>
		/// One instance of every concrete class in the loaded assemblies that implements both T and
		/// ISetupDictionary and has a parameterless constructor, keyed by its GetKey(). Built once
		/// per T and shared.
		/// </summary>
		public IDictionary<object, T> SetupDictionary<T>()
		{
			lock (_dictionaries)
			{
				object existing;
				if (_dictionaries.TryGetValue(typeof(T), out existing))
				{
					return (IDictionary<object, T>)existing;
				}

				Dictionary<object, T> dict = new Dictionary<object, T>();
				foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try
					{
						types = assembly.GetTypes();
					}
					catch (ReflectionTypeLoadException e)
					{
						types = e.Types;
					}
					foreach (Type type in types)
					{
						if (type == null || !type.IsClass || type.IsAbstract || type.ContainsGenericParameters)
						{
							continue;
						}
						if (!typeof(T).IsAssignableFrom(type) || !typeof(ISetupDictionary).IsAssignableFrom(type))
						{
							continue;
						}
						if (type.GetConstructor(Type.EmptyTypes) == null)
						{
							continue;
						}
						object obj = Activator.CreateInstance(type);
						object key = ((ISetupDictionary)obj).GetKey();
						if (key == null)
						{
							continue;
						}
						dict[key] = (T)obj;
					}
				}
				_dictionaries[typeof(T)] = dict;
				return dict;
			}
		}

		public object GetObjectValue(object obj, string name)
		{
			return DomainUtils.GetObjectValue(obj, name);
		}

		/// <summary>
		/// Sets a public property or field by name; does nothing when there is none or it is read-only.
		/// </summary>
		public void SetObjectValue(object obj, string name, object value)
		{
			if (obj == null || string.IsNullOrEmpty(name))
			{
				return;
			}
			Type type = obj.GetType();
			PropertyInfo prop = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
			if (prop != null && prop.CanWrite && prop.GetIndexParameters().Length == 0)
			{
				prop.SetValue(obj, value, null);
				return;
			}
			FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
			if (field != null && !field.IsInitOnly)
			{
				field.SetValue(obj, value);
			}
		}

		public bool IsGenericList(Type type)
		{
			if (type == null)
			{
				return false;
			}
			foreach (Type iface in type.GetInterfaces())
			{
				if (iface.IsGenericType && iface.GetGenericTypeDefinition() == typeof(IList<>))
				{
					return true;
				}
			}
			return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IList<>);
		}
	}
}
