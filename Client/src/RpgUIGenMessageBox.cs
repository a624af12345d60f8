using UnityEngine;

/// <summary>
/// Message box with title, body text and Yes, Ok and No buttons, driven by
/// RpgMessageBoxScreenHandler.
/// </summary>
public class RpgUIGenMessageBox : BaseUIGen
{
	public RpgUIGenMessageBox() : base()
	{
	}	
	
	// Override with 0.33x the height, 0.75 width
	public override GameObject CreateUI(Domain.GameState gs, string name, string header, float width, float height, string layerName="", UIWidget.Pivot headerPivot=UIWidget.Pivot.Center)
	{
		// The scaling runs before the null checks but only changes the local copies, so early
		// returns are unaffected.
		height *= 0.33f;
		width *= 0.75f;
		if (gs == null || string.IsNullOrEmpty(name)) return null;
		GameObject msgbox = base.CreateUI(gs, name, header, width, height, layerName, headerPivot);
		if (msgbox == null) return null;
		GameObject pnl = msgbox.GetPanel();
		if (pnl == null) return null;
		UIFactory factory = new UIFactory();		
		GameObject cnt = null;		
		// Add Box Title and Text...
		float mheight = 0.9f;	// The size of the box relative to the window
		float cheight = 0.6f;	// The title as a % of the above
		// Title and text have one size: with width 600 they start at x = -270 and are 270 wide;
		// the title sits one title height above the text.
		float pos = -width/2 * mheight;
		float posy = 0f;
		float vsizex = mheight * width / 2;
		float vsizey = cheight/2 * height;
		cnt = factory.Create(gs, "Label", msgbox, "BoxTitle", 
			new Rect(pos, posy + vsizey, vsizex, vsizey));
		if (cnt==null) {
			return msgbox;
		}
		UILabel tl = cnt.GetComponentNamed<UILabel>("BoxTitle");
		if (tl != null) {
			tl.TextPivot = UIWidget.Pivot.Center;
		}
		cnt = factory.Create(gs, "Label", msgbox, "BoxText", 
			new Rect(pos, posy, vsizex, vsizey));
		if (cnt==null) {
			return msgbox;
		}
		tl = cnt.GetComponentNamed<UILabel>("BoxText");
		if (tl != null) {
			tl.TextPivot = UIWidget.Pivot.Left;
		}
		msgbox.AddComponent<RpgMessageBoxScreenHandler>();
		// Add the Buttons...
		pos = IconButtonWidth;
		posy = IconButtonHeight;
		// Yes...
		vsizex = -width/2 * 0.66f;
		vsizey = -height/2 + posy/2 + 10;
		cnt = factory.Create(gs, "Button", msgbox, "YesButton", new Rect(vsizex, vsizey, pos, posy), 
			string.Empty, "RpgMessageBoxButtonHandler", "ButtonYes");
		// Ok...
		cnt = factory.Create(gs, "Button", msgbox, "OkButton", new Rect(0, vsizey, pos, posy), 
			string.Empty, "RpgMessageBoxButtonHandler", "ButtonOk");
		// No...
		cnt = factory.Create(gs, "Button", msgbox, "NoButton", new Rect(-vsizex, vsizey, pos, posy), 
			string.Empty, "RpgMessageBoxButtonHandler", "ButtonNo");
		return msgbox;
	}	
}
