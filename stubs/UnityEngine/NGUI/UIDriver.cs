// Stands in for the person at the screen and NGUI's event camera: lists what the shown NGUI screens (active "UIRoot<Screen>" objects) show, and clicks, types, checks and selects on them as UICamera would deliver it. The player and the tests share it.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class UIDriver
{
	private const string RootPrefix = "UIRoot";

	/// <summary>
	/// The active screen roots of the scene, in scene order.
	/// </summary>
	public static List<GameObject> ShownScreens()
	{
		List<GameObject> screens = new List<GameObject>();
		foreach (GameObject root in EngineLoop.Roots())
		{
			CollectScreens(root, screens);
		}
		return screens;
	}

	private static void CollectScreens(GameObject go, List<GameObject> screens)
	{
		if (!go.activeSelf)
		{
			return;
		}
		if (go.name.StartsWith(RootPrefix) && go.GetComponent<UIRoot>() != null)
		{
			screens.Add(go);
			return;
		}
		foreach (Transform child in go.transform)
		{
			CollectScreens(child.gameObject, screens);
		}
	}

	public static GameObject FindScreen(string screen)
	{
		foreach (GameObject go in ShownScreens())
		{
			if (go.name == RootPrefix + screen)
			{
				return go;
			}
		}
		foreach (GameObject go in ShownScreens())
		{
			if (string.Equals(go.name, RootPrefix + screen, StringComparison.OrdinalIgnoreCase))
			{
				return go;
			}
		}
		return null;
	}

	/// <summary>
	/// Every shown screen with its labels, inputs, checkboxes, popup lists and buttons.
	/// </summary>
	public static string Describe()
	{
		StringBuilder sb = new StringBuilder();
		List<GameObject> screens = ShownScreens();
		if (screens.Count == 0)
		{
			sb.AppendLine("(no screen shown)");
		}
		foreach (GameObject screen in screens)
		{
			sb.Append(DescribeScreen(screen));
		}
		return sb.ToString();
	}

	public static string DescribeScreen(GameObject screen)
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("[" + screen.name.Substring(RootPrefix.Length) + "]");
		foreach (Transform child in screen.transform)
		{
			DescribeTree(child.gameObject, sb);
		}
		return sb.ToString();
	}

	private static void DescribeTree(GameObject go, StringBuilder sb)
	{
		if (!go.activeSelf)
		{
			return;
		}
		UIInput input = go.GetComponent<UIInput>();
		UICheckbox check = go.GetComponent<UICheckbox>();
		UIPopupList popup = go.GetComponent<UIPopupList>();
		Collider col = go.GetComponent<Collider>();
		if (input != null)
		{
			string value = input.text;
			if (value.Length == 0 && input.label != null && input.label.text != input.InitialText)
			{
				value = input.label.text;
			}
			string shown = input.isPassword ? new string('*', value.Length) : value;
			sb.AppendLine("  input " + go.name + ": \"" + shown + "\"" + (value.Length == 0 && !string.IsNullOrEmpty(input.InitialText) ? " (prompt: " + input.InitialText + ")" : string.Empty));
			return;
		}
		if (check != null)
		{
			sb.AppendLine("  checkbox " + go.name + ": " + (check.isChecked ? "[x]" : "[ ]") + Disabled(col));
			return;
		}
		if (popup != null)
		{
			sb.AppendLine("  popup " + go.name + ": " + popup.selection + " (" + string.Join(", ", popup.items) + ")");
			return;
		}
		if (col != null && go.GetComponent<MonoBehaviour>() != null)
		{
			UILabel caption = go.GetComponentInChildren<UILabel>();
			sb.AppendLine("  button " + go.name + ": " + (caption == null ? string.Empty : caption.text) + Disabled(col));
			return;
		}
		UILabel label = go.GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(label.text))
		{
			sb.AppendLine("  label " + go.name + ": " + label.text.Replace("\n", "\\n"));
		}
		foreach (Transform child in go.transform)
		{
			DescribeTree(child.gameObject, sb);
		}
	}

	private static string Disabled(Collider col)
	{
		return col != null && !col.enabled ? " (disabled)" : string.Empty;
	}

	/// <summary>
	/// The active object under the screen with that component whose name is the given one (exactly,
	/// then ignoring case, then as the start of the name, then anywhere in it).
	/// </summary>
	public static GameObject FindControl(GameObject screen, string name, Type componentType)
	{
		List<GameObject> found = new List<GameObject>();
		foreach (Component c in screen.GetComponentsInChildren<Component>())
		{
			if (componentType.IsInstanceOfType(c) && !found.Contains(c.gameObject))
			{
				found.Add(c.gameObject);
			}
		}
		Func<string, bool>[] rules =
		{
			n => n == name,
			n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase),
			n => n.StartsWith(name, StringComparison.OrdinalIgnoreCase),
			n => n.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0
		};
		foreach (Func<string, bool> rule in rules)
		{
			foreach (GameObject go in found)
			{
				if (rule(go.name))
				{
					return go;
				}
			}
		}
		return null;
	}

	private static GameObject Control(string screen, string name, Type type, string what, out string error)
	{
		error = null;
		GameObject root = FindScreen(screen);
		if (root == null)
		{
			error = "screen " + screen + " is not shown";
			return null;
		}
		GameObject go = FindControl(root, name, type);
		if (go == null)
		{
			error = "no " + what + " " + name + " on screen " + screen;
		}
		return go;
	}

	/// <summary>
	/// Presses and releases the button as NGUI's camera does (select, OnPress true, OnPress false,
	/// OnClick). Returns an error text, or null when clicked.
	/// </summary>
	public static string Click(string screen, string button)
	{
		string error;
		GameObject go = Control(screen, button, typeof(Collider), "button", out error);
		if (go == null)
		{
			return error;
		}
		if (!go.GetComponent<Collider>().enabled)
		{
			return "button " + go.name + " is disabled";
		}
		UICamera.selectedObject = go;
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return null;
	}

	/// <summary>
	/// Selects the input, puts the text in it and leaves it, as typing then moving on would.
	/// </summary>
	public static string Type(string screen, string inputName, string text)
	{
		string error;
		GameObject go = Control(screen, inputName, typeof(UIInput), "input", out error);
		if (go == null)
		{
			return error;
		}
		UICamera.selectedObject = go;
		go.GetComponent<UIInput>().text = text;
		UICamera.selectedObject = null;
		return null;
	}

	public static string Check(string screen, string checkbox, bool value)
	{
		string error;
		GameObject go = Control(screen, checkbox, typeof(UICheckbox), "checkbox", out error);
		if (go == null)
		{
			return error;
		}
		go.GetComponent<UICheckbox>().isChecked = value;
		return null;
	}

	public static string Select(string screen, string popupName, string item)
	{
		string error;
		GameObject go = Control(screen, popupName, typeof(UIPopupList), "popup list", out error);
		if (go == null)
		{
			return error;
		}
		UIPopupList popup = go.GetComponent<UIPopupList>();
		if (!popup.items.Contains(item))
		{
			return "popup list " + go.name + " has no item " + item;
		}
		popup.selection = item;
		return null;
	}

	/// <summary>
	/// The key goes down in one frame and up in the next.
	/// </summary>
	public static void PressKey(KeyCode key)
	{
		Input.PressKey(key);
		EngineLoop.RunFrame();
		Input.ReleaseKey(key);
		EngineLoop.RunFrame();
	}

	/// <summary>
	/// Runs frames until the shown screens stay the same for quietFrames frames with no level to
	/// load and no download running (waiting for downloads as they run), at most maxFrames.
	/// Returns the number of frames run.
	/// </summary>
	public static int Settle(int quietFrames = 300, int maxFrames = 7200)
	{
		string last = null;
		int quiet = 0;
		int frames = 0;
		while (frames < maxFrames)
		{
			if (EngineLoop.HasRunningOperations)
			{
				EngineLoop.WaitForOperations(100);
			}
			EngineLoop.RunFrame();
			frames++;
			string now = Describe();
			if (now == last && EngineLoop.PendingLevel == null && !EngineLoop.HasRunningOperations)
			{
				quiet++;
				if (quiet >= quietFrames)
				{
					break;
				}
			}
			else
			{
				quiet = 0;
				last = now;
			}
		}
		return frames;
	}
}
