// Stands in for Unity's immediate-mode GUI (GUI, GUISkin, GUIStyle): nothing is drawn and no control is ever pressed; text fields give back the text they were given.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			return clientRect;
		}

		public static void BringWindowToFront(int windowID)
		{
		}

		public static void FocusWindow(int windowID)
		{
		}

		public static void DragWindow()
		{
		}

		public static void BeginGroup(Rect position)
		{
		}

		public static void EndGroup()
		{
		}

		public static void Box(Rect position, string text)
		{
		}

		public static bool Button(Rect position, string text)
		{
			return false;
		}

		public static string TextField(Rect position, string text)
		{
			return text;
		}

		public static string TextArea(Rect position, string text, GUIStyle style)
		{
			return text;
		}
	}

	public sealed class GUIStyle
	{
		public string name { get; set; }
	}

	public sealed class GUISkin : ScriptableObject
	{
		private readonly Dictionary<string, GUIStyle> _styles = new Dictionary<string, GUIStyle>();

		public GUIStyle FindStyle(string styleName)
		{
			GUIStyle style;
			if (!_styles.TryGetValue(styleName, out style))
			{
				style = new GUIStyle { name = styleName };
				_styles[styleName] = style;
			}
			return style;
		}
	}
}
