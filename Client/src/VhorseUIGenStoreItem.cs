/*
 * Builds the store item detail screen as NGUI labels, sprites and buttons under one root
 * container, which it returns. After the base class makes the root, a VhorseStoreItemScreenHandler
 * is attached and every element is made by a UIFactory under a fixed name. Buttons get their
 * handler class by string name. All positions come from the scaled screen size: a left panel with
 * item text, a price box and a six-row stat table, a right panel with a model placeholder and
 * rotate buttons, and a bottom banner with store tabs and currency readouts. It returns null when
 * the game state or name is missing, or when the root or its panel cannot be made.
 */
using System;

using UnityEngine;

using Domain;
using Services;


public class VhorseUIGenStoreItem : BaseUIGen
{
    /**
     * Default constructor.
     *
     * Just calls the parent class's constructor - nothing to see here.
     */
    public VhorseUIGenStoreItem()
        : base()
    {
    }

    /**
     * Create the store item details screen.
     */
    public override GameObject CreateUI(
        GameState gs,
        string name,
        string header,
        float width,
        float height,
        string layerName = "",
        UIWidget.Pivot headerPivot = UIWidget.Pivot.Center
        )
    {
        /*
        * Verify model is being passed to us
        */
        if (gs == null || String.IsNullOrEmpty(name))
        {
            // Nothing has been created yet at this point, so the early return leaves no objects
            // behind.
            return null;
        }

        /*
        * Screen setup
        */

        // Set up the basic root container - the BaseUIGen should handle everything for us.
        GameObject goRootContainer = base.CreateUI(gs, name, "StoreItem", ScreenInfo.width, ScreenInfo.height, layerName, headerPivot);
        // The base call does not pass on this method's header, width or height: the title is fixed
        // to "StoreItem" and the size is ScreenInfo's width and height.
        if (goRootContainer == null)
        {
            return null;
        }

        // Grab the panel game object - we will need it.
        GameObject goPanel = UITools.GetPanel(goRootContainer);
        if (goPanel == null)
        {
            return null;
        }

        UIFactory factory = new UIFactory();
        // Each Create call overwrites goCreatedElement; it is read back only once, to style the
        // page title label.
        GameObject goCreatedElement = null;

        // Add the proper component to the screen.
        VhorseStoreItemScreenHandler screen =
            goRootContainer.AddComponent<VhorseStoreItemScreenHandler>();

        // Every coordinate below is derived from these two scaled sizes, so the layout stretches
        // with the screen instead of using fixed pixels.
        float fw = BaseUIGen.ScaledWidth();
        float fh = BaseUIGen.ScaledHeight();
        float top = fh - 100;

        // This gold is used for the item subheading, price, names, tab captions and currency
        // amounts.
        Color gold = new Color(0.97f, 0.79f, 0.4f);

        // error message
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "ErrorText",
            new Rect(0.0f, -300.0f, fw, 30.0f), string.Empty, string.Empty, string.Empty, Color.red);


        /***************************************************** LEFT PANEL ***********************************************************************/

        float left = fw / 2 * -1;
        // The four edges put the origin at the screen center; with fw 1000 and fh 800, left is
        // -500, right 500, tp 400 and bot -400.
        float right = fw / 2;
        float tp = fh / 2;
        float bot = tp * -1;

        // pad is one fortieth of the width and a column w is just under a quarter; for fw 1000,
        // pad is 25, depth about 15.2, w about 243.9 and h = 1.2w, about 292.7.
        float pad = fw / 40f;
        float depth = pad / 1.65f;
        float w = fw / 4.10f;
        float h = w * 1.2f;

        // fw2 spans two columns plus one gap, about 512.8 in the example; itemboxtop is three pads
        // plus 20 below the top edge, 400 - 75 - 20 = 305.
        float fw2 = w * 2 + pad;
        float itemboxtop = tp - pad * 3-20;

        // The description background sits at x = left/2 + pad (-225 in the example), 20 above
        // itemboxtop. It is fw2 wide, so it covers the name, stat and description rows laid out
        // next.
        goCreatedElement = factory.Create(gs, "Sprite", goRootContainer, "bgItem",
            new Rect(left/2 + pad, itemboxtop + 20, fw2, 120f), string.Empty, string.Empty, "gui_housing_description");


