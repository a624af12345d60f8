/*
 * Builds the load game screen from the base window plus a close button, returning null when the
 * name or state is missing or the window or its panel cannot be made.
 */
using UnityEngine;

public class RpgUIGenLoadGame : BaseUIGen
{
	public RpgUIGenLoadGame() : base()
	{
	}

	public override GameObject CreateUI(Domain.GameState gs, string name, string header, float width, float height, string layerName="", UIWidget.Pivot headerPivot=UIWidget.Pivot.Center)
	{
		if (gs == null || string.IsNullOrEmpty(name)) return null;
		GameObject uiobj = base.CreateUI(gs, name, header, width, height, layerName, headerPivot);
		if (uiobj == null) return null;
		GameObject pnl = uiobj.GetPanel();
		if (pnl == null) return null;
		// Add close button
		AddCloseButton(gs, uiobj);
		return uiobj;
	}	
}
