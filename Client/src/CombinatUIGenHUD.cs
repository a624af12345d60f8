/*
 * Builds the in-game HUD on top of the base UI generator. CreateUI asks the base class for the
 * root object, empties its panel and attaches CombinatHUDScreenHandler. It then places every
 * widget through one UIFactory: the action button row, a hidden action image, the next-game
 * control, the team backplate with optional team labels, the unit info popup with its image and
 * health bar, money, team title and player name. Positions are computed from ScaledWidth() and
 * DefaultScreenHeight around a centred origin, with half sizes added or subtracted at the edges,
 * so each Rect's x and y act as a widget centre.
 */
using UnityEngine;
using Domain;
using Services;

public class CombinatUIGenHUD : BaseUIGen {
	/// <summary>
	/// Read when CreateUI runs; while false, the team arrow and the per-team labels are not
	/// created.
	/// </summary>
	public static bool ShowTeamInfo = false;
	public const int TeamLabelCount = 4;
	public const float TeamViewYSkipCellSizeModifier = 1f;
	public const float TeamUIHeight = 275f;
	public const float TeamUIStartY = 33f;
	public const float TeamUIYSkip = 62.75f;


	/// <summary>
	/// Create's the ingame HUD screen
	/// 
	/// Parameters:
	/// name - The gameobject name for the returned object
	/// 
	/// header - The text that is displayed at the top of the returned object
	/// 
	/// width - The width of the returned object
	/// 
	/// height - The height of the returned object
	/// 
	/// layerName - (Optional) Sets a literal layer name that this object is placed on
	/// 
	/// headerPivot - (Optional) Sets the pivot point for the header text within the returned object.  Does not affect the returned 
	/// 	object's position.
	/// </summary>
	public override UnityEngine.GameObject CreateUI(GameState gs, string name, string header, float width, float height, string layerName="", UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
    {
		// The layer argument is always replaced with HUDLayer, and headerPivot is not passed on,
		// because the base call always gets Center.
		layerName = "HUDLayer";
		if (gs == null || string.IsNullOrEmpty(name)) {
			return null;
		}

		UnityEngine.GameObject ui = base.CreateUI (gs, name, header, width, height, layerName, UIWidget.Pivot.Center);
		if (ui == null) {
			return null;
		}
		// A failure in the base generator or a missing panel returns null before anything is
		// built.
		UnityEngine.GameObject panel = UITools.GetPanel(ui);
		if (panel == null) {
			return null;
		}

		// Create the factory
		UIFactory uif = new UIFactory();



		// Create the buttons
		UnityEngine.GameObject cont = null;
        // Removes every child under the panel before the HUD widgets are added.
        GameObjectUtils.DestroyAllChildren(panel);

        // bottom buttons
        float deleteX;
        float deleteY;
        float padding = 12f;
		// bottomButtonsY = −24/3 = −8, so the button row centre sits at DefaultScreenHeight/2 −
		// 37.5 − 8 − 10 = DefaultScreenHeight/2 − 55.5.
		float bottomButtonsY = (-padding * 2) / 3f;
        float buttonWidth = 75;
        float buttonHeight = 75;

        // The first button centre is 37.5 + 12 = 49.5 in from the left edge, and each later button
        // adds 75 + 12 = 87, so Delete, Split, Pass, Replay and Refresh sit 49.5, 136.5, 223.5,
        // 310.5 and 397.5 from that edge.
        deleteX = -ScaledWidth()/2 + buttonWidth / 2 + padding;
        deleteY = DefaultScreenHeight/2 - buttonHeight/2 + bottomButtonsY - 10f;
        float incrX = padding;

		ui.AddComponent<CombinatHUDScreenHandler>();
		HUDScreenHandler handler = ui.GetComponent<HUDScreenHandler>();

        string n = "Delete";
        cont = uif.Create(gs, "Button",
            ui, n + "Button",
            new Rect(deleteX, deleteY, buttonWidth, buttonHeight),
            string.Empty, "CombinatHUDButtonHandler", "Button" + n);
		// Only a failed Delete button stops the build; the other widgets are created whatever
		// their results.
		if (cont == null) {
			return null;
		}

		 deleteX += buttonWidth + incrX;
        n = "Split";
        cont = uif.Create(gs, "Button",
			ui, n + "Button",
			new Rect(deleteX, deleteY, buttonWidth, buttonHeight),
			string.Empty, "CombinatHUDButtonHandler", "Button" + n);

		deleteX += buttonWidth + incrX;
		n = "Pass";
		cont = uif.Create(gs, "Button",
			ui, n + "Button",
			new Rect(deleteX, deleteY, buttonWidth, buttonHeight),
			string.Empty, "CombinatHUDButtonHandler", "Button" + n);

        deleteX += buttonWidth + incrX;
        n = "Replay";
        cont = uif.Create(gs, "Button",
			ui, n + "Button",
			new Rect(deleteX, deleteY, buttonWidth, buttonHeight),
			string.Empty, "CombinatHUDButtonHandler", "Button" + n);

        deleteX += buttonWidth + incrX;
        n = "Refresh";
        cont = uif.Create(gs, "Button",
            ui, n + "Button",
            new Rect(deleteX, deleteY, buttonWidth, buttonHeight),
            string.Empty, "CombinatHUDButtonHandler", "Button" + n);

		// Home and Help mirror the left row from the right edge, with centres at ScaledWidth()/2 −
		// 49.5 and ScaledWidth()/2 − 136.5.
		deleteX = ScaledWidth()/2 - buttonWidth / 2 - padding;
		n = "Home";
		cont = uif.Create(gs, "Button",
			ui, n + "Button",
			new UnityEngine.Rect(deleteX, deleteY, buttonWidth, buttonHeight),
			string.Empty, "CombinatHUDButtonHandler", "Button" + n);

		deleteX -= buttonWidth + incrX;
		n = "Help";
		cont = uif.Create(gs, "Button",
			ui, n + "Button",
			new UnityEngine.Rect(deleteX, deleteY, buttonWidth, buttonHeight),
			string.Empty, "CombinatHUDButtonHandler", "Button" + n);


		// Image above the X, Split...
		float imgW = 128;
		// The 128-pixel image is centred at −ScaledWidth()/2 + 100 and 37.5 + 64 = 101.5 below the
		// button row, so its top meets the buttons' bottom edge; it starts hidden.
		deleteX = -ScaledWidth()/2 + imgW / 2 + padding / 2 + 30;
		deleteY -= buttonHeight / 2 + imgW / 2;
		// buttonWidth and buttonHeight now stay 128, and the next-game label below reuses them as
		// a width of 128 × 1.5 = 192.
		buttonWidth = imgW;
		buttonHeight = imgW;
		cont = uif.Create(gs, "Sprite",
			ui, "ActionImage",
			new UnityEngine.Rect(deleteX, deleteY, buttonWidth, buttonHeight),
			string.Empty, string.Empty, string.Empty);
        UITools.SetActive(ui, "ActionImage", false);

		// Make next game buttons
		float ngTextSize = 40;
		// The next-game row centre is 23 above the lower screen edge: half the 40-pixel height
		// plus 3.
		deleteY = -DefaultScreenHeight/2 + ngTextSize/2 + 3;
		cont = uif.Create (gs, "Label",
			ui, "NextGameText",
			new UnityEngine.Rect (50, deleteY, buttonWidth * 1.5f, ngTextSize),
			"NextGame", string.Empty, string.Empty);

		cont = uif.Create (gs, "Button",
			ui, "NextGameButton",
			new UnityEngine.Rect (150, deleteY, ngTextSize, ngTextSize),
			string.Empty, "NextGameButtonHandler", "ButtonRightArrow");

		// make Team views
		// back drop
		float tgtX = -ScaledWidth()/2;
		// tgtX is still −ScaledWidth()/2, so the 208-wide team backplate is centred 104 in from
		// the left edge, and the unit popup backplate later aligns to the same edge.
		float tgtWidth = 208;
		float tgtHeight = TeamUIHeight;
		float baseY = TeamUIStartY;
		float tgtYSkip = TeamUIYSkip;


		cont = uif.Create(gs, "Sprite",
			ui, "TeamBackplate",
			new UnityEngine.Rect(tgtX + tgtWidth / 2, baseY, tgtWidth, tgtHeight),
			string.Empty, string.Empty, "Graphic_Backplate_Rows");

		UILabel lbl = null;
		if (ShowTeamInfo) {
			tgtWidth = 32;
			tgtHeight = 53;
			cont = uif.Create(gs, "Sprite",
				ui, "TeamArrow",
				new UnityEngine.Rect(tgtX + tgtWidth / 2, 0, 52, 53),
				string.Empty, string.Empty, "Arrow_E");
			// The arrow is created hidden, by switching off the object just returned for it.
			UITools.SetActive(cont, "TeamArrow", false);
			tgtHeight = 30;

			// The first team row is y = 33 + 275/2 − 30/2 − 9 = 146.5, and each of the
			// TeamLabelCount rows drops by 62.75, giving 146.5, 83.75, 21 and −41.75.
			deleteY = baseY + TeamUIHeight / 2 - tgtHeight / 2 - 9;
			deleteX = -ScaledWidth()/2;
			// Add the numbers and names
			for (int i=0; i<TeamLabelCount; i++) {
				tgtWidth = 100;
				cont = uif.Create(gs, "Label",
					ui, "TeamLabel" + i,
					new UnityEngine.Rect(deleteX + tgtWidth * 0.2f, deleteY, tgtWidth, tgtHeight),
					string.Empty, string.Empty, string.Empty);
				lbl = GameObjectUtils.GetComponentNamed<UILabel>(cont, "TeamLabel" + i);
				if (lbl != null) {
					lbl.OverrideScale = 0.4f;
					lbl.pivot = UIWidget.Pivot.Left;
					lbl.shrinkToFit = false;
				}

				tgtWidth = 50;
				// Move labels sit 30 in from the left edge, against 20 for the name labels, and
				// 62.75 × 0.65 ≈ 40.8 below their row's name label.
				cont = uif.Create(gs, "Label",
					ui, "TeamMoveLabel" + i,
					new UnityEngine.Rect(deleteX + tgtWidth * 0.6f, deleteY - tgtYSkip * 0.65f, tgtWidth, tgtHeight),
					string.Empty, string.Empty, string.Empty);
				lbl = GameObjectUtils.GetComponentNamed<UILabel>(cont, "TeamMoveLabel" + i);
				if (lbl != null) {
					lbl.OverrideScale = 0.5f;
					lbl.pivot = UIWidget.Pivot.Left;
					lbl.shrinkToFit = false;
				}

				deleteY -= tgtYSkip;
			}
		}




		// Make background for unit popup
		tgtWidth = 212;
		// The 212 × 288 popup backplate is centred at −ScaledWidth()/2 + 106 and
		// −DefaultScreenHeight/2 + 141, so its bottom edge reaches 3 past the lower screen edge.
		tgtHeight = 288;
		cont = uif.Create(gs, "Sprite",
			ui, "UnitPopupBackplate",
			new UnityEngine.Rect(tgtX + tgtWidth / 2, -DefaultScreenHeight/2 + tgtHeight / 2 - 3, tgtWidth, tgtHeight),
			string.Empty, string.Empty, "Popup_Info_Back");




		// Make the unit popups text fields
		float txtOffX = -ScaledWidth()/2;
		// txtY = −DefaultScreenHeight/2 + 285 equals the popup backplate's top edge (141 + 144),
		// so every popup field below is an offset down from that edge and right from the screen's
		// left edge.
		float txtY = -DefaultScreenHeight/2 + tgtHeight - 3;
        float lblWidth = 100;
        float lblHeight = 30;
        float lblScale = 0.6f;

		// top row
		cont = uif.Create(gs, "Label",
			ui, "PieceTeamText",
			new UnityEngine.Rect(txtOffX + 100, txtY - 22, lblWidth * 3, lblHeight),
			string.Empty, string.Empty, string.Empty);
		lbl = GameObjectUtils.GetComponentNamed<UILabel>(cont, "PieceTeamText");
		if (lbl != null) {
			lbl.OverrideScale = lblScale;
			lbl.shrinkToFit = false;
		}

		cont = uif.Create(gs, "Label",
			ui, "PieceLevelText",
			new UnityEngine.Rect(txtOffX + 24, txtY - 79, lblWidth, lblHeight),
			string.Empty, string.Empty, string.Empty);
		lbl = GameObjectUtils.GetComponentNamed<UILabel>(cont, "PieceLevelText");
		if (lbl != null) {
			lbl.OverrideScale = lblScale;
			lbl.shrinkToFit = false;
		}

		cont = uif.Create(gs, "Label",
			ui, "PieceUpgradesText",
			new UnityEngine.Rect(txtOffX + 176, txtY - 79, lblWidth, lblHeight),
			string.Empty, string.Empty, string.Empty);
		lbl = GameObjectUtils.GetComponentNamed<UILabel>(cont, "PieceUpgradesText");
		if (lbl != null) {
			lbl.OverrideScale = lblScale;
			lbl.shrinkToFit = false;
		}

		// below image on left
		cont = uif.Create(gs, "Label",
			ui, "PieceNameText",
			new UnityEngine.Rect(txtOffX + 55, txtY - 165, lblWidth, lblHeight),
			string.Empty, string.Empty, string.Empty);
		lbl = GameObjectUtils.GetComponentNamed<UILabel>(cont, "PieceNameText");
		if (lbl != null) {
			lbl.OverrideScale = lblScale;
			lbl.shrinkToFit = false;
			lbl.pivot = UIWidget.Pivot.Left;
		}

		// top right
		cont = uif.Create(gs, "Label",
			ui, "PieceMovesText",
			new UnityEngine.Rect(txtOffX + 173, txtY - 151, lblWidth, lblHeight),
			string.Empty, string.Empty, string.Empty);
		lbl = GameObjectUtils.GetComponentNamed<UILabel>(cont, "PieceMovesText");
		if (lbl != null) {
			lbl.OverrideScale = lblScale;
			lbl.shrinkToFit = false;
		}

		// right half
		cont = uif.Create(gs, "Label",
			ui, "PieceSpeedText",
			new UnityEngine.Rect(txtOffX + 220, txtY - 210, 200, 30),
			string.Empty, string.Empty, string.Empty);
		lbl = GameObjectUtils.GetComponentNamed<UILabel>(cont, "PieceSpeedText");
		if (lbl != null) {
			lbl.OverrideScale = lblScale;
			lbl.shrinkToFit = false;
			lbl.pivot = UIWidget.Pivot.Left;
		}
		cont = uif.Create(gs, "Label",
			ui, "PieceRetaliateText",
			new UnityEngine.Rect(txtOffX + 220, txtY - 235, 200, 30),
			string.Empty, string.Empty, string.Empty);
		lbl = GameObjectUtils.GetComponentNamed<UILabel>(cont, "PieceRetaliateText");
		if (lbl != null) {
			lbl.OverrideScale = lblScale;
			lbl.shrinkToFit = false;
			lbl.pivot = UIWidget.Pivot.Left;
		}

		cont = uif.Create(gs, "Label",
			ui, "PieceDamageText",
			new UnityEngine.Rect(txtOffX + 220, txtY - 258, 200, 30),
			string.Empty, string.Empty, string.Empty);
		lbl = GameObjectUtils.GetComponentNamed<UILabel>(cont, "PieceDamageText");
		if (lbl != null) {
			lbl.OverrideScale = lblScale;
			lbl.shrinkToFit = false;
			lbl.pivot = UIWidget.Pivot.Left;
		}

		// Make piece image
		float pix = txtOffX + 95;
		float piy = txtY - 110;
		float pissx = 110;
		float pissy = 110;
		Rect pirect = new Rect(pix, piy, pissx, pissy);
		cont = uif.Create(gs, "Texture",
			ui, "PieceBGImage",
			pirect,
			string.Empty, string.Empty, "");

		// The animal image shares the background's centre but is 5 smaller, leaving a 2.5-pixel
		// frame of PieceBGImage on each side.
		pirect = new Rect(pix, piy, pissx - 5, pissy - 5);
		cont = uif.Create(gs, "Texture",
			ui, "PieceAnimalImage",
			pirect,
			string.Empty, string.Empty, "");

		// Health bar
		float fx = txtOffX + 97;
		float fy = txtY - 190;
		float fssx = lblWidth * 2f;
		float fssy = (lblHeight);
        // The health bar back is 200 − 20 = 180 by 30 − 6 = 24, and the front is 2 smaller on each
        // axis at the same centre; the label over them is 200 × 30 at 1.1 times the usual scale,
        // 0.66.
        float fbssx = fssx - 20;
        float fbssy = fssy - 6;
        Rect fgHealthRect = new Rect(fx , fy, fbssx, fbssy);
		cont = uif.Create(gs, "Sprite",
			ui, "PieceHealthBarBG",
			fgHealthRect,
			string.Empty, string.Empty, "HealthBarBack");

        fgHealthRect = new Rect(fx , fy, fbssx - 2, fbssy - 2);
		cont = uif.Create(gs, "Sprite",
			ui, "PieceHealthBarFG",
            fgHealthRect,
			string.Empty, string.Empty, "HealthBarFront");

		cont = uif.Create(gs, "Label",
			ui, "PieceHealthText",
			new UnityEngine.Rect(txtOffX + 100, txtY - 189, fssx, fssy),
			string.Empty, string.Empty, string.Empty);
		lbl = GameObjectUtils.GetComponentNamed<UILabel>(cont, "PieceHealthText");
		if (lbl != null) {
			lbl.OverrideScale = lblScale * 1.1f;
			lbl.shrinkToFit = false;
		}

		// Money
		deleteX = ScaledWidth() * 0.39f;
		deleteY = DefaultScreenHeight / 2 - 15 + 6;
		tgtWidth = 16;
		tgtHeight = 16;
		cont = uif.Create(gs, "Sprite",
			ui, "MoneyImage",
			new UnityEngine.Rect(deleteX, deleteY, tgtWidth, tgtHeight),
			string.Empty, string.Empty, "Coins1");
		deleteX += tgtWidth / 2;

		tgtWidth = 100;
		deleteX += tgtWidth / 2 + 3;
		tgtHeight = 20;
		cont = uif.Create(gs, "Label",
			ui, "MoneyText",
			new UnityEngine.Rect(deleteX, deleteY, tgtWidth, tgtHeight),
			string.Empty, string.Empty, string.Empty);
		lbl = GameObjectUtils.GetComponentNamed<UILabel>(cont, "MoneyText");
		if (lbl != null) {
			lbl.OverrideScale = lblScale;
			lbl.shrinkToFit = false;
			lbl.pivot = UIWidget.Pivot.Left;
		}


		// Team title background
		float tiTOffY = 0;
		// With tiTOffY at 0, the title background, the coloured foreground and the team-name label
		// share one 400 × 60 rect at 13% of ScaledWidth() and DefaultScreenHeight/2 − 55; a
		// positive value shrinks the foreground by twice tiTOffY on each axis and shifts its
		// centre by tiTOffY.
		deleteX = ScaledWidth() * 0.13f;
		deleteY = DefaultScreenHeight/2 - 280 + 225;
		tgtWidth = 400 + tiTOffY * 2;
		tgtHeight = 60;
		cont = uif.Create(gs, "Sprite",
			ui, "TitleTeamBG",
			new UnityEngine.Rect(deleteX, deleteY, tgtWidth, tgtHeight),
			string.Empty, string.Empty, "black_square");

		deleteX += tiTOffY;
		tgtWidth -= tiTOffY * 2;
		deleteY += tiTOffY;
		tgtHeight -= tiTOffY * 2;
		cont = uif.Create(gs, "Sprite",
			ui, "TitleTeamFG",
			new UnityEngine.Rect(deleteX, deleteY, tgtWidth, tgtHeight),
			string.Empty, string.Empty, "TeamColor1");

		cont = uif.Create(gs, "Label",
			ui, "TitleTeamName",
			new UnityEngine.Rect(deleteX, deleteY, tgtWidth, tgtHeight),
			string.Empty, string.Empty, string.Empty);
		lbl = GameObjectUtils.GetComponentNamed<UILabel>(cont, "TitleTeamName");
		if (lbl != null) {
			lbl.OverrideScale = lblScale * 2f;
			lbl.shrinkToFit = false;
		}

		UITools.SetActive(ui, "TitleTeamColor", false);




		// Add The Text's
		tgtX = -ScaledWidth() * 0.37f;
		// The player name row centre is 6.5 below the top edge (half of 25, less 6) and 37% of
		// ScaledWidth() left of centre.
		float tgtY = DefaultScreenHeight / 2 - 25/2f + 6;
		tgtWidth = 400;
		tgtHeight = 25;
		cont = uif.Create(gs, "Label",
			ui, "PlayerNameText",
			new UnityEngine.Rect(tgtX, tgtY, tgtWidth, tgtHeight),
			string.Empty, string.Empty, string.Empty);
		lbl = GameObjectUtils.GetComponentNamed<UILabel>(cont, "PlayerNameText");
		if (lbl != null) {
			lbl.OverrideScale = lblScale;
			lbl.shrinkToFit = false;
		}

		return ui;
	}
}
