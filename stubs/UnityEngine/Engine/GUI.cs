// Stands in for Unity's immediate-mode GUI (GUI, GUISkin, GUIStyle): nothing is drawn. The windows a frame's OnGUI draws are kept with their controls (texts, text fields, buttons), so that they can be shown and used: text typed into a window's field (the fields are numbered in drawing order) comes back from that field the next time it is drawn, and a click on a window's button (by its text) makes that button return true once.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUI
	{
		public delegate void WindowFunction(int id);

		/// <summary>
		/// A control drawn in a window: "text" (box or text area), "field" (text field) or "button".
		/// </summary>
		public class Control
		{
			public string Kind;
			public string Name;
			public string Text;
		}

		public class DrawnWindow
		{
			public int Id;
			public string Title;
			public List<Control> Controls = new List<Control>();
		}

		private static List<DrawnWindow> _drawing = new List<DrawnWindow>();
		private static List<DrawnWindow> _shown = new List<DrawnWindow>();
		private static DrawnWindow _current;
		private static readonly Dictionary<string, string> _typed = new Dictionary<string, string>();
		private static readonly HashSet<string> _clicked = new HashSet<string>();

		/// <summary>
		/// The windows the last frame drew, in drawing order.
		/// </summary>
		public static List<DrawnWindow> Windows
		{
			get { return _shown; }
		}

		internal static void BeginFrame()
		{
			_drawing = new List<DrawnWindow>();
			_current = null;
		}

		internal static void EndFrame()
		{
			_shown = _drawing;
		}

		/// <summary>
		/// Clicks the button with this text in the window with this title when it is next drawn.
		/// False when the last frame drew no such button.
		/// </summary>
		public static bool Press(string title, string button)
		{
			if (Find(title, "button", button) == null)
			{
				return false;
			}
			_clicked.Add(title + "\n" + button);
			return true;
		}

		/// <summary>
		/// Puts the text into the window's field (named "TextField" and its number) when it is next
		/// drawn. False when the last frame drew no such field.
		/// </summary>
		public static bool Type(string title, string field, string text)
		{
			if (Find(title, "field", field) == null)
			{
				return false;
			}
			_typed[title + "\n" + field] = text;
			return true;
		}

		private static Control Find(string title, string kind, string name)
		{
			foreach (DrawnWindow w in _shown)
			{
				if (w.Title != title)
				{
					continue;
				}
				foreach (Control c in w.Controls)
				{
					if (c.Kind == kind && c.Name == name)
					{
						return c;
					}
				}
			}
			return null;
		}

		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
		{
			DrawnWindow w = new DrawnWindow() { Id = id, Title = text ?? string.Empty };
			_drawing.Add(w);
			DrawnWindow outer = _current;
			_current = w;
			try
			{
				func(id);
			}
			finally
			{
				_current = outer;
			}
			return clientRect;
		}

		private static void Add(string kind, string name, string text)
		{
			if (_current != null)
			{
				_current.Controls.Add(new Control() { Kind = kind, Name = name, Text = text ?? string.Empty });
			}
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
			if (!string.IsNullOrEmpty(text))
			{
				Add("text", null, text);
			}
		}

		public static bool Button(Rect position, string text)
		{
			Add("button", text, text);
			return _current != null && _clicked.Remove(_current.Title + "\n" + text);
		}

		public static string TextField(Rect position, string text)
		{
			if (_current == null)
			{
				return text;
			}
			int number = 1;
			foreach (Control c in _current.Controls)
			{
				if (c.Kind == "field")
				{
					number++;
				}
			}
			string name = "TextField" + number;
			string typed;
			if (_typed.TryGetValue(_current.Title + "\n" + name, out typed))
			{
				_typed.Remove(_current.Title + "\n" + name);
				text = typed;
			}
			Add("field", name, text);
			return text;
		}

		public static string TextArea(Rect position, string text, GUIStyle style)
		{
			Add("text", null, text);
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
