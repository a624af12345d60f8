/*
 * Builds the shop window with a screen handler, close and previous/next buttons. It adds a
 * PageCont object for page content.
 */
using UnityEngine;

public class RpgUIGenShop : BaseUIGen
{
	public RpgUIGenShop() : base()
	{
	}

	public override GameObject CreateUI(Domain.GameState gs, string name, string header, float width, float height, string layerName="", UIWidget.Pivot headerPivot=UIWidget.Pivot.Center)
	{
		if (gs == null || string.IsNullOrEmpty(name)) return null;
		// Always center shop header text
		GameObject uiobj = base.CreateUI(gs, name, header, width, height, layerName, UIWidget.Pivot.Center);
		if (uiobj == null) return null;
		GameObject pnl = uiobj.GetPanel();
		if (pnl == null) return null;
		uiobj.AddComponent<RpgShopScreenHandler>();
		// Add close, next and prev buttons
		AddCloseButton(gs, uiobj);
		AddPrevNextButtons(gs, uiobj);
		// PageCont is a sibling of the panel under the panel's parent, on UILayer, with its own
		// UIPanel.
		GameObject cnt = new GameObject();
		cnt.name = "PageCont";
		cnt.transform.parent = pnl.transform.parent;
		cnt.layer = LayerMask.NameToLayer("UILayer");
		cnt.AddComponent<UIPanel>();
		return uiobj;
	}	
}
