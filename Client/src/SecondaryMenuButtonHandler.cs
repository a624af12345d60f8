/*
 * Opens the website, Facebook or support link from settings, depending on the exact name of the
 * button clicked.
 */
using UnityEngine;
using Services;
using Domain;

public class SecondaryMenuButtonHandler : BaseBehaviour
{
	public SecondaryMenuButtonHandler () : base()
	{
	}

	protected override void InnerOnClick(string nm)
	{
		if (this.gs == null || this.gs.fact == null || this.gs.settings == null)
			return;
		// Names must match exactly; any other name, or a missing or empty setting, does nothing.
		if (nm == "WebsiteButton")
		{
			string website = this.gs.settings.Find("WebsiteUrl");
			if (!string.IsNullOrEmpty(website))
				URLUtils.OpenURL(gs, website, true);
		}
		else if (nm == "FacebookButton")
		{
			string website = this.gs.settings.Find("FacebookUrl");
			if (!string.IsNullOrEmpty(website))
				URLUtils.OpenURL(gs, website, true);
		}
		else if (nm == "SupportButton")
		{
			string website = this.gs.settings.Find("SupportUrl");
			if (!string.IsNullOrEmpty(website))
				URLUtils.OpenURL(gs, website, true);
		}
	}
}
