/*
 * Builds the login screen and ignores the passed header in favor of a fixed welcome text. The
 * settings values Env and GamePrefix pick one of two layouts. The Dev layout has email and
 * password inputs, an age checkbox, an error label and log in and sign up buttons, plus a Facebook
 * button when the prefix is not "Vhorse". The other layout has the Facebook button, the age
 * checkbox, the error label and app store download buttons. Both walk a Y position downward by a
 * row step as each control is created, and button actions are named by handler strings passed to
 * the factory.
 */
using UnityEngine;

public class RpgUIGenLogin : BaseUIGen
{
	public RpgUIGenLogin() : base()
	{
	}

	public override GameObject CreateUI(Domain.GameState gs, string name, string header, float width, float height, string layerName="", UIWidget.Pivot headerPivot=UIWidget.Pivot.Center)
	{
		if (gs == null || string.IsNullOrEmpty(name)) return null;
		// The caller's header and header pivot are both replaced here: the text is fixed and the
		// pivot is always centered.
		GameObject uiobj = base.CreateUI(gs, name, "Welcome \n Beta Testers!", width, height, layerName, UIWidget.Pivot.Center);
		if (uiobj == null) return null;
		GameObject pnl = uiobj.GetPanel();
		if (pnl == null) return null;
		UIFactory factory = new UIFactory();		
		GameObject cnt = null;		
		string Env = gs.settings.Find("Env");
		string gname = gs.settings.Find("GamePrefix");
		// The accelerator goes on the panel, not on the returned root object.
		pnl.AddComponent<TabInputAccelerator>();
		float bw = ButtonWidth();
		float bh = ButtonHeight();
		if (Env=="Dev" || gname=="Vhorse") {
			float YPos = YStart();
			float XPos = 0;
			float bwidth = ButtonWidth();
			float bheight = ButtonHeight();
			float iheight = InputHeight();
			// Rows in this layout sit closer: with YSkip() = 60 the step is 51.
			float yskip = YSkip()*0.85f;
			UILabel tempLabel = null;
			if (gname!="Vhorse") {
				// FaceBook...
				cnt = factory.Create(gs, "Button", uiobj, "FacebookLoginButton", 
					new Rect(XPos, YPos, 300f, 46f), string.Empty, "FacebookLoginButtonHandler", "FacebookLoginButton");
				// The gap after the Facebook button is 20 smaller than a normal row: 31 when the
				// step is 51.
				YPos -= yskip-20;			
				cnt = factory.Create(gs, "Label", uiobj, "OrText", 
					new Rect(XPos, YPos, bwidth, bheight), "CapOr", string.Empty, string.Empty);
				YPos -= yskip;		
				tempLabel = cnt.GetComponentNamed<UILabel>("OrText");		
				if (tempLabel!=null) {
					tempLabel.OverrideScale = 1.7f;
					tempLabel.MakePixelPerfect();
				}
			}
			// Email/Password...
			cnt = factory.Create(gs, "Input", uiobj, "1EmailInput", 
				new Rect(XPos, YPos, bwidth, iheight), "Email:");
			YPos -= yskip;
			cnt = factory.Create(gs, "Input", uiobj, "2PasswordInput", 
				new Rect(XPos, YPos, bwidth, iheight), "Password:");
			YPos -= yskip;
			// The password input is looked up by name, so this must run after the input above is
			// created.
			UIInput pwdinp = uiobj.GetComponentNamed<UIInput>("2PasswordInput");
			if (pwdinp != null) {
				pwdinp.isPassword = true;
			}
			// Add not old enough Checkbox and Label...
			float okxwidth = 300f;
			// With the 300 wide label the checkbox sits at x = -180, left of the label.
			float x = -okxwidth/2 - 30;
			// Lifts the checkbox half a row back up toward the password input, minus 8.
			float y = YPos + yskip/2 - 8;
			cnt = factory.Create(gs, "Checkbox", uiobj, "OldEnoughCheck", 
				new Rect(x, y, 31f, 31f));	
			UICheckbox check = cnt.GetComponentNamed<UICheckbox>("OldEnoughCheck");				
			if (check!=null) {
				// The age box starts unchecked every time the screen is built.
				check.isChecked = false;
			}
			cnt = factory.Create(gs, "Label", uiobj, "OldEnoughLabel", 
				new Rect(0f, y+2, okxwidth, 20f), "I am at least 13 years old.");
			UILabel tl = cnt.GetComponentNamed<UILabel>("OldEnoughLabel");
			if (tl != null) {
				tl.OverrideScale = 1.0f;
				tl.pivot = UIWidget.Pivot.Left;
				tl.MakePixelPerfect();
			}
			// Add error label
			cnt = factory.Create(gs, "Label", uiobj, "StatusText", 
				new Rect(XPos, YPos-yskip/3, bwidth, bheight));
			tempLabel = cnt.GetComponentNamed<UILabel>("StatusText");
			if (tempLabel != null) {
				UIFont newfnt = UITools.FindFont(gs, "Arial");
				if (newfnt != null) {
					tempLabel.font = newfnt;
				}
				tempLabel.multiLine = true;	
				tempLabel.maxLineCount = 3;
				tempLabel.shrinkToFit = false;
				tempLabel.OverrideScale = 0.9f;
				tempLabel.color = UITools.ErrorColor;
				tempLabel.MakePixelPerfect();
			}
			YPos -= (yskip*3/2);
			// Buttons...
			cnt = factory.Create(gs, "Button", uiobj, "LoginButton", 
				new Rect(XPos, YPos, bwidth, bheight), "Log In", "LoginButtonHandler");
			YPos -= yskip;
			cnt = factory.Create(gs, "Button", uiobj, "SignUpButton", 
				new Rect(XPos, YPos, bwidth, bheight), "Sign Up", "ButtonScreenNameHandlerCloseAll");
			YPos -= yskip;
			cnt = factory.Create(gs, "Label", uiobj, "PrivacyPolicyButton", 
				new Rect(XPos, YPos, bw, bh), "Beta Test I");
		}
		else {
			// Shift everything up to accommodate a message on the bottom(we don't use it now)...
			float YPos = YStart() + 10;
			float XPos = 0f;
			float bwidth = ButtonWidth();
			float bheight = ButtonHeight();
			float yskip = YSkip()*1.1f;
			float bmult = 1.2f;
			// FaceBook... 
			cnt = factory.Create(gs, "Button", uiobj, "FacebookLoginButton", 
				new Rect(XPos, YPos, 300f, 46f), string.Empty, "FacebookLoginButtonHandler", "FacebookLoginButton");
			YPos -= yskip*0.9f;	
			// Add not old enough Checkbox and Label...
			float okxwidth = 300f;
			// Here the checkbox row is lifted a third of a row rather than half.
			float y = YPos + yskip/3;
			float x = -okxwidth/2 - 30;
			cnt = factory.Create(gs, "Checkbox", uiobj, "OldEnoughCheck", 
				new Rect(x, y, 31f, 31f));	
			UICheckbox check = cnt.GetComponentNamed<UICheckbox>("OldEnoughCheck");				
			if (check!=null) {
				check.isChecked = false;
			}
			cnt = factory.Create(gs, "Label", uiobj, "OldEnoughLabel", 
				new Rect(0f, y+2, 300f, 20f), "I am at least 13 years old.");
			UILabel tl = cnt.GetComponentNamed<UILabel>("OldEnoughLabel");
			if (tl != null) {
				tl.OverrideScale = 1.0f;
				tl.pivot = UIWidget.Pivot.Left;
				tl.MakePixelPerfect();
			}
			YPos -= 10;
			// Add error label
			cnt = factory.Create(gs, "Label", uiobj, "StatusText", 
				new Rect(XPos, YPos-yskip/3, bwidth, bheight));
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
				tl.color = UITools.ErrorColor;
				tl.MakePixelPerfect();
			}
			// With YSkip() = 60 the row step is 66, so each of these gaps is 79.2.
			YPos -= (yskip*bmult);
			cnt = factory.Create(gs, "Label", uiobj, "OrText1", 
				new Rect(XPos, YPos, bwidth, bheight), "OR");
			YPos -= (yskip*bmult);
			tl = cnt.GetComponentNamed<UILabel>("OrText1");
			if (tl != null) {
				tl.OverrideScale = 1.7f;
				tl.MakePixelPerfect();
			}
			// Apple...
			cnt = factory.Create(gs, "Button", uiobj, "AppleDownloadButton", 
				new Rect(XPos, YPos, 300f, 104f), string.Empty, "AppleDownloadButtonHandler", "AppleAppBigIcon");
			YPos -= (yskip*bmult);
			// Android...
			cnt = factory.Create(gs, "Button", uiobj, "AndroidDownloadButton", 
				new Rect(XPos, YPos, 300f, 105f), string.Empty, "AndroidDownloadButtonHandler", "GooglePlayBigIcon");
			YPos -= yskip;
		}
		return uiobj;
	}	
}
