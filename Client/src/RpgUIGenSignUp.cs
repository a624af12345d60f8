/*
 * Builds the sign up screen. Terms of service is a button pinned near the top of the screen. Below
 * it, stacked downward, come screen name, email and password inputs, an age checkbox with its
 * label and a red multi-line error label. Sign up and log in buttons come last. The header pivot
 * is always centered whatever the caller passes.
 */
using UnityEngine;

public class RpgUIGenSignUp : BaseUIGen
{
	public const string NotOldEnoughText = "You must be at least 13 years old to play this game.";
	
	public RpgUIGenSignUp() : base()
	{
	}

	public override GameObject CreateUI(Domain.GameState gs, string name, string header, float width, float height, string layerName="", UIWidget.Pivot headerPivot=UIWidget.Pivot.Center)
	{
		if (gs == null || string.IsNullOrEmpty(name)) return null;
		GameObject uiobj = base.CreateUI(gs, name, header, width, height, layerName, UIWidget.Pivot.Center);
		if (uiobj == null) return null;
		GameObject pnl = uiobj.GetPanel();
		if (pnl == null) return null;
		UIFactory factory = new UIFactory();	
		UILabel tl = null;	
		pnl.AddComponent<TabInputAccelerator>();
		GameObject cnt = null;
		float YPos = YStart();
		float XPos = 0;
		float bwidth = ButtonWidth();
		float bheight = ButtonHeight();
		float iheight = InputHeight();
		// Rows here are 10 units tighter than the standard step.
		float yskip = YSkip()-10;
		// Privacy Policy Button...
		cnt = factory.Create(gs, "Button", uiobj, "PrivacyPolicyButton", new Rect(0, DefaultScreenHeight/2 - bheight/2 - 13, bwidth, bheight), 
			"Terms of Service", "ButtonScreenNameHandler");
		// Inputs...
		cnt = factory.Create(gs, "Input", uiobj, "1ScreenNameInput", 
			new Rect(XPos, YPos, bwidth, iheight), "ScreenName:");
		YPos -= yskip;
		cnt = factory.Create(gs, "Input", uiobj, "2EmailInput", 
			new Rect(XPos, YPos, bwidth, iheight), "Email:");
		YPos -= yskip;
		cnt = factory.Create(gs, "Input", uiobj, "4PasswordInput", 
			new Rect(XPos, YPos, bwidth, iheight), "Password:");
		// Looked up by name, so it must follow the Create call for the password input.
		UIInput pwdinp = uiobj.GetComponentNamed<UIInput>("4PasswordInput");
		if (pwdinp != null) {
			pwdinp.isPassword = true;
		}
		YPos -= yskip;
		// Add not old enough Checkbox and Label...
		float okxwidth = 300f;
		float x = -okxwidth/2 - 30;
		// Lifts the checkbox half a row back toward the password input, minus 8; its x of -180
		// puts it left of the 300 wide label.
		float y = YPos + yskip/2 - 8;
		cnt = factory.Create(gs, "Checkbox", uiobj, "OldEnoughCheck", 
			new Rect(x, y, 31f, 31f));	
		UICheckbox check = cnt.GetComponentNamed<UICheckbox>("OldEnoughCheck");				
		if (check!=null) {
			check.isChecked = false;
		}
		cnt = factory.Create(gs, "Label", uiobj, "OldEnoughLabel", 
			new Rect(0f, y+2, 300f, 20f), "I am at least 13 years old.");
		UILabel tl1 = cnt.GetComponentNamed<UILabel>("OldEnoughLabel");
		if (tl1 != null) {
			tl1.OverrideScale = 1.0f;
			tl1.pivot = UIWidget.Pivot.Left;
			tl1.MakePixelPerfect();
		}
		// Y drops only 0.6 of a row, and the error label below is raised a further 30, so it sits
		// close under the age checkbox.
		YPos -= (yskip*0.6f);		
		// Add error label
		cnt = factory.Create(gs, "Label", uiobj, "StatusText", 
			new Rect(XPos, YPos+30, bwidth, bheight));
		tl = cnt.GetComponentNamed<UILabel>("StatusText");
		if (tl != null) {
			UIFont newfnt = UITools.FindFont(gs, "Arial");
			if (newfnt != null) {
				tl.font = newfnt;
			}
			tl.multiLine = true;	
			tl.maxLineCount = 3;
			tl.shrinkToFit = false;
			tl.OverrideScale = 0.9f;
			// Widens the line width to make up for the 0.9 scale: 270 becomes 300.
			tl.lineWidth = (int)(tl.lineWidth/tl.OverrideScale);
			tl.color = UITools.ErrorColor;
			tl.MakePixelPerfect();
		}
		// Half a row below the error label leaves room for up to three lines before the sign up
		// button.
		YPos -= yskip/2;
		// Buttons...		
		cnt = factory.Create(gs, "Button", uiobj, "SignUpButton", 
			new Rect(XPos, YPos, bwidth, bheight), "Sign Up!", "SignUpButtonHandler");
		YPos -= yskip;
		cnt = factory.Create(gs, "Button", uiobj, "LoginButton", 
			new Rect(XPos, YPos, bwidth, bheight), "Log In", "ButtonScreenNameHandlerCloseAll");
		YPos -= yskip;
		return uiobj;
	}	
}
