/*
 * Builds the full-screen ranch profile screen. The base class makes the root and a panel is
 * confirmed, then a VhorsePlayerShowScreenHandler is attached and every widget is made by one
 * UIFactory under the root, each with its own name. Positions come from the scaled screen size,
 * with x running from minus to plus half the width, so x 0 is the horizontal centre. A running y
 * value, ty, steps down the screen as rows are added. Some x and width variables are reused for
 * each region in turn: a header and level strip, a column of eight buttons, a stats panel and a
 * subscription info panel.
 */
using UnityEngine;
using Domain;

public class VhorseUIGenPlayerShow : BaseUIGen
{
    public VhorseUIGenPlayerShow()
    {
    }

    public override GameObject CreateUI(GameState gs, string name, string header,
    float width, float height, string layerName = "", UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
    {
        // Missing game state or an empty name returns null before anything is built.
        if (gs == null || string.IsNullOrEmpty(name))
        {
            return null;
        }

        // The caller's header, width and height are replaced by the fixed header "Ranch" and the
        // full screen size.
        GameObject uiRoot = base.CreateUI(gs, name, "Ranch", ScreenInfo.width, ScreenInfo.height, layerName, headerPivot);

        if (uiRoot == null)
        {
            return null;
        }

        // If the root has no panel, null is returned and the root the base class already made is
        // not handed back.
        GameObject panel = UITools.GetPanel(uiRoot);
        if (panel == null)
        {
            return null;
        }

        UIFactory factory = new UIFactory();
        GameObject newObj = null;

        // All logic goes here
        uiRoot.AddComponent<VhorsePlayerShowScreenHandler>();

        // Logic for positions
        float ty = 250;
        float bottomypos = 35;
        float screenwidth = BaseUIGen.ScaledWidth();
        float screenheight = BaseUIGen.ScaledHeight();
        // Example with a scaled width of 1600 and height of 900: screenxleft is -800, screenxright
        // 800, screenyup 450 and screenydown -450.
        float screenxleft = (screenwidth / 2f) * -1;
        float screenxright = (screenwidth / 2f);
        float screenyup = (screenheight / 2f);
        float screenydown = (screenyup) * -1;
        // One fortieth of the width (40 at 1600 wide) is used as the margin from the screen edges.
        float offsetdef = (screenwidth / 40f);
        float offsetdef135 = offsetdef / 1.65f;
        // A quarter-ish slice of the width: 1600 / 4.1 is about 390.2.
        float lratio = (screenwidth / 4.1f);
        float lratioh = lratio * 1.2f;
        float rratio = (lratio * 2f) + offsetdef;
        // This is -800 + 195.1 + 40 = -564.9 at 1600 wide, the x that the ranch-name input row and
        // the button column are placed from.
        float crratioinit = screenxleft + (lratio / 2) + offsetdef;

        Color gold = new Color(0.97f, 0.79f, 0.40f);

        // The red error label starts empty and sits 20 below the starting y of 250, at the centre.
        newObj = factory.Create(gs, "Label", uiRoot, "ErrorText", new Rect(0, ty - 20f, 500, 30),
        string.Empty, string.Empty, string.Empty, Color.red, UIWidget.Pivot.Center, string.Empty, string.Empty);
        // Only this Create result is checked. On failure the root is returned with the handler
        // attached but no other widgets.
        if (newObj == null)
        {
            return uiRoot;
        }

        // The top row sits one margin below the top edge: 450 - 40 = 410 at 900 high.
        ty = (screenyup) - offsetdef;
        // This works out to -800 + 60 = -740, the left x shared by the ranch name and player name
        // labels.
        float namelbl = screenxleft + offsetdef * 1.5f; 

        newObj = factory.Create(gs, "Label", uiRoot, "RanchNamelbl", new Rect(namelbl, ty, screenwidth * 0.45f, 40), "Unnamed Ranch",
        string.Empty, "left", gold, UIWidget.Pivot.Center, string.Empty, "WTF");

        // The label is looked up by name on the created object. If it is not found, the scaling
        // and outline are skipped.
        UILabel namelblro = GameObjectUtils.GetComponentNamed<UILabel>(newObj, "RanchNamelbl");
        // Text scale grows with the width: 1600 / 900 is about 1.78, and 900 wide gives 1.
        float nameresize = screenwidth / 900;
        if (namelblro != null)
        {
            namelblro.OverrideScale = nameresize;
            namelblro.effectDistance = new Vector2(1, 1);
            namelblro.effectStyle = UILabel.Effect.Outline;
        }

        // The player name row goes 45 below the ranch name.
        ty = ty - 45;

        newObj = factory.Create(gs, "Label", uiRoot, "MyNameText", new Rect(namelbl, ty, 500, 30),
        string.Empty, string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");

        // bgstats2
        lratio = screenwidth * 0.48f;
        // The backing strip is 0.48 of the width (768 at 1600), centred at half that (384), on the
        // same row as the player name.
        screenxleft = lratio / 2;

        newObj = factory.Create(gs, "Sprite", uiRoot, "bgstats2", new Rect(screenxleft, ty, lratio, 110),
        string.Empty, string.Empty, "gui_housing_description", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

        // Level information
        screenxleft = 0.02f * screenwidth + 20;

        newObj = factory.Create(gs, "Label", uiRoot, "MyLevelText", new Rect(screenxleft, ty + 5, lratio * 0.32f, 30),
        "Level 0 ", string.Empty, "left", gold, UIWidget.Pivot.Center, string.Empty, "SWISS");

        // The bar x is 52 + 384 = 436. With a Left pivot, the bar extends right from there, 0.65 ×
        // 768 ≈ 499 wide.
        screenxleft = screenxleft + (lratio * 0.5f);

        newObj = factory.Create(gs, "Sprite", uiRoot, "NonEnergyBar", new Rect(screenxleft, ty, lratio * 0.65f, 50),
        string.Empty, string.Empty, "lvlbar_empty", gold, UIWidget.Pivot.Left, string.Empty, string.Empty);

        // The XP text shares the bar's x, 35 below the level row.
        newObj = factory.Create(gs, "Label", uiRoot, "MyXPText", new Rect(screenxleft, ty - 35, lratio * 0.25f, 10),
        "99/100 XP", string.Empty, string.Empty, Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");

        // Set second name here
        ty = ty - 55f;

        // The label, input and save button are offset from crratioinit: about -714.9, -314.9 and
        // -64.9 at 1600 wide.
        newObj = factory.Create(gs, "Label", uiRoot, "SetSecondNameLabel", new Rect(crratioinit - 150f, ty, 500, 30),
        "Set Ranch Name:", string.Empty, "left", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

        newObj = factory.Create(gs, "Input", uiRoot, "RanchNameInput", new Rect(crratioinit + 250f, ty, 360f, 30),
        string.Empty, "VhorsePlayerShowButtonHandler", "gui_menu_grid_textHousing", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

        newObj = factory.Create(gs, "Button", uiRoot, "SetSecondNameButton", new Rect(crratioinit + 500f, ty, 100, 50),
        "Save", "VhorsePlayerShowButtonHandler", "gui_meter_housing", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

        ty = ty - 35f;

        // This second error label, also empty, goes 35 below the name input row.
        newObj = factory.Create(gs, "Label", uiRoot, "NameErrorText", new Rect(crratioinit - 150f, ty, 700, 20),
        string.Empty, string.Empty, "left", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

        // Buttons
        bottomypos = 60f;

        // The first button is 60 below. Its y is kept in by, and both right-hand panels are
        // positioned from it.
        ty = ty - bottomypos;
        float by = ty;

        // The column moves 50 left, to about -614.9.
        crratioinit = crratioinit - 50;

        // Eight 200 by 50 buttons follow, each 60 lower than the last, so the centres span 420.
        // All of them name VhorsePlayerShowButtonHandler.
        newObj = factory.Create(gs, "Button", uiRoot, "VisitRanchButton", new Rect(crratioinit, ty, 200, 50),
        "Visit", "VhorsePlayerShowButtonHandler", "gui_meter_housing", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

        ty = ty - bottomypos;

        newObj = factory.Create(gs, "Button", uiRoot, "AnimalSearchButton", new Rect(crratioinit, ty, 200, 50),
        "Search Animals", "VhorsePlayerShowButtonHandler", "gui_meter_housing", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

        ty = ty - bottomypos;

        newObj = factory.Create(gs, "Button", uiRoot, "BreedAnimalsButton", new Rect(crratioinit, ty, 200, 50),
        "Breed", "VhorsePlayerShowButtonHandler", "gui_meter_housing", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

        ty = ty - bottomypos;

        newObj = factory.Create(gs, "Button", uiRoot, "TakeTurnButton", new Rect(crratioinit, ty, 200, 50),
        "Take Turn", "VhorsePlayerShowButtonHandler", "gui_meter_housing", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

        ty = ty - bottomypos;

        newObj = factory.Create(gs, "Button", uiRoot, "InventoryButton", new Rect(crratioinit, ty, 200, 50),
        "Inventory", "VhorsePlayerShowButtonHandler", "gui_meter_housing", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

        ty = ty - bottomypos;

        newObj = factory.Create(gs, "Button", uiRoot, "AvatarButton", new Rect(crratioinit, ty, 200, 50),
        "Avatar", "VhorsePlayerShowButtonHandler", "gui_meter_housing", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

        ty = ty - bottomypos;

        newObj = factory.Create(gs, "Button", uiRoot, "BidsButton", new Rect(crratioinit, ty, 200, 50),
        "My Bids", "VhorsePlayerShowButtonHandler", "gui_meter_housing", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

        ty = ty - bottomypos;

        newObj = factory.Create(gs, "Button", uiRoot, "FriendsButton", new Rect(crratioinit, ty, 200, 50),
        "Friends", "VhorsePlayerShowButtonHandler", "gui_meter_housing", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

        // Just for the stats
        lratio = (screenwidth * 0.5f);
        // The stats panel is half the width (800). Its centre is -614.9 + 140 + 400 = -74.9, which
        // is kept in cy for the divider line.
        crratioinit = crratioinit + 140 + (lratio / 2);
        float cy = crratioinit;

        // The panel is 480 tall, centred 215 below the first button's y.
        newObj = factory.Create(gs, "Sprite", uiRoot, "bgstats", new Rect(crratioinit, by - 215, lratio, 480),
        string.Empty, string.Empty, "gui_housing_stats", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

        // Left side initial x
        crratioinit = crratioinit - (lratio / 2) + 30;

        // Just for the stats
        ty = by - 15;
        // ty2 records the first stats row so the info panel title lines up with it.
        float ty2 = ty;

        // Right side initial x
        rratio = crratioinit + lratio - 30;

        // The row left x is -74.9 - 400 + 30 = -444.9 and rratio is -444.9 + 800 - 30 = 325.1.
        // Icons sit at the left x, labels 30 to its right, and buttons 70 left of rratio.
        newObj = factory.Create(gs, "Sprite", uiRoot, "SponsorIcon", new Rect(crratioinit, ty, 50, 50),
        string.Empty, string.Empty, "coin", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

        newObj = factory.Create(gs, "Label", uiRoot, "SponsorLabel", new Rect(crratioinit + 30, ty, lratio, 20),
        "Time Subscribed here", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");

        // Subscribe names VhorseHUDButtonHandler, while the currency buttons below name
        // VhorseStoreButtonHandler.
        newObj = factory.Create(gs, "Button", uiRoot, "ButtonStore", new Rect(rratio - 70, ty, 120, 30),
        "Subscribe", "VhorseHUDButtonHandler", "gui_meter_housing", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

        ty = ty - bottomypos;

        newObj = factory.Create(gs, "Label", uiRoot, "BreedingLabel", new Rect(crratioinit + 30, ty, lratio, 20),
        "## Breedings Left", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");

        ty = ty - bottomypos;

        newObj = factory.Create(gs, "Label", uiRoot, "MaxHorseLabel", new Rect(crratioinit + 30, ty, lratio, 20),
        "##/## Horse Capacity", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");

        // Line
        ty = ty - bottomypos / 2;

        // The divider goes half a step (30) below the capacity row, at the panel centre, 2 tall
        // and panel-wide.
        newObj = factory.Create(gs, "Sprite", uiRoot, "bgItemline", new Rect(cy, ty, lratio, 2f),
        string.Empty, string.Empty, "ButtonNormal", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

        // The next row goes 40 below the divider, completing a 70 gap from the capacity row.
        ty = ty - bottomypos / 2 - 10;

        // Gold
        newObj = factory.Create(gs, "Sprite", uiRoot, "CoinIcon", new Rect(crratioinit, ty, 50, 50),
        string.Empty, string.Empty, "gui_currency_coin_00", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

        newObj = factory.Create(gs, "Label", uiRoot, "CoinLabel", new Rect(crratioinit + 30, ty, lratio, 20),
        "#####", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");

        newObj = factory.Create(gs, "Button", uiRoot, "ButtonViewShopItem15", new Rect(rratio - 70, ty, 120, 30),
        "Get More", "VhorseStoreButtonHandler", "gui_meter_housing", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

        ty = ty - bottomypos;

        // Orb
        newObj = factory.Create(gs, "Sprite", uiRoot, "OrbIcon", new Rect(crratioinit, ty, 50, 50),
        string.Empty, string.Empty, "gui_currency_orb_00", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

        newObj = factory.Create(gs, "Label", uiRoot, "OrbLabel", new Rect(crratioinit + 30, ty, lratio, 20),
        "#####", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");

        newObj = factory.Create(gs, "Button", uiRoot, "ButtonViewStore", new Rect(rratio - 70, ty, 120, 30),
        "Get More", "VhorseStoreButtonHandler", "gui_meter_housing", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

        ty = ty - bottomypos;

        // Wilds
        newObj = factory.Create(gs, "Sprite", uiRoot, "WildIcon", new Rect(crratioinit, ty, 50, 50),
        string.Empty, string.Empty, "wildhorse", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
        newObj = factory.Create(gs, "Label", uiRoot, "WildLabel", new Rect(crratioinit + 30, ty, lratio, 20),
        "## Wild Catches Available", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");

        newObj = factory.Create(gs, "Button", uiRoot, "ButtonViewShopItem3", new Rect(rratio - 70, ty, 120, 30),
           "Get More", "VhorseStoreButtonHandler", "gui_meter_housing", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

        ty = ty - bottomypos;

        // Foundation
        newObj = factory.Create(gs, "Sprite", uiRoot, "FoundyIcon", new Rect(crratioinit, ty, 50, 50),
        string.Empty, string.Empty, "foundationpair", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);
        newObj = factory.Create(gs, "Label", uiRoot, "FoundyLabel", new Rect(crratioinit + 30, ty, lratio, 20),
        "## Foundation Pairs Available", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");

        // This button sits 130 left of the Get More button on the same row, at rratio - 200.
        newObj = factory.Create(gs, "Button", uiRoot, "FoundationPairButton", new Rect(rratio - 200, ty, 120, 30),
           "Get Pair", "VhorseStoreButtonHandler", "gui_meter_housing", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

        newObj = factory.Create(gs, "Button", uiRoot, "ButtonViewShopItem1", new Rect(rratio - 70, ty, 120, 30),
           "Get More", "VhorseStoreButtonHandler", "gui_meter_housing", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

        // Info
        crratioinit = cy + lratio / 2 + 20 + (screenwidth * 0.12f);

        // The info panel centre is -74.9 + 400 + 20 + 192 = 537.1. It is a quarter of the width
        // (400) wide, 215 tall, and centred 85 below the first button.
        lratio = screenwidth * 0.25f;

        newObj = factory.Create(gs, "Sprite", uiRoot, "bgstats2", new Rect(crratioinit, by - 85, screenwidth * 0.25f, 215),
        string.Empty, string.Empty, "gui_housing_stats", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

        // The left x is 537.1 + 10 - 200 = 347.1, and the title is drawn 10 further right.
        crratioinit = crratioinit + 10 - lratio / 2;

        // Restarting at ty2 puts the title level with the sponsor row.
        ty = ty2;

        newObj = factory.Create(gs, "Label", uiRoot, "InfoLabel", new Rect(crratioinit + 10, ty, lratio, 20),
        "Subscription Includes:", string.Empty, "left", gold, UIWidget.Pivot.Center, string.Empty, "SWISS");

        // The arrow uses the stats panel's rratio (325.1), one 60 step below ty2, level with the
        // breedings label.
        newObj = factory.Create(gs, "Sprite", uiRoot, "SponsorInfoArrow", new Rect(rratio, ty2 - bottomypos, 50, 50),
        string.Empty, string.Empty, "gui_btn_arrow_rgt", default(Color), UIWidget.Pivot.Center, string.Empty, string.Empty);

        // The info lines use 30 spacing instead of 60.
        bottomypos = 30;

        ty = ty - bottomypos;
        // Lines are indented 20 past the panel's left x and are 85% of 400 = 340 wide.
        crratioinit = crratioinit + 20;

        newObj = factory.Create(gs, "Label", uiRoot, "InfoLabel1", new Rect(crratioinit, ty, lratio * 0.85f, 15),
        "Unlimited animals & breeding", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");

        ty = ty - bottomypos;

        newObj = factory.Create(gs, "Label", uiRoot, "InfoLabel2", new Rect(crratioinit, ty, lratio * 0.85f, 15),
        "Increased nightly coins", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");

        ty = ty - bottomypos;

        newObj = factory.Create(gs, "Label", uiRoot, "InfoLabel3", new Rect(crratioinit, ty, lratio * 0.85f, 15),
        "Ability to create events", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");

        ty = ty - bottomypos;

        newObj = factory.Create(gs, "Label", uiRoot, "InfoLabel4", new Rect(crratioinit, ty, lratio * 0.85f, 15),
        "Wild Horse restrictions removed", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");

        // The close button is added after every other widget.
        AddNewCloseButton(gs, uiRoot, string.Empty);

        return uiRoot;
    }
}
