/*
 * Builds the player bids screen. Unlike the other screens, it keeps the caller's header, and it
 * places no widgets of its own. It adds previous and next buttons, a close button and
 * VhorsePlayerBidsScreenHandler to the base screen.
 */
using UnityEngine;
using Domain;
using Services;

public class VhorseUIGenPlayerBids : BaseUIGen
{
	public VhorseUIGenPlayerBids() : base()
	{
		return;
	}

	public override GameObject CreateUI(GameState gs, string name, string header, float width, float height, string layerName = "", UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
	{
		if (gs == null || string.IsNullOrEmpty(name) == true)
		{
			return null;
		}

		GameObject screenUI = base.CreateUI(gs, name, header, width, height, layerName, headerPivot);
		if (screenUI == null)
		{
			return null;
		}

		GameObject panel = UITools.GetPanel(screenUI);
		if (panel == null)
		{
			return null;
		}

		// The paging buttons are added before the close button.
		AddPrevNextButtons(gs,screenUI);

		AddCloseButton(gs, screenUI, string.Empty);

		screenUI.AddComponent<VhorsePlayerBidsScreenHandler>();

		return screenUI;
	}
}
