// Stands in for NGUI's UICamera and UIAnchor: the UI camera's event settings and the object that has the input focus (selection); clicks themselves are sent by UIDriver as this camera would send them.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	private static GameObject _selected;

	public bool allowMultiTouch = true;

	/// <summary>
	/// Changing the selection sends OnSelect(false) to the old object and OnSelect(true) to the new.
	/// </summary>
	public static GameObject selectedObject
	{
		get { return _selected != null ? _selected : null; }
		set
		{
			if (_selected == value)
			{
				return;
			}
			GameObject old = _selected;
			_selected = value;
			if (old != null)
			{
				old.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
			}
			if (value != null)
			{
				value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// True while a text input is selected, so key bindings leave typing alone.
	/// </summary>
	public static bool inputHasFocus
	{
		get { return selectedObject != null && selectedObject.activeInHierarchy && selectedObject.GetComponent<UIInput>() != null; }
	}
}

public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
}
