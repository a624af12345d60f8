// Stands in for UnityEngine.Input: keys and mouse buttons pressed and released by the player (or a test), seen by the scripts frame by frame (down, held, up); the held left button is also the one touch.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private struct Change
		{
			public KeyCode key;
			public bool press;
		}

		private static readonly List<Change> _pending = new List<Change>();
		private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();

		private static Vector3 _lastMouse;
		private static Vector3 _mouseDelta;

		public static Vector3 mousePosition { get; set; }

		/// <summary>
		/// The player has no touch screen: the left mouse button held down is the one finger on it.
		/// </summary>
		public static int touchCount
		{
			get { return GetMouseButton(0) ? 1 : 0; }
		}

		public static Touch[] touches
		{
			get { return GetMouseButton(0) ? new Touch[] { new Touch { position = mousePosition } } : new Touch[0]; }
		}

		/// <summary>
		/// "Mouse X" and "Mouse Y" follow the mouse moves fed between frames; the scroll wheel is
		/// never turned.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			switch (axisName)
			{
				case "Mouse X":
					return _mouseDelta.x * 0.1f;
				case "Mouse Y":
					return _mouseDelta.y * 0.1f;
				case "Mouse ScrollWheel":
					return 0f;
				default:
					throw new ArgumentException("Input Axis " + axisName + " is not setup.");
			}
		}

		public static bool GetKey(KeyCode key)
		{
			return _held.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return _down.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return _up.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return _held.Contains(KeyCode.Mouse0 + button);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return _down.Contains(KeyCode.Mouse0 + button);
		}

		public static bool GetMouseButtonUp(int button)
		{
			return _up.Contains(KeyCode.Mouse0 + button);
		}

		/// <summary>
		/// The key goes down at the next frame and stays held until released.
		/// </summary>
		public static void PressKey(KeyCode key)
		{
			_pending.Add(new Change { key = key, press = true });
		}

		public static void ReleaseKey(KeyCode key)
		{
			_pending.Add(new Change { key = key, press = false });
		}

		public static void PressMouseButton(int button)
		{
			PressKey(KeyCode.Mouse0 + button);
		}

		public static void ReleaseMouseButton(int button)
		{
			ReleaseKey(KeyCode.Mouse0 + button);
		}

		/// <summary>
		/// Applies the changes fed since the last frame; a second change of the same key waits for
		/// the next frame, so a press and release are seen in two frames.
		/// </summary>
		internal static void BeginFrame()
		{
			_mouseDelta = mousePosition - _lastMouse;
			_lastMouse = mousePosition;
			_down.Clear();
			_up.Clear();
			HashSet<KeyCode> changed = new HashSet<KeyCode>();
			int used = 0;
			foreach (Change c in _pending)
			{
				if (changed.Contains(c.key))
				{
					break;
				}
				changed.Add(c.key);
				used++;
				if (c.press && _held.Add(c.key))
				{
					_down.Add(c.key);
				}
				else if (!c.press && _held.Remove(c.key))
				{
					_up.Add(c.key);
				}
			}
			_pending.RemoveRange(0, used);
		}

		internal static void Reset()
		{
			_pending.Clear();
			_held.Clear();
			_down.Clear();
			_up.Clear();
			mousePosition = Vector3.zero;
			_lastMouse = Vector3.zero;
			_mouseDelta = Vector3.zero;
		}
	}

	public struct Touch
	{
		public Vector2 position;
	}
}
