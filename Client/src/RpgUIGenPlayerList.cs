/*
 * Builds the player list window with close and previous/next buttons and a screen handler. It adds
 * a separate PageCont object for the page content.
 */
using UnityEngine;

public class RpgUIGenPlayerList : BaseUIGen
{
	public RpgUIGenPlayerList() : base()
	{
	}

	public override GameObject CreateUI(Domain.GameState gs, string name, string header, float width, float height, string layerName="", UIWidget.Pivot headerPivot=UIWidget.Pivot.Center)
	{
		if (gs == null || string.IsNullOrEmpty(name)) return null;
		GameObject uiobj = base.CreateUI(gs, name, header, width, height, layerName, headerPivot);
		if (uiobj == null) return null;
		GameObject pnl = uiobj.GetPanel();
		if (pnl == null) return null;
		GameObject cnt = null;		
		// Add close, next and prev buttons
		AddCloseButton(gs, uiobj);
		AddPrevNextButtons(gs, uiobj);
		uiobj.AddComponent<RpgPlayerListScreenHandler>();
		// PageCont is parented to the panel's parent, making it a sibling of the panel. It is
		// placed on UILayer with its own UIPanel.
		cnt = new GameObject();
		cnt.name = "PageCont";
		cnt.transform.parent = pnl.transform.parent;
		cnt.layer = LayerMask.NameToLayer("UILayer");
		cnt.AddComponent<UIPanel>();
		return uiobj;
	}	
}
