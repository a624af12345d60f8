// Stands in for the person at the screen and NGUI's event camera: lists what the shown NGUI screens (active "UIRoot<Screen>" objects) and the immediate-mode GUI windows show and where the scene's pressable objects are, clicks, types, checks and selects on the screens as UICamera would deliver it (and on the windows), and drags with the mouse. The player and the tests share it.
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
	/// Every shown screen with its labels, inputs (the one with the keyboard focus marked), checkboxes,
	/// popup lists and buttons (a list row marked where the list's highlight lies); then the windows
	/// the immediate-mode GUI drew in the last frame, with their texts (a line each), text fields
	/// and buttons.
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
		foreach (GUI.DrawnWindow w in GUI.Windows)
		{
			sb.AppendLine("[Window " + w.Title + "]");
			foreach (GUI.Control c in w.Controls)
			{
				if (c.Kind == "text")
				{
					foreach (string line in c.Text.Split('\n'))
					{
						if (line.Length > 0)
						{
							sb.AppendLine("  text: " + line);
						}
					}
				}
				else if (c.Kind == "field")
				{
					sb.AppendLine("  field " + c.Name + ": " + c.Text);
				}
				else
				{
					sb.AppendLine("  button " + c.Name);
				}
			}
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
		// A copy of a blank prefab (missing art, e.g. a horse shown on a screen) is named, not
		// asked for widgets, which a blank prefab would make on request.
		if (go.placeholder)
		{
			sb.AppendLine("  model " + go.name);
			return;
		}
		UIInput input = go.GetComponent<UIInput>();
		UICheckbox check = go.GetComponent<UICheckbox>();
		UIPopupList popup = go.GetComponent<UIPopupList>();
		Collider col = go.GetComponent<Collider>();
		if (input != null)
		{
			// The label is what shows (and what the game reads back); the game may set it directly.
			string value = input.text;
			if (input.label != null)
			{
				value = input.label.text == input.InitialText ? string.Empty : input.label.text;
			}
			string shown = input.isPassword ? new string('*', value.Length) : value;
			sb.AppendLine("  input " + go.name + ": \"" + shown + "\"" + (value.Length == 0 && !string.IsNullOrEmpty(input.InitialText) ? " (prompt: " + input.InitialText + ")" : string.Empty) + (input.selected ? " (focused)" : string.Empty));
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
			sb.AppendLine("  button " + go.name + ": " + (caption == null ? string.Empty : caption.text) + Disabled(col) + (Highlighted(go) ? " (selected)" : string.Empty));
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

	/// <summary>
	/// True when a list's highlight bar (an active sibling "...SelectedBG") lies on this row.
	/// </summary>
	private static bool Highlighted(GameObject row)
	{
		Transform parent = row.transform.parent;
		if (parent == null)
		{
			return false;
		}
		foreach (Transform sibling in parent)
		{
			if (sibling.gameObject.activeSelf && sibling.name.EndsWith("SelectedBG") && sibling.localPosition.y == row.transform.localPosition.y)
			{
				return true;
			}
		}
		return false;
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
	/// OnClick); with no such screen, clicks the button of that text in the immediate-mode window of
	/// that title. Returns an error text, or null when clicked.
	/// </summary>
	public static string Click(string screen, string button)
	{
		if (FindScreen(screen) == null && GUI.Press(screen, button))
		{
			return null;
		}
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
	/// Selects the input, puts the text in it and leaves it, as typing then moving on would; with no
	/// such screen, types into the text field of that name in the immediate-mode window of that title.
	/// </summary>
	public static string Type(string screen, string inputName, string text)
	{
		if (FindScreen(screen) == null && GUI.Type(screen, inputName, text))
		{
			return null;
		}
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

	private static readonly Dictionary<TextMesh, string> _textsSeen = new Dictionary<TextMesh, string>();
	private static readonly List<string> _textsShown = new List<string>();

	/// <summary>
	/// Notes the texts that came up on the scene's text meshes (the active direct children of the
	/// active "&lt;Layer&gt;Cont" containers, such as the overlay messages) since the last look, each
	/// once however many copies show it; gives the texts showing now.
	/// </summary>
	public static string NoteSceneTexts()
	{
		StringBuilder now = new StringBuilder();
		foreach (GameObject root in EngineLoop.Roots())
		{
			if (!root.activeSelf || !root.name.EndsWith("Cont"))
			{
				continue;
			}
			List<string> cameUp = new List<string>();
			foreach (Transform child in root.transform)
			{
				TextMesh mesh = child.gameObject.activeSelf ? child.gameObject.GetComponent<TextMesh>() : null;
				if (mesh == null)
				{
					continue;
				}
				string text = (mesh.text ?? string.Empty).Replace("\n", " ");
				string last;
				if (!_textsSeen.TryGetValue(mesh, out last) || last != text)
				{
					_textsSeen[mesh] = text;
					if (text.Length > 0 && !cameUp.Contains(text))
					{
						cameUp.Add(text);
						_textsShown.Add(text);
					}
				}
				now.Append(text).Append('|');
			}
		}
		return now.ToString();
	}

	/// <summary>
	/// The texts noted as they came up since the last call, in order.
	/// </summary>
	public static List<string> TakeShownTexts()
	{
		List<string> list = new List<string>(_textsShown);
		_textsShown.Clear();
		return list;
	}

	/// <summary>
	/// The pressable objects of the scene outside the NGUI screens (active children carrying a
	/// collider of the active "&lt;Layer&gt;Cont" containers, and the creatures and the items lying
	/// in a 3D world, the active children carrying a collider of "MonsterRoot" and "ItemRoot" that
	/// show on the screen) with their screen position and the texts shown on them, and the images
	/// the tutorial shows over the game (active children of "TutorialCont", its arrows) with
	/// theirs; empty when there are none.
	/// </summary>
	public static string DescribeScene()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject root in EngineLoop.Roots())
		{
			bool world = root.name == "MonsterRoot" || root.name == "ItemRoot";
			if (!root.activeSelf || (!root.name.EndsWith("Cont") && !world))
			{
				continue;
			}
			foreach (Transform child in root.transform)
			{
				GameObject go = child.gameObject;
				Vector3 pos;
				if (root.name == "TutorialCont" && go.activeSelf && go.GetComponent<Renderer>() != null && ScreenPoint(go, out pos))
				{
					sb.AppendLine("  tutorial image at " + Mathf.RoundToInt(pos.x) + "," + Mathf.RoundToInt(pos.y));
					continue;
				}
				if (go.activeSelf && go.GetComponent<Collider>() != null && ScreenPoint(go, out pos)
					&& (!world || (pos.z > 0f && pos.x >= 0f && pos.x <= Screen.width && pos.y >= 0f && pos.y <= Screen.height)))
				{
					List<string> texts = new List<string>();
					foreach (TextMesh mesh in go.GetComponentsInChildren<TextMesh>())
					{
						if (!string.IsNullOrEmpty(mesh.text) && !texts.Contains(mesh.text))
						{
							texts.Add(mesh.text);
						}
					}
					string where = world ? " (stands at " + Mathf.RoundToInt(go.transform.position.x) + "," + Mathf.RoundToInt(go.transform.position.z) + ")" : string.Empty;
					sb.AppendLine("  " + go.name + " at " + Mathf.RoundToInt(pos.x) + "," + Mathf.RoundToInt(pos.y) + where + (texts.Count > 0 ? ": " + string.Join(" ", texts) : string.Empty));
				}
			}
		}
		return sb.Length == 0 ? string.Empty : "[Scene]\n" + sb.ToString();
	}

	/// <summary>
	/// Where the object shows on the screen (pixels from the bottom left), through an enabled camera
	/// that draws its layer.
	/// </summary>
	public static bool ScreenPoint(GameObject go, out Vector3 pos)
	{
		pos = Vector3.zero;
		foreach (Camera cam in (Camera[])EngineLoop.FindSceneObjects(typeof(Camera), false, null))
		{
			if (cam.enabled && (cam.cullingMask & (1 << go.layer)) != 0)
			{
				pos = cam.WorldToScreenPoint(go.transform.position);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Presses the left mouse button on a point, moves the mouse to another in steps, a frame each,
	/// and releases it there. A point is "x,y" in pixels from the bottom left, or the name of an
	/// active scene object (where it shows). An NGUI object under the starting point gets OnPress
	/// true as the button goes down and OnPress false as it goes up, as UICamera sends them.
	/// Returns an error text, or null when dragged.
	/// </summary>
	public static string Drag(string from, string to, int steps = 10)
	{
		string error;
		Vector3 start = ParsePoint(from, out error);
		if (error != null)
		{
			return error;
		}
		Vector3 end = ParsePoint(to, out error);
		if (error != null)
		{
			return error;
		}
		Input.mousePosition = start;
		Input.PressMouseButton(0);
		GameObject pressed = UIObjectAt(start);
		if (pressed != null)
		{
			pressed.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		}
		EngineLoop.RunFrame();
		NoteSceneTexts();
		for (int i = 1; i <= steps; i++)
		{
			Input.mousePosition = start + (end - start) * ((float)i / steps);
			EngineLoop.RunFrame();
			NoteSceneTexts();
		}
		Input.ReleaseMouseButton(0);
		if (pressed != null && pressed.activeInHierarchy)
		{
			pressed.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		}
		EngineLoop.RunFrame();
		NoteSceneTexts();
		return null;
	}

	/// <summary>
	/// The NGUI object under a screen point, as UICamera finds it: through the enabled event
	/// cameras (those carrying UICamera), highest depth first, the nearest enabled collider of the
	/// layers the camera draws.
	/// </summary>
	private static GameObject UIObjectAt(Vector3 point)
	{
		List<Camera> cams = new List<Camera>();
		foreach (Camera cam in (Camera[])EngineLoop.FindSceneObjects(typeof(Camera), false, null))
		{
			if (cam.enabled && cam.GetComponent<UICamera>() != null)
			{
				cams.Add(cam);
			}
		}
		cams.Sort((a, b) => b.depth.CompareTo(a.depth));
		foreach (Camera cam in cams)
		{
			RaycastHit hit;
			if (Physics.Raycast(cam.ScreenPointToRay(point), out hit, Math.Abs(cam.farClipPlane - cam.nearClipPlane), cam.cullingMask))
			{
				return hit.collider.gameObject;
			}
		}
		return null;
	}

	private static Vector3 ParsePoint(string point, out string error)
	{
		error = null;
		string[] xy = point.Split(',');
		float x;
		float y;
		if (xy.Length == 2 && float.TryParse(xy[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out x)
			&& float.TryParse(xy[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out y))
		{
			return new Vector3(x, y, 0f);
		}
		GameObject go = GameObject.Find(point);
		Vector3 pos;
		if (go == null || !ScreenPoint(go, out pos))
		{
			error = "nothing named " + point + " is shown";
			return Vector3.zero;
		}
		return new Vector3(pos.x, pos.y, 0f);
	}

	/// <summary>
	/// The key goes down in one frame, is held for the given number of frames and goes up in the
	/// next.
	/// </summary>
	public static void PressKey(KeyCode key, int frames = 1)
	{
		Input.PressKey(key);
		for (int i = 0; i < Math.Max(1, frames); i++)
		{
			EngineLoop.RunFrame();
			NoteSceneTexts();
		}
		Input.ReleaseKey(key);
		EngineLoop.RunFrame();
		NoteSceneTexts();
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
			string now = Describe() + NoteSceneTexts();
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
