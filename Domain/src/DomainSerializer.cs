using System;
using System.Collections.Generic;
using Newtonsoft.Json;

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
	}
}
