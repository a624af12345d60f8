// Stands in for Unity's message dispatch: finds a script's Awake/Update/OnClick/... by name, whatever its access, and calls it, logging a throw as Unity does instead of stopping the frame.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private static readonly Dictionary<string, MethodInfo> _cache = new Dictionary<string, MethodInfo>();

		/// <summary>
		/// The most derived method of that name taking argCount parameters (0 or 1). With one
		/// argument, its parameter must accept the value.
		/// </summary>
		internal static MethodInfo Find(Type type, string name, int argCount, object value)
		{
			string key = type.AssemblyQualifiedName + "|" + name + "|" + argCount + "|" + (value == null ? "null" : value.GetType().FullName);
			MethodInfo found;
			lock (_cache)
			{
				if (_cache.TryGetValue(key, out found))
				{
					return found;
				}
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(Flags))
				{
					if (mi.Name != name || mi.IsGenericMethodDefinition)
					{
						continue;
					}
					ParameterInfo[] ps = mi.GetParameters();
					if (ps.Length != argCount)
					{
						continue;
					}
					if (argCount == 1)
					{
						Type pt = ps[0].ParameterType;
						bool fits = value == null ? !pt.IsValueType || Nullable.GetUnderlyingType(pt) != null : pt.IsInstanceOfType(value);
						if (!fits)
						{
							continue;
						}
					}
					found = mi;
					break;
				}
				if (found != null)
				{
					break;
				}
			}
			lock (_cache)
			{
				_cache[key] = found;
			}
			return found;
		}

		internal static Action MakeCall(MonoBehaviour mb, string name)
		{
			MethodInfo mi = Find(mb.GetType(), name, 0, null);
			if (mi == null)
			{
				return null;
			}
			if (mi.ReturnType == typeof(void))
			{
				return (Action)Delegate.CreateDelegate(typeof(Action), mb, mi);
			}
			return () => mi.Invoke(mb, null);
		}

		internal static void Call(MonoBehaviour mb, string name)
		{
			CallWithResult(mb, name);
		}

		internal static object CallWithResult(MonoBehaviour mb, string name)
		{
			MethodInfo mi = Find(mb.GetType(), name, 0, null);
			if (mi == null)
			{
				return null;
			}
			return Invoke(mb, mi, null);
		}

		/// <summary>
		/// Sends to one script: a one-parameter method that accepts the value first, else a method
		/// without parameters. Returns whether the script had a receiver.
		/// </summary>
		internal static bool Send(MonoBehaviour mb, string name, object value, bool hasValue)
		{
			MethodInfo mi = null;
			if (hasValue)
			{
				mi = Find(mb.GetType(), name, 1, value);
				if (mi != null)
				{
					Invoke(mb, mi, new object[] { value });
					return true;
				}
			}
			mi = Find(mb.GetType(), name, 0, null);
			if (mi == null)
			{
				return false;
			}
			Invoke(mb, mi, null);
			return true;
		}

		internal static object Invoke(MonoBehaviour mb, MethodInfo mi, object[] args)
		{
			try
			{
				return mi.Invoke(mb, args);
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogException(ex.InnerException ?? ex);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
			return null;
		}

		internal static void Run(Action call)
		{
			try
			{
				call();
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogException(ex.InnerException ?? ex);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
			}
		}
	}
}
