/*
 * Reads a public instance value of any object by name through reflection, trying a readable
 * property before a field; the second overload reads a given property with the same checks, giving
 * null instead of throwing.
 */
using System;
using System.Reflection;

namespace Domain
{
	public static class DomainUtils
	{
		/// <summary>
		/// The value of a public property or field by name; null when the object has none.
		/// </summary>
		public static object GetObjectValue(this object obj, string name)
		{
			if (obj == null || string.IsNullOrEmpty(name))
			{
				return null;
			}
			Type type = obj.GetType();
			PropertyInfo prop = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
			// An indexer needs arguments, so one is skipped and the lookup falls through to a
			// field of that name.
			if (prop != null && prop.CanRead && prop.GetIndexParameters().Length == 0)
			{
				return prop.GetValue(obj, null);
			}
			FieldInfo field = type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
			if (field != null)
			{
				return field.GetValue(obj);
			}
			return null;
		}

		public static object GetObjectValue(this object obj, PropertyInfo prop)
		{
			if (obj == null || prop == null || !prop.CanRead || prop.GetIndexParameters().Length > 0)
			{
				return null;
			}
			return prop.GetValue(obj, null);
		}
	}
}
