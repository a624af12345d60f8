/*
 * Builds the player info window with a close button and the RpgPlayerShowScreenHandler component,
 * returning null when the state, name, window or panel is missing.
 */
using UnityEngine;

public class RpgUIGenPlayerShow : BaseUIGen
{
	public RpgUIGenPlayerShow() : base()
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
		uiobj.AddComponent<RpgPlayerShowScreenHandler>();
		return uiobj;
	}	
}
