/*
 * A click on any message box button first removes the "MessageBox" screen. It then calls the
 * callback that matches the button name (OkButton, YesButton or NoButton), passing the box's data
 * object. The MessageBoxData is read from the RpgMessageBoxScreenHandler found among the button's
 * parents.
 */
using UnityEngine;

using Domain;

public class RpgMessageBoxButtonHandler : BaseBehaviour
{
	#region implementation
	protected override void InnerOnClick(string nm)
	{
		RpgMessageBoxScreenHandler sh = GameObjectUtils.FindInParents<RpgMessageBoxScreenHandler>(gameObject);
		if (sh == null) { return; }
		if (gs.fact == null) { return; }

		// Don't know which screen it is, remove them all
		IScreenService ss = gs.fact.GetInstance<IScreenService>();
		// The screen is removed before any callback runs, so the callback always runs with the box
		// already closed.
		ss.RemoveScreen(gs, "MessageBox");

		MessageBoxData mbd = sh.data;
		if (mbd == null) { return; }

		if (nm == "OkButton")
		{
			if (mbd.okCallback != null) { mbd.okCallback(mbd.data); }
		}
		else if (nm == "YesButton")
		{
			if (mbd.yesCallback != null) { mbd.yesCallback(mbd.data); }
		}
		else if (nm == "NoButton")
		{
			if (mbd.noCallback != null) { mbd.noCallback(mbd.data); }
		}
	}

	#endregion
}

/// <summary>
/// Holds the text, data and callbacks for one box; okButton chooses a single OK button instead of
/// the Yes/No pair.
/// </summary>
public class MessageBoxData
{
	public ObjectDelegate yesCallback = null;
	public ObjectDelegate noCallback = null;
	public ObjectDelegate okCallback = null;
	public object data = null;
	public string header = null;
	public string text = null;
	public bool okButton = false;
}
