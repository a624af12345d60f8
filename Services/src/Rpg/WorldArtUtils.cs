using System;
using System.Reflection;
using Domain;
using Domain.Rpg;

namespace Services.Rpg
{
	/// <summary>
	/// Helpers for the art objects that show things in a zone.
	/// </summary>
	public static class WorldArtUtils
	{
		/// <summary>
		/// The component of type T the scene object carries (through its GetComponent(Type)), or
		/// null when it has none or is no scene object.
		/// </summary>
		public static T GetComponent<T>(object art) where T : class
		{
			if (art == null)
			{
				return null;
			}
			T direct = art as T;
			if (direct != null)
			{
				return direct;
			}
			MethodInfo getComponent = art.GetType().GetMethod("GetComponent", BindingFlags.Public | BindingFlags.Instance, null, new Type[] { typeof(Type) }, null);
			if (getComponent == null)
			{
				return null;
			}
			return getComponent.Invoke(art, new object[] { typeof(T) }) as T;
		}

		/// <summary>
		/// True when the object is missing or is an engine object already destroyed (which still
		/// exists as a reference but says it equals null).
		/// </summary>
		public static bool IsGone(object obj)
		{
			return obj == null || obj.Equals(null);
		}

		/// <summary>
		/// Starts or stops the world object's updates (the server's way to show or hide it).
		/// </summary>
		public static void SetUpdates<T>(GameState gs, IWorldArtObject<T> wo, bool active)
		{
			if (wo == null)
			{
				return;
			}
			if (active)
			{
				wo.StartUpdates(gs);
			}
			else
			{
				wo.StopUpdates(gs);
			}
		}
	}
}
