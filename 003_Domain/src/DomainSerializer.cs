using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Domain
{
	/// <summary>
	/// The one text format for copies, commands, results and stored objects: JSON with type names
	/// wherever the declared type differs from the object's type.
	/// </summary>
	public static class DomainSerializer
	{
		private static JsonSerializerSettings _settings = new JsonSerializerSettings()
		{
			TypeNameHandling = TypeNameHandling.Auto,
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
			SerializationBinder = new DomainTypeBinder(),
		};

		public static string Serialize(object obj)
		{
			// The root gets its type name too, so Deserialize(text, typeof(object)) gives it back.
			return JsonConvert.SerializeObject(obj, typeof(object), _settings);
		}

		public static T Deserialize<T>(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return default(T);
			}
			return JsonConvert.DeserializeObject<T>(text, _settings);
		}

		public static object Deserialize(string text, Type type)
		{
			if (string.IsNullOrEmpty(text))
			{
				return null;
			}
			return JsonConvert.DeserializeObject(text, type, _settings);
		}

		/// <summary>
		/// A deep copy with the same runtime type.
		/// </summary>
		public static object MakeCopy(object obj)
		{
			if (obj == null)
			{
				return null;
			}
			return JsonConvert.DeserializeObject(Serialize(obj), obj.GetType(), _settings);
		}

		/// <summary>
		/// Text from the network names the types to create: only the game's own types, plain
		/// values and generic collections of them are accepted.
		/// </summary>
		private class DomainTypeBinder : DefaultSerializationBinder
		{
			private static HashSet<string> _gameAssemblies = new HashSet<string>() { "Services", "Assembly-CSharp", "UnityEngine" };

			public override Type BindToType(string assemblyName, string typeName)
			{
				Type type = base.BindToType(assemblyName, typeName);
				if (!Allowed(type))
				{
					throw new JsonSerializationException("Type not allowed: " + typeName);
				}
				return type;
			}

			private static bool Allowed(Type type)
			{
				if (type == null)
				{
					return false;
				}
				if (type.IsArray)
				{
					return Allowed(type.GetElementType());
				}
				if (type.IsGenericType)
				{
					Type def = type.GetGenericTypeDefinition();
					if (def != typeof(Nullable<>) && def.Namespace != "System.Collections.Generic" && !_gameAssemblies.Contains(def.Assembly.GetName().Name))
					{
						return false;
					}
					foreach (Type arg in type.GetGenericArguments())
					{
						if (!Allowed(arg))
						{
							return false;
						}
					}
					return true;
				}
				if (_gameAssemblies.Contains(type.Assembly.GetName().Name))
				{
					return true;
				}
				return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
					|| type == typeof(TimeSpan) || type == typeof(Guid) || type == typeof(object);
			}
		}
	}
}
