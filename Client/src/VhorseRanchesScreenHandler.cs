/*
 * Lists the user's characters as ranches, six per page. The base class's paging calls ShowItem
 * once per character with its position on the page. Each row shows the ranch name, plus either
 * "Switch to" and "Animals" buttons or a "Playing" label for the active character.
 */
using UnityEngine;
using Domain;
using Domain.Rpg;
using Services.Rpg;
using Services;
using Common;
using Services.Vhorse;

public class VhorseRanchesScreenHandler : TypePageScreenHandler<Domain.Character> {
	public override string GetScreenName() { return "Ranches"; }
	
	public override int GetNumPerPage() { return 6; }
	
	public override void ShowItem(Domain.Character ch, int numShown) {
		
		int yAdd = 100;
		
		GameObject p = GetPageCont();
		
		int yOffset = 250;
		// Row y is 250 - 100 * numShown. For example, the third row (numShown 2) sits at y 50.
		yOffset -= yAdd*numShown;
		
		if(ch == null) return;
		GameObject o = null;
		UIFactory f = new UIFactory();
		
		string name = string.Empty;
		if(ch.Name == string.Empty || ch.Name == null) {
			name = "Unnamed";
		} else {
			name = ch.Name;
		}
		
		o = f.Create(gs, "Sprite", p, "ranchicon", new Rect(-250, yOffset, 35, 35), string.Empty, string.Empty, "ButtonRanch");
		o = f.Create(gs, "Label", p, "CharId" + ch.Id, new Rect(-230, yOffset, 400, 30), "Ranch: "+name, string.Empty, "left");
		// Buttons are named "Change" or "View" plus the character id for
		// VhorseRanchesButtonHandler. The active character gets a green "Playing" label instead.
		if(gs.ch.Id != ch.Id) {
			o = f.Create(gs, "Button", p, "Change" + ch.Id, new Rect(-165, yOffset-35, 120, 35), "Switch to", "VhorseRanchesButtonHandler");
			o = f.Create(gs, "Button", p, "View" + ch.Id, new Rect(-20, yOffset-35, 120, 35), "Animals", "VhorseRanchesButtonHandler");
		} else {
			o = f.Create(gs, "Label", p, "Charact" + ch.Id, new Rect(-230, yOffset-35, 120, 20), "Playing", string.Empty, "left", Color.green);
		}

		// The "Create New Ranch" button is added when numShown + 1 equals the user's character
		// count.
		if(numShown+1 == gs.user.Chars.GetCount()) {
			o = f.Create(gs, "Button", p, "AddNew", new Rect(0, -280, 300, 40), "Create New Ranch", "VhorseRanchesButtonHandler");
		}
	}
}