        // item name
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "ItemName",
            new Rect(left + pad + 6, itemboxtop + 65, 200, 30), "Item Name", string.Empty, "left", Color.white, UIWidget.Pivot.Center, "", "WTF");

        // The gold subheading row is 30 below the name row; the four ItemStat labels reuse these
        // two y values, itemboxtop + 65 and + 35.
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "stat",
            new Rect(left + pad + 6, itemboxtop + 35, 200, 30), "Item Stats", string.Empty, "left", gold, UIWidget.Pivot.Center, "", "WTF");
        
        // line
        goCreatedElement = factory.Create(gs, "Sprite", goRootContainer, "bgItemline",
            new Rect(left/2 + pad, itemboxtop + 10, fw2-20, 4f), string.Empty, string.Empty, "ButtonNormal");

        // This second line is vertical, 4 wide and 50 tall, at x = left/2 - 3pad (-325 in the
        // example), level with the name and subheading rows.
        goCreatedElement = factory.Create(gs, "Sprite", goRootContainer, "bgItemline",
            new Rect(left/2 - (pad*3), itemboxtop + 45, 4f, 50), string.Empty, string.Empty, "ButtonNormal");


        // ITEM DESC

        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "ItemDesc",
            new Rect(left + pad + 6, itemboxtop - 15, fw2-10, 26f), "Item Description",
            string.Empty, "left", Color.white,UIWidget.Pivot.Center,"","SWISS");


        // ITEM STATS
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "ItemStat1",
            new Rect(left + (fw2 * 0.4f), itemboxtop + 65, 180, 20), string.Empty, string.Empty, "left", Color.white, UIWidget.Pivot.Center, "", "SWISS");

        // ItemStat1 and ItemStat2 form the first column at 0.4 fw2 from the left edge, and
        // ItemStat3 and ItemStat4 the second at 0.7 fw2. All four start empty.
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "ItemStat2",
            new Rect(left + (fw2 * 0.4f), itemboxtop + 35, 180, 20), string.Empty, string.Empty, "left", Color.white, UIWidget.Pivot.Center, "", "SWISS");

        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "ItemStat3",
            new Rect(left + (fw2 * 0.7f), itemboxtop + 65, 180, 20), string.Empty, string.Empty, "left", Color.white, UIWidget.Pivot.Center, "", "SWISS");

        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "ItemStat4",
            new Rect(left + (fw2 * 0.7f), itemboxtop + 35, 180, 20), string.Empty, string.Empty, "left", Color.white, UIWidget.Pivot.Center, "", "SWISS");



        // this is the "boxy thingy"
        goCreatedElement = factory.Create(gs, "Sprite", goRootContainer, "bgFeatureditem1",
            new Rect(left + w/2 + pad, 40 - pad, w + depth, h + depth), string.Empty, string.Empty, "gui_currency_pack_00");

        // price
        float statboxdepth = 0 - pad + ((h + depth) / 2.25f);
        // statboxdepth is -pad + (h + depth)/2.25, about -25 + 307.9/2.25 ≈ 111.8 in the example.
        // That puts the price label at y ≈ 151.8, high in the currency box whose y is 40 - pad =
        // 15.
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "PriceTxt",
            new Rect(left + w / 2 + pad, statboxdepth + 40, 300f, 40f), "00",
            string.Empty, string.Empty, gold,
           UIWidget.Pivot.Center, "", "WTF");

        // The stat box is 80% of h plus depth tall, about 249.3. statleft lies one column and one
        // gap right of the price box: -500 + 122 + 25 + 243.9 + 25 ≈ -84.2 in the example.
        float boxh = h * 0.8f + depth;
        float statleft = left + w / 2 + pad + w + pad;

        // The stat box's y is raised by a tenth of h, 15 + 29.3 ≈ 44.3 in the example, from the
        // price box's 40 - pad.
        goCreatedElement = factory.Create(gs, "Sprite", goRootContainer, "onanimalstatbox",
            new Rect(statleft, 40 - pad + (h * 0.1f), w + depth, boxh), string.Empty, string.Empty, "gui_housing_stats");

        // target name
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "AnimalName",
            new Rect(statleft, boxh*0.36f + 60, 180f, 20f), "",
            string.Empty, string.Empty, gold,
            UIWidget.Pivot.Center, "", "WTF");

        // This divider sits under the animal name, at 0.3 boxh + 45, about 119.8 in the example.
        goCreatedElement = factory.Create(gs, "Sprite", goRootContainer, "bgItemline",
            new Rect(statleft, (boxh * 0.3f) + 45, w , 4f), string.Empty, string.Empty, "ButtonNormal");

        // lables
        pad = 45f;
        // pad is reused from here as a fixed 45 shift, so the six stat rows no longer scale with
        // width. The rows run 40 apart from y 115 down to -85, and the names start 0.48w left of
        // statleft.
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "lblSpeed", new Rect(statleft - (w * 0.48f), 160 - pad, 130f, 20f), "SPEED", string.Empty, "left", Color.white, UIWidget.Pivot.Center, "", "SWISS");
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "lblIntel", new Rect(statleft - (w * 0.48f), 120 - pad, 130f, 20f), "INTELLIGENCE", string.Empty, "left", Color.white, UIWidget.Pivot.Center, "", "SWISS");
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "lblMove", new Rect(statleft - (w * 0.48f), 80 - pad, 130f, 20f), "MOVEMENT", string.Empty, "left", Color.white, UIWidget.Pivot.Center, "", "SWISS");
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "lblEnd", new Rect(statleft - (w * 0.48f), 40 - pad, 130f, 20f), "ENDURANCE", string.Empty, "left", Color.white, UIWidget.Pivot.Center, "", "SWISS");
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "lblStr", new Rect(statleft - (w * 0.48f), 0 - pad, 130f, 20f), "STRENGTH", string.Empty, "left", Color.white, UIWidget.Pivot.Center, "", "SWISS");
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "lblAgi", new Rect(statleft - (w * 0.48f), -40 - pad, 130f, 20f), "AGILITY", string.Empty, "left", Color.white, UIWidget.Pivot.Center, "", "SWISS");

        // line
        goCreatedElement = factory.Create(gs, "Sprite", goRootContainer, "bgItemline",
            new Rect(statleft, (0 - pad) + 5 + (h * 0.1f), 4f, boxh *0.75f), string.Empty, string.Empty, "ButtonNormal");

        // horse stats
        float srcleft = statleft + 9;
        // Each value label uses the same y as its name row, 9 to the right of statleft. The
        // "(000)+000" text is only the initial content.
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "statSpeed", new Rect(srcleft, 160 - pad, 400f, 15f), "(000)+000", string.Empty, "left", Color.white, UIWidget.Pivot.Center, "", "SWISS");
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "statIntel", new Rect(srcleft, 120 - pad, 400f, 15f), "(000)+000", string.Empty, "left", Color.white, UIWidget.Pivot.Center, "", "SWISS");
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "statMove", new Rect(srcleft, 80 - pad, 400f, 15f), "(000)+000", string.Empty, "left", Color.white, UIWidget.Pivot.Center, "", "SWISS");
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "statEnd", new Rect(srcleft, 40 - pad, 400f, 15f), "(000)+000", string.Empty, "left", Color.white, UIWidget.Pivot.Center, "", "SWISS");
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "statStr", new Rect(srcleft, 0 - pad, 400f, 15f), "(000)+000", string.Empty, "left", Color.white, UIWidget.Pivot.Center, "", "SWISS");
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "statAgi", new Rect(srcleft, -40 - pad, 400f, 15f), "(000)+000", string.Empty, "left", Color.white, UIWidget.Pivot.Center, "", "SWISS");

        // right arrows
        srcleft = statleft + (w * 0.55f);
        // One arrow per stat row at 0.55w right of statleft; all six share the name "rtarrow", so
        // they cannot be told apart by name.
        goCreatedElement = factory.Create(gs, "Sprite", goRootContainer, "rtarrow", new Rect(srcleft, 160 - pad, 20, 20), string.Empty, string.Empty, "singlearrowright");
        goCreatedElement = factory.Create(gs, "Sprite", goRootContainer, "rtarrow", new Rect(srcleft, 120 - pad, 20, 20), string.Empty, string.Empty, "singlearrowright");
        goCreatedElement = factory.Create(gs, "Sprite", goRootContainer, "rtarrow", new Rect(srcleft, 80 - pad, 20, 20), string.Empty, string.Empty, "singlearrowright");
        goCreatedElement = factory.Create(gs, "Sprite", goRootContainer, "rtarrow", new Rect(srcleft, 40 - pad, 20, 20), string.Empty, string.Empty, "singlearrowright");
        goCreatedElement = factory.Create(gs, "Sprite", goRootContainer, "rtarrow", new Rect(srcleft, 0 - pad, 20, 20), string.Empty, string.Empty, "singlearrowright");
        goCreatedElement = factory.Create(gs, "Sprite", goRootContainer, "rtarrow", new Rect(srcleft, -40 - pad, 20, 20), string.Empty, string.Empty, "singlearrowright");

        // bonus stat box
        srcleft = statleft + (w * 0.65f);
        // The narrow bonus box is 0.15w wide and 0.8 boxh tall, about 199.4 in the example. Its y
        // is fixed at 12, independent of the width.
        goCreatedElement = factory.Create(gs, "Sprite", goRootContainer, "onanimalstatbox2",
            new Rect(srcleft, 160 - 148, w * 0.15f, boxh*0.8f), string.Empty, string.Empty, "gui_housing_stats");


        //bonus stat
        srcleft = statleft + (w * 0.60f);
        // The bonus labels start at 0.60w, just left of the bonus box at 0.65w, on the same six
        // rows. They start as "00".
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "bonusSpeed", new Rect(srcleft, 160 - pad, 400f, 15f), "00", string.Empty, "left", Color.white, UIWidget.Pivot.Center, "", "SWISS");
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "bonusIntel", new Rect(srcleft, 120 - pad, 400f, 15f), "00", string.Empty, "left", Color.white, UIWidget.Pivot.Center, "", "SWISS");
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "bonusMove", new Rect(srcleft, 80 - pad, 400f, 15f), "00", string.Empty, "left", Color.white, UIWidget.Pivot.Center, "", "SWISS");
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "bonusEnd", new Rect(srcleft, 40 - pad, 400f, 15f), "00", string.Empty, "left", Color.white, UIWidget.Pivot.Center, "", "SWISS");
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "bonusStr", new Rect(srcleft, 0 - pad, 400f, 15f), "00", string.Empty, "left", Color.white, UIWidget.Pivot.Center, "", "SWISS");
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "bonusAgi", new Rect(srcleft, -40 - pad, 400f, 15f), "00", string.Empty, "left", Color.white, UIWidget.Pivot.Center, "", "SWISS");

        // BUY BUTTON
        goCreatedElement = factory.Create(gs, "Button", goRootContainer, "BuyItem",
        new Rect((statleft), 0 - (fh * 0.22f), w, 60), "Purchase Item", "VhorseStoreItemButtonHandler",
        "gui_meter_housing", Color.white, UIWidget.Pivot.Center,
        string.Empty, "SWISS");

        // The buy button, this price text and the orb icon share one row at y = -0.22 fh, -176 in
        // the example. The text is 2w wide starting half a column left of statleft, and the icon
        // sits half a column right.
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "OrbText",
            new Rect(statleft - w*0.5f, 0 - (fh * 0.22f), w*2, 60f), "??",
            string.Empty, "left", gold, UIWidget.Pivot.Center, "", "SWISS");

        // ORB ICON
        goCreatedElement = factory.Create(gs, "Sprite", goRootContainer, "orbball",
        new Rect(statleft + w * 0.5f, 0 - (fh * 0.22f), 60, 60), string.Empty, string.Empty, "gui_currency_orb_00");

        /***************************************************** RIGHT PANEL ***********************************************************************/
        // the good stuff.  Load the horse model panel into the UI.

        goCreatedElement = factory.Create(gs, "Sprite", goRootContainer, "horsepanel",
            new Rect(fw*0.33f, 0 - (0.22f*fh), 1,1 ), string.Empty, string.Empty, "None");

        // The model spot is marked by a 1 by 1 sprite named "None" at x = 0.33 fw. This empty gold
        // label sits on the same point, between the rotate buttons at 0.21 fw and 0.47 fw.
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "lblpanel",
            new Rect(fw * 0.33f, 0 - (0.22f * fh), 200, 30), string.Empty, string.Empty, string.Empty, gold, UIWidget.Pivot.Center, "", "SWISS");

        // ROTATE LEFT BUTTON
        goCreatedElement = factory.Create(gs, "Button", goRootContainer, "RotateHorseLeft",
           new Rect(fw * 0.21f, 0 - (0.20f * fh), 40, 40),
            string.Empty, "VhorseStoreItemButtonHandler", "ButtonRotateLeftsm", default(Color), UIWidget.Pivot.Center,
            "ButtonRightArrow", null);

        // ROTATE RIGHT BUTTON
        goCreatedElement = factory.Create(gs, "Button", goRootContainer, "RotateHorseRight",
           new Rect(fw * 0.47f, 0 - (0.20f * fh), 40, 40),
            string.Empty, "VhorseStoreItemButtonHandler", "ButtonRotateRightsm", default(Color), UIWidget.Pivot.Center,
            "ButtonRightArrow", null);

        /***************************************************** BOTTOM BANNER ***********************************************************************/

        // bottom banner
        goCreatedElement = factory.Create(gs, "Sprite", goRootContainer, "guibanner0",
            new Rect(0f, bot + 100, fw, 100f), string.Empty, string.Empty, "gui_menu_footer_banner_00");
        // guibanner0 and guibanner1 share y = bot + 100 and the full width but differ in height.
        // guibanner2 is a 230 by 185 piece placed 115 in from the left edge.
        goCreatedElement = factory.Create(gs, "Sprite", goRootContainer, "guibanner1",
            new Rect(0f, bot + 100, fw, 200f), string.Empty, string.Empty, "gui_menu_footer_banner_01");
        goCreatedElement = factory.Create(gs, "Sprite", goRootContainer, "guibanner2",
            new Rect(left + 115, bot + 92, 230, 185), string.Empty, string.Empty, "gui_menu_footer_banner_03");

        // s scales text against a 700-wide layout. For fw 1000, s ≈ 1.43 and txtgap = 100s + 90 ≈
        // 232.9, so the title sits at x ≈ -267.1.
        float s = fw / 700;
        float txtgap = s * 100.0f+90;

        // title
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "pagelbl",
            new Rect(left + txtgap, bot + 120, 600f, 100f), "FEATURED GOODS",
            string.Empty, string.Empty, gold, UIWidget.Pivot.Center, "", "WTF");
        // The title label is looked up by name on the object just created. It is styled only if
        // found, getting a scale of s and a one-unit outline.
        UILabel lblPagelbl = GameObjectUtils.GetComponentNamed<UILabel>(goCreatedElement, "pagelbl");
        if (lblPagelbl != null)
        {
            lblPagelbl.OverrideScale = s;
            lblPagelbl.effectDistance = new Vector2(1.0f, 1.0f);
            lblPagelbl.effectStyle = UILabel.Effect.Outline;
        }


        // ORBS
        float ls = (100.0f*(s/2))*-1;
        // ls = -50s, about -71.4 in the example. Only the orb button's x scales with s; the four
        // tabs follow at fixed offsets of 100, 220, 355 and 500 from it, and all five name
        // VhorseStoreButtonHandler as their handler.
        goCreatedElement = factory.Create(gs, "Button", goRootContainer, "ButtonViewStore",
            new Rect(ls, bot + 120, 90, 90), "ORBS", "VhorseStoreButtonHandler",
            "gui_currency_orb_00", gold, UIWidget.Pivot.Center, string.Empty, "WTF");

        goCreatedElement = factory.Create(gs, "Button", goRootContainer, "submenubut01_00_None",
            new Rect(ls + 100, bot + 120, 100, 30), "GOODIES", "VhorseStoreButtonHandler",
            "gui_meter_housing", gold, UIWidget.Pivot.Center, string.Empty, "WTF");

        goCreatedElement = factory.Create(gs, "Button", goRootContainer, "submenubut02_00_None",
            new Rect(ls + 220, bot + 120, 120, 30), "TACK SHOP", "VhorseStoreButtonHandler",
            "gui_meter_housing", gold, UIWidget.Pivot.Center, string.Empty, "WTF");

        goCreatedElement = factory.Create(gs, "Button", goRootContainer, "submenubut03_00_None",
            new Rect(ls + 355, bot + 120, 130, 30), "AVATAR SHOP", "VhorseStoreButtonHandler",
            "gui_meter_housing", gold, UIWidget.Pivot.Center, string.Empty, "WTF");

        goCreatedElement = factory.Create(gs, "Button", goRootContainer, "submenubut06_00_None",
            new Rect(ls + 500, bot + 120, 140, 30), "ACCESSORIES", "VhorseStoreButtonHandler",
            "gui_meter_housing", gold, UIWidget.Pivot.Center, string.Empty, "WTF");

        // TOKENS
        float amts = right - 150;
        // Currency readouts hang off amts = right - 150 (350 in the example) on the row bot + 30.
        // The token text is at amts - 10 with its orb icon 15 further left.
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "TokenText",
            new Rect(amts-10, bot + 30, 200, 30), "000",
            string.Empty, "left", gold, UIWidget.Pivot.Center, "", "WTF");

        goCreatedElement = factory.Create(gs, "Sprite", goRootContainer, "orbicon",
            new Rect(amts - 25, bot + 30, 20, 20), string.Empty, string.Empty, "gui_currency_orb_00");


        // MONEY
        goCreatedElement = factory.Create(gs, "Sprite", goRootContainer, "moneyicon",
        new Rect(amts-145, bot + 30, 20, 20), string.Empty, string.Empty, "gui_currency_coin_00");

        // The money text is 15 right of the coin icon at amts - 145, mirroring the token pair.
        goCreatedElement = factory.Create(gs, "Label", goRootContainer, "MoneyText",
            new Rect(amts-130, bot + 30, 200, 30), "000",
            string.Empty, "left", gold, UIWidget.Pivot.Center, "", "WTF");

        // close button is a good idea... until it is not
        AddNewCloseButton(gs, goRootContainer);

        // The Create results are never checked, so the root is returned even if some element was
        // not made.
        return goRootContainer;
    }
}
