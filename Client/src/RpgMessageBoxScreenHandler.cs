/*
 * Fills the "MessageBox" screen from a MessageBoxData and keeps it in the public data field for
 * the button handler to read. It sets the title and body, then shows either OK or Yes/No depending
 * on okButton. Missing data or empty text removes the screen instead.
 */
using UnityEngine;

using Domain;

public class RpgMessageBoxScreenHandler : ScreenHandler
{
	public MessageBoxData data = null;

	#region implementation

	public override string GetScreenName()
	{
		return "MessageBox";
	}

	public override void ShowData(object obj = null)
	{
		data = obj as MessageBoxData;

		if (gs.fact == null) { return; }

		if (data == null || string.IsNullOrEmpty(data.text))
		{
			IScreenService ss = gs.fact.GetInstance<IScreenService>();
			ss.RemoveScreen(gs, "MessageBox", true);
			return;
		}

		SetText("BoxTitle", data.header);
		SetText("BoxText", data.text);

		GameObject go = GameObjectUtils.FindChild(gameObject, "OkButton");
		if (go != null) { go.SetActive(data.okButton); }
		go = GameObjectUtils.FindChild(gameObject, "YesButton");
		if (go != null) { go.SetActive(!data.okButton); }
		go = GameObjectUtils.FindChild(gameObject, "NoButton");
		if (go != null) { go.SetActive(!data.okButton); }
	}

	#endregion
}
