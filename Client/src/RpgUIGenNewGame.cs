/*
 * Builds the new game window with a close button and attaches the RpgNewGameScreenHandler
 * component. Returns null when the state or name is missing or no window or panel is made.
 */
using UnityEngine;

public class RpgUIGenNewGame : BaseUIGen
{
	public RpgUIGenNewGame() : base()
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
		// Add Menu Handler
		uiobj.AddComponent<RpgNewGameScreenHandler>();
		return uiobj;
	}	
}
