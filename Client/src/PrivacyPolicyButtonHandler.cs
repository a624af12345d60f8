/*
 * Opens the "PrivacyPolicyUrl" setting in a browser when clicked; a missing or empty setting does
 * nothing.
 */
using UnityEngine;
using Services;
using Domain;

public class PrivacyPolicyButtonHandler : BaseBehaviour
{

	public PrivacyPolicyButtonHandler ()
	{
	}

	protected override void InnerOnClick(string name)
	{
		if (gs.settings == null)
			return;
		string url = gs.settings.Find("PrivacyPolicyUrl");
		if (!string.IsNullOrEmpty(url))
			URLUtils.OpenURL(gs, url, true);
	}
}
