using UnityEngine;

/// <summary>
/// Extended button key binding class that can trigger a mouse or touch click.
/// </summary>

[AddComponentMenu("Game/UI/Button Key Binding")]
public class UIButtonKeyBinding : MonoBehaviour
{
	public KeyCode keyCode;

	void Update()
	{
		// Key presses are ignored while a UI input has focus, so typing does not trigger buttons.
		// KeyCode.None turns the binding off.
		if (!UICamera.inputHasFocus)
		{
            if (keyCode == KeyCode.None)
            {
                return;
            }

			if (Input.GetKeyDown(keyCode))
			{
				// Works with both touch and mouse
				SendMessage("OnPress", true, UnityEngine.SendMessageOptions.DontRequireReceiver);
			}

			// On key release, a release is sent before the click, matching the order of a real
			// press. A missing receiver raises no error.
			if (Input.GetKeyUp(keyCode))
			{
				// Works with both touch and mouse
				SendMessage("OnPress", false, UnityEngine.SendMessageOptions.DontRequireReceiver);
				SendMessage("OnClick", UnityEngine.SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
