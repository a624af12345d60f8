/*
 * Builds the inventory screen. After the base class creates the screen object, CreateUI attaches
 * VhorseInventoryScreenHandler and places every widget through a UIFactory, deriving positions
 * from the scaled width and height. The layout has an item detail strip near the top, a
 * twelve-cell grid on the left and a stat panel in the centre with six rows of labels, values,
 * arrows and bonuses. Controls for rotating and equipping sit on the right. Buttons route to
 * VhorseInventoryButtonHandler, and widgets carry names such as ItemName or statSpeed, so renaming
 * one must be matched wherever that name is looked up.
 */
using UnityEngine;
using Common;
using Domain;
using Services;

public class VhorseUIGenInventory : BaseUIGen
{
	public VhorseUIGenInventory() : base()
	{
		return;
	}


	public override GameObject CreateUI(GameState gs, string name, string header, float width, float height, string layerName = "", UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
	{
		// A null game state or an empty screen name yields null before anything is created.
		if (gs == null || string.IsNullOrEmpty(name) == true)
		{
			return null;
		}

        // The header, width and height arguments are not used: the title is fixed to Inventory and
        // the size comes from ScreenInfo. Only layerName and headerPivot pass through.
        GameObject screenUI = base.CreateUI(gs, name, "Inventory", ScreenInfo.width, ScreenInfo.height, layerName, headerPivot);
		if (screenUI == null)
		{
			return null;
		}
        
		// The panel is only checked for existence, and a missing panel returns null. The widgets
		// below are parented to screenUI, not to this panel.
		GameObject panel = UITools.GetPanel(screenUI);
        if (panel == null)
        {
            return null;
        }

        UIFactory factory = new UIFactory();
        GameObject ui = null;

		// screen
		screenUI.AddComponent<VhorseInventoryScreenHandler>();

		// get the width we would use if this was maximized
		float sw = ScaledWidth();
		// Every offset below is derived from sw and sh. For example, sw = 800 gives cx = -400,
		// ustep = 20, ulx ≈ 195.1 and uilx ≈ 410.2.
		float sh = ScaledHeight();
        float contentHeight = sh - 100;


        Color yellowish = new Color(0.97f, 0.79f, 0.40f);


        // error message, we may not use this, it stays off screen
        ui = factory.Create(gs, "Label", screenUI, "ErrorText", new Rect(0f, -300, sw, 30f), string.Empty, string.Empty,
				string.Empty, Color.red, UIWidget.Pivot.Center, string.Empty, string.Empty);


		// Positions are offsets from the screen centre: cx and ux are the left and right edges,
		// and cy and uy are the top and bottom, each half the scaled size away from centre.
		float cx = sw / 2.0f * -1;
		float ux = sw / 2.0f;

		float cy = sh / 2.0f;
		float uy = cy * -1.0f;

		// ustep, one fortieth of the width, is the spacing unit for the top section. hover starts
		// at ustep / 1.65 but is reset to 5 before the grid.
		float ustep = sw / 40.0f;
		float hover = ustep / 1.65f;

		// background elements
		float ulx = sw / 4.1f;
		float prolx = ulx * 1.2f;
		// uilx, twice ulx plus one step, is the width of the item detail background and its
		// divider, and it scales the x of the four ItemStat labels.
		float uilx = (ulx * 2.0f) + ustep;

		// all inventory items
		float ly = cy - ustep * 3.0f;
		// ly sits three steps below the top edge. With sh = 600 and ustep = 20 it is 240, so these
		// tabs are centred at y 170 and ItemName, the stats header and ItemDesc at 305, 275 and
		// 225.
		ui = factory.Create(gs, "Button", screenUI, "AllInv", new Rect(cx + ustep + 75, ly - 70, 150, 40), "Inventory Items", "VhorseInventoryButtonHandler", "gui_meter_housing", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
		// The second tab is centred 150 plus one step right of the first and has the same 150
		// width, leaving a gap of exactly one ustep between them.
		ui = factory.Create(gs, "Button", screenUI, "EquippedItems", new Rect(cx + ustep + 225 + ustep, ly - 70, 150, 40), "Equipped Items", "VhorseInventoryButtonHandler", "gui_meter_housing", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");

		ui = factory.Create(gs, "Sprite", screenUI, "bgItem", new Rect(cx / 2 + ustep,  ly+20, uilx, 120), string.Empty, string.Empty, "gui_housing_description", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

		ui = factory.Create(gs, "Label", screenUI, "ItemName", new Rect(cx + ustep + 6, ly + 65, 200, 30), "Item Name", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "WTF");
		ui = factory.Create(gs, "Label", screenUI, "stat", new Rect(cx + ustep + 6, ly + 35, 200, 30), "Item Stats", string.Empty, "left", yellowish, UIWidget.Pivot.Center, string.Empty, "WTF");

		ui = factory.Create(gs, "Sprite", screenUI, "bgItemline", new Rect(cx / 2 + ustep, ly+10, uilx-20, 4), string.Empty, string.Empty, "ButtonNormal", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
		ui = factory.Create(gs, "Sprite", screenUI, "bgItemline", new Rect((cx / 2) - (ustep * 3), ly + 45, 4, 50), string.Empty, string.Empty, "ButtonNormal", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

		ui = factory.Create(gs, "Label", screenUI, "ItemDesc", new Rect(cx + ustep + 6, ly - 15, uilx - 10, 26), "Item Description", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
		// ItemStat1 to ItemStat4 form a two-by-two block at 0.4 and 0.7 of uilx across, on the
		// same two rows as ItemName and the stats header. They start with empty text.
		ui = factory.Create(gs, "Label", screenUI, "ItemStat1", new Rect(cx + (uilx * 0.4f), ly + 65, 180, 20), string.Empty, string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
		ui = factory.Create(gs, "Label", screenUI, "ItemStat2", new Rect(cx + (uilx * 0.4f), ly + 35, 180, 20), string.Empty, string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
		ui = factory.Create(gs, "Label", screenUI, "ItemStat3", new Rect(cx + (uilx * 0.7f), ly + 65, 180, 20), string.Empty, string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
		ui = factory.Create(gs, "Label", screenUI, "ItemStat4", new Rect(cx + (uilx * 0.7f), ly + 35, 180, 20), string.Empty, string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");


		// horse inventory
		float tox = sw / 12f;
		// The grid starts one step in from the left edge, shifted right by half a cell because
		// cells are centred on their x. The variable to keeps that x as the start of every row.
		cx = (cx + ustep) + (tox * 0.5f);
		float to = cx;

		float s33 = tox;
		ly = 0.0f - ustep + (s33 / 2.25f);
		float lly = s33;
		// From here hover is the 5-unit gap between grid cells; it also widens the stat box below.
		hover = 5.0f;

		int i;
		// Twelve cells are laid out in rows of four: after every fourth cell, x returns to to and
		// y drops by one cell plus the gap. With sw = 800, tox ≈ 66.7, so the rows sit at y ≈
		// 66.7, -5 and -76.7, and the columns are 71.7 apart.
		for (i = 1; i <= 12; i++)
		{
			ui = factory.Create(gs, "Sprite", screenUI, "bgitem" + i, new Rect(cx, lly, tox, tox),
					string.Empty, string.Empty, "gui_menu_grid_block_std", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

			if (i % 4 == 0)
			{
				cx = to;
				lly = lly - s33 - hover;
			}
			else
			{
				cx = cx + s33 + hover;
			}
		}


		// On animal inventory
		s33 = tox * 3.0f + 10;

		// The stat panel is centred horizontally. s33 is now its height: three cell sizes plus 10.
		cx = 0;

		ui = factory.Create(gs, "Sprite", screenUI, "onanimalstatbox", new Rect(cx, -5, ulx + hover, s33),
				string.Empty, string.Empty, "gui_housing_stats", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

		ui = factory.Create(gs, "Label", screenUI, "AnimalName", new Rect(cx, 175 - ustep, 180, 20), "AnimalName", string.Empty, string.Empty, yellowish, UIWidget.Pivot.Center, string.Empty, "WTF");
		// This divider still uses the sw / 40 step, because ustep is replaced on the next line.
		ui = factory.Create(gs, "Sprite", screenUI, "bgItemline", new Rect(cx, (135+5)-ustep, ulx, 4), string.Empty, string.Empty, "ButtonNormal", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
		// From here ustep is a fixed 45, so ly is 55 and the six rows sit at 55, 15, -25, -65,
		// -105 and -145, forty units apart. Every column below reuses these row offsets, so adding
		// a row needs a matching entry in each column.
		ustep = 45;
		ly = 100 - ustep;

		ui = factory.Create(gs, "Label", screenUI, "lblSpeed", new Rect(cx-(ulx*0.48f), ly, 130, 20), "SPEED", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
		ui = factory.Create(gs, "Label", screenUI, "lblIntel", new Rect(cx-(ulx*0.48f), ly-40, 130, 20), "INTELLIGENCE", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
		ui = factory.Create(gs, "Label", screenUI, "lblMove", new Rect(cx - (ulx * 0.48f), ly-80, 130, 20), "MOVEMENT", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
		ui = factory.Create(gs, "Label", screenUI, "lblEnd", new Rect(cx - (ulx * 0.48f), ly-120, 130, 20), "ENDURANCE", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
		ui = factory.Create(gs, "Label", screenUI, "lblStr", new Rect(cx - (ulx * 0.48f), ly-160, 130, 20), "STRENGTH", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
		ui = factory.Create(gs, "Label", screenUI, "lblAgi", new Rect(cx - (ulx * 0.48f), ly-200, 130, 20), "AGILITY", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
		//Horse Stats
		ui = factory.Create(gs, "Sprite", screenUI, "bgItemline", new Rect(cx, ly-100, 4, s33 * 0.75f), string.Empty, string.Empty, "ButtonNormal", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

		// uy is reused here as an x coordinate. Values start 9 units right of the centre divider,
		// while their labels sit left of it at -0.48 ulx.
		uy = cx + 9;

		ui = factory.Create(gs, "Label", screenUI, "statSpeed", new Rect(uy, ly, 400, 15), "(000)+000", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
		ui = factory.Create(gs, "Label", screenUI, "statIntel", new Rect(uy, ly - 40, 400, 15), "(000)+000", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
		ui = factory.Create(gs, "Label", screenUI, "statMove", new Rect(uy, ly - 80, 400, 15), "(000)+000", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
		ui = factory.Create(gs, "Label", screenUI, "statEnd", new Rect(uy, ly - 120, 400, 15), "(000)+000", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
		ui = factory.Create(gs, "Label", screenUI, "statStr", new Rect(uy, ly - 160, 400, 15), "(000)+000", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
		ui = factory.Create(gs, "Label", screenUI, "statAgi", new Rect(uy, ly - 200, 400, 15), "(000)+000", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");

		float arrowbuttonsy = 20;
		// The arrow sprites sit at 0.55 ulx on each of the six rows, and all six share one name.
		uy = cx + (ulx * 0.55f);
		ui = factory.Create(gs, "Sprite", screenUI, "rtarrow", new Rect(uy, ly, arrowbuttonsy, arrowbuttonsy), string.Empty, string.Empty, "singlearrowright", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
		ui = factory.Create(gs, "Sprite", screenUI, "rtarrow", new Rect(uy, ly - 40, arrowbuttonsy, arrowbuttonsy), string.Empty, string.Empty, "singlearrowright", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
		ui = factory.Create(gs, "Sprite", screenUI, "rtarrow", new Rect(uy, ly - 80, arrowbuttonsy, arrowbuttonsy), string.Empty, string.Empty, "singlearrowright", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
		ui = factory.Create(gs, "Sprite", screenUI, "rtarrow", new Rect(uy, ly - 120, arrowbuttonsy, arrowbuttonsy), string.Empty, string.Empty, "singlearrowright", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
		ui = factory.Create(gs, "Sprite", screenUI, "rtarrow", new Rect(uy, ly - 160, arrowbuttonsy, arrowbuttonsy), string.Empty, string.Empty, "singlearrowright", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
		ui = factory.Create(gs, "Sprite", screenUI, "rtarrow", new Rect(uy, ly - 200, arrowbuttonsy, arrowbuttonsy), string.Empty, string.Empty, "singlearrowright", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);



		// A narrower second box at 0.65 ulx spans 0.8 of the panel height, and the bonus labels
		// sit slightly left of it at 0.6 ulx. Its y of -40 comes from the fixed 45 step: 0 - 45 +
		// 5.
		uy = cx + (ulx * 0.65f);
		ui = factory.Create(gs, "Sprite", screenUI, "onanimalstatbox2", new Rect(uy, 0.0f-ustep+5, ulx * 0.15f, s33*0.8f),
			string.Empty, string.Empty, "gui_housing_stats", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
		uy = cx + (ulx * 0.6f);
		ui = factory.Create(gs, "Label", screenUI, "bonusSpeed", new Rect(uy, ly, 400, 15), "00", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
		ui = factory.Create(gs, "Label", screenUI, "bonusIntel", new Rect(uy, ly - 40, 400, 15), "00", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
		ui = factory.Create(gs, "Label", screenUI, "bonusMove", new Rect(uy, ly - 80, 400, 15), "00", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
		ui = factory.Create(gs, "Label", screenUI, "bonusEnd", new Rect(uy, ly - 120, 400, 15), "00", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
		ui = factory.Create(gs, "Label", screenUI, "bonusStr", new Rect(uy, ly - 160, 400, 15), "00", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
		ui = factory.Create(gs, "Label", screenUI, "bonusAgi", new Rect(uy, ly - 200, 400, 15), "00", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");

		// These two buttons sit just below the grid's last row at y = -1.9 cells (≈ -126.7 with sw
		// = 800). One is 40 units left of the first column and the other 3.5 cells right of it.
		ui = factory.Create(gs, "Button", screenUI, "MoveInventoryRight", new Rect(to - 40, 0f-(tox * 1.9f), 40, 40), string.Empty, "VhorseInventoryButtonHandler", "ButtonRotateLeftsm", default(Color), UIWidget.Pivot.Center, "ButtonRightArrow");
		ui = factory.Create(gs, "Button", screenUI, "MoveInventoryLeft", new Rect(to + (tox * 3.5f), 0f - (tox * 1.9f), 40, 40), string.Empty, "VhorseInventoryButtonHandler", "ButtonRotateRightsm", default(Color), UIWidget.Pivot.Center, "ButtonRightArrow");


		// OrbText is a wide label that starts empty, placed under the stat panel 22% of the height
		// below centre.
		ui = factory.Create(gs, "Label", screenUI, "OrbText", new Rect(cx - (ulx * 0.5f), 0f - (sh * 0.22f), ulx*2, 60), string.Empty, string.Empty,
				"left", yellowish, UIWidget.Pivot.Center, string.Empty, "SWISS");


		// horsepanel is a 1 by 1 sprite with no image, placed at the same point as lblpanel on the
		// right.
		ui = factory.Create(gs, "Sprite", screenUI, "horsepanel",
						   new Rect(sw*0.33f, 0f - (0.22f * sh), 1, 1), string.Empty, string.Empty, "None", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

		ui = factory.Create(gs, "Label", screenUI, "lblpanel", new Rect(sw*0.33f, 0f - (0.22f * sh), 200, 30), string.Empty, string.Empty,
				string.Empty, yellowish, UIWidget.Pivot.Center, string.Empty, "SWISS");


		// cx now marks the right-hand column for the Equip button. The rotate buttons share ly and
		// sit at 0.21 and 0.47 of the width, on either side of that column.
		cx = sw*0.34f;
		ly = 0f - (0.20f * sh);

		ui = factory.Create(gs, "Button", screenUI, "RotateHorseRight", new Rect(sw*0.21f, ly, 40, 40), string.Empty, "VhorseInventoryButtonHandler", "ButtonRotateLeftsm", default(Color), UIWidget.Pivot.Center, "ButtonRightArrow");
		ui = factory.Create(gs, "Button", screenUI, "RotateHorseLeft", new Rect(sw * 0.47f, ly, 40, 40), string.Empty, "VhorseInventoryButtonHandler", "ButtonRotateRightsm", default(Color), UIWidget.Pivot.Center, "ButtonRightArrow");

		// Its width of two cells plus 5 equals two grid cells and the gap between them.
		ui = factory.Create(gs, "Button", screenUI, "EquipItem", new Rect(cx, 0f - (0.25f * sh)-10, (tox * 2.0f)+5, 40), "Equip Item", "VhorseInventoryButtonHandler", "gui_meter_housing", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
		


		// The close button is added after all other widgets.
		AddNewCloseButton(gs, screenUI, string.Empty);

		return screenUI;
	}
}
