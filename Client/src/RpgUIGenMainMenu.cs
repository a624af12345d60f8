/*
 * Builds the main menu window with a close button and a MainMenuHandler component. It then stacks
 * an enter-world button, a multi-line controls help label and a logout button downward from the
 * start position.
 */
using UnityEngine;

public class RpgUIGenMainMenu : BaseUIGen
{
	public RpgUIGenMainMenu() : base()
	{
	}

	public override GameObject CreateUI(Domain.GameState gs, string name, string header, float width, float height, string layerName="", UIWidget.Pivot headerPivot=UIWidget.Pivot.Center)
	{
		if (gs == null || string.IsNullOrEmpty(name)) return null;
		GameObject uiobj = base.CreateUI(gs, name, header, width, height, layerName, headerPivot);
		if (uiobj == null) return null;
		GameObject pnl = uiobj.GetPanel();
		if (pnl == null) return null;
		UIFactory factory = new UIFactory();		
		GameObject cnt = null;		
		// Add close button
		AddCloseButton(gs, uiobj);
		uiobj.AddComponent<MainMenuHandler>();
		float XPos = 0;
		float YPos = YStart();
		float bwidth = ButtonWidth();
		float bheight = ButtonHeight();
		float yskip = YSkip();
		cnt = factory.Create(gs, "Button", uiobj, "NewGameButton", 
			new Rect(XPos, YPos, bwidth, bheight), "Enter the World", "ButtonScreenNameHandler", "ButtonHighlight");
		YPos -= yskip;    
		// If the first button cannot be made, the screen is returned with no help text and no
		// logout button.
		if (cnt==null) {
			return uiobj;
		}
		// Together with the step above this leaves 2.5 rows below the first button.
		YPos -= (yskip*1.5f);	
		// Ten button heights leave room for the five help lines.
		cnt = factory.Create(gs, "Label", uiobj, "HowToPlayButton", 
			new Rect(XPos, YPos, bwidth, bheight*10), "Use WASD to move\nHit J a few times if you get stuck in a pit\nUse mouse wheel to zoom\nPageUp and PageDown change lookat height\nUse C to lock the camera\n");
		if (cnt!=null) {
			UILabel lab = cnt.GetComponent<UILabel>();
			if (lab!=null) {
				lab.OverrideScale = 1.5f;
			}
		}
		YPos -= yskip*4;	
		cnt = factory.Create(gs, "Button", uiobj, "LogoutButton", 
			new Rect(XPos, YPos, bwidth, bheight), "Logout", "LogoutButtonHandler");
		YPos -= yskip;        
		return uiobj;
	}	
}
