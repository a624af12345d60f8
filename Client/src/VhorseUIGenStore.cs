/// <summary>
/// Builds the main store screen in one layout pass. The base class first creates a full-screen root
/// titled "Store", and the method checks that the root has a panel. It then attaches a
/// VhorseStoreScreenHandler and uses a single UIFactory to place every label, sprite and button at
/// offsets computed from ScaledWidth and ScaledHeight. The left side holds two large Essential
/// Items boxes and the right side a three-by-two New Items grid. A bottom strip carries the scaled
/// page title, category buttons, currency readouts and the close button. Most buttons pass
/// "VhorseStoreButtonHandler" as their handler argument.
/// </summary>
public class VhorseUIGenStore: BaseUIGen
{
    ///  Constructor
    public VhorseUIGenStore() 
    {
        
    }

    /// <summary>
    /// Returns null when gs is null, name is empty, the base root cannot be created or the root has
    /// no panel. The header, width and height arguments are not forwarded: the base call always
    /// receives "Store" and the ScreenInfo size.
    /// </summary>
    public override UnityEngine.GameObject CreateUI(Domain.GameState gs, string name, string header, float width, float height, string layerName = "", UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
    {
        if (gs == null || string.IsNullOrEmpty(name))
            return null;

        UnityEngine.GameObject uiObject = base.CreateUI(gs, name, "Store", ScreenInfo.width, ScreenInfo.height, layerName, headerPivot);
        if (uiObject == null)
        {
            return null;
        }


        UnityEngine.GameObject panelObject = UITools.GetPanel(uiObject);

        if (panelObject == null)
        {
            return null;
        }
        UIFactory uiFactory = new UIFactory();

        //background
        UnityEngine.GameObject displayAttrObject = null;
        // The handler is attached before any widget exists, so it is already on the root even when
        // the ErrorText check below returns early.
        uiObject.AddComponent<VhorseStoreScreenHandler>();

        float scaledWidth = ScaledWidth();
        float scaledHeight = ScaledHeight();
        float depth1 = scaledHeight - 100;
        UnityEngine.Color cc = new UnityEngine.Color(0.97f, 0.79f, 0.4f);
        // ErrorText is an empty red label created first. If the factory cannot make it, the root
        // comes back with only the base frame and handler, and none of the layout below is built.
        displayAttrObject = uiFactory.Create(gs, "Label", uiObject, "ErrorText", new UnityEngine.Rect(0, -300, scaledWidth, 30), "", "", "", UnityEngine.Color.red);
        if (displayAttrObject == null)
        {
            return uiObject;
        }
        UnityEngine.Debug.Log(scaledWidth +"");
        // x5 and x6 are minus and plus half the scaled width; y5 and y6 are plus and minus half
        // the scaled height. Every position below is an offset from these bounds or from zero. For
        // a scaled width of 1640, x5 is -820 and x6 is 820.
        float x5 = (scaledWidth / 2) *-1;
        float x6 = (scaledWidth / 2);
        float y5 = (scaledHeight / 2) ;
        float y6 = y5 *-1f;
        // Gaps and box sizes scale with width only. For width 1640, bdx2 is 41, bdy2 about 24.85,
        // bdx 400 and bdy 480, so a box stays 1.2 times as tall as it is wide whatever the screen
        // height.
        float bdx2 = scaledWidth / 40f;
        float bdy2 = bdx2 / 1.65f;
        float bdx = scaledWidth / 4.1f;
        float bdy = bdx * 1.2f;

        // The Essential Items header bar spans two boxes plus one gap, 841 for width 1640. The bar
        // starts at x5 / 2 + bdx2, which is -369 for that width.
        float specialWidth = bdx * 2 + bdx2;

        //Essential items
        displayAttrObject = uiFactory.Create(gs, "Sprite", uiObject, "bgSpecial", new UnityEngine.Rect(x5 / 2 + bdx2, y5 - bdx2 * 2, specialWidth, 40), "", "", "gui_currency_pack_Bonus");
        displayAttrObject = uiFactory.Create(gs, "Label", uiObject, "Specialtxt", new UnityEngine.Rect(x5 + bdx2 + 100, y5 - bdx2 * 2, 200, 30), "Essential Items", "", "", UnityEngine.Color.white, UIWidget.Pivot.Center, "", "Swiss");

        //featured
        float featuredX = x5 + bdx / 2 + bdx2;
        float boxHeight = bdy + bdy2;
        float labelY = bdy * 0.225f - bdx2 + boxHeight / 2.25f;

        displayAttrObject = uiFactory.Create(gs, "Sprite", uiObject, "bgFeatureditem1", new UnityEngine.Rect(featuredX, bdy * 0.225f - bdx2, bdx + bdy2, boxHeight), "", "", "gui_currency_pack_00");
        displayAttrObject = uiFactory.Create(gs, "Button", uiObject, "ButtonViewStore", new UnityEngine.Rect(featuredX, bdy * 0.225f - bdx2, 220, 220), "", "VhorseStoreButtonHandler", "gui_currency_orb_00");
        displayAttrObject = uiFactory.Create(gs, "Label", uiObject, "bgFeatureditem1text", new UnityEngine.Rect(featuredX, labelY, 300, 40), "Get More Orbs", "", "", cc, UIWidget.Pivot.Center, "", "WTF");

        //subscription
        float priceY = bdy * 0.225f - boxHeight / 2.25f;

        // The second box is one box width plus one gap right of the first, at featuredX + bdx +
        // bdx2.
        displayAttrObject = uiFactory.Create(gs, "Sprite", uiObject, "bgFeatureditem2", new UnityEngine.Rect(featuredX + bdx + bdx2, bdy * 0.225f - bdx2, bdx, boxHeight), "", "", "gui_currency_pack_00");
        displayAttrObject = uiFactory.Create(gs, "Button", uiObject, "bgFeaturedicon2", new UnityEngine.Rect(featuredX + bdx + bdx2, bdy * 0.225f - bdx2, 200, 200), "", "VhorseStoreButtonHandler", "gui_currency_coin_00");
        displayAttrObject = uiFactory.Create(gs, "Button", uiObject, "subText", new UnityEngine.Rect(featuredX + bdx + bdx2, labelY - 80, bdx - 40, 40), "subTexthere", "VhorseStoreButtonHandler", "gui_menu_footer_banner_02", cc, UIWidget.Pivot.Center, "", "WTF");
        displayAttrObject = uiFactory.Create(gs, "Label", uiObject, "bgFeaturedtext2", new UnityEngine.Rect(featuredX + bdx + bdx2, labelY, 350, 40), "Subscribe/1 month", "", "", cc, UIWidget.Pivot.Center, "", "WTF");
        displayAttrObject = uiFactory.Create(gs, "Sprite", uiObject, "bgFeatureditem2", new UnityEngine.Rect(featuredX + bdx + bdx / 2 - 20, priceY, 35, 35), "", "", "gui_currency_orb_00");
        displayAttrObject = uiFactory.Create(gs, "Button", uiObject, "ButtonAddMonth", new UnityEngine.Rect(featuredX + bdx + bdx2, priceY, bdx - 40, 40), "pricetext", "VhorseStoreButtonHandler", "gui_menu_footer_banner_02", cc, UIWidget.Pivot.Center, "", "WTF");
        displayAttrObject = uiFactory.Create(gs, "Label", uiObject, "OrbText", new UnityEngine.Rect(featuredX, priceY - 80, 200, 30), "", "", "", cc, UIWidget.Pivot.Center, "", "WTF");

        //New items
        bdx *= 0.5f;
        bdy *= 0.5f;
        // newItemsX is the rightmost column, 820 - 100 - 41 = 679 for width 1640. newItemsWidth
        // covers three small boxes plus two bdy2 gaps, about 649.7.
        float newItemsX = x6 - bdx / 2 - bdx2;
        float newItemsWidth = bdx * 3 + bdy2 + bdy2;
        boxHeight = bdy + bdy2;
        // These are the top-row caption and price offsets: labelY is 305 and priceRowY 108 for
        // width 1640. Both are reassigned for the bottom row further down.
        labelY = bdy - bdx2 + bdy * 0.45f - 2;
        float priceRowY = bdy * 0.45f;

        // The New Items bar starts at x6 / 2 + bdx2, 451 for width 1640. Its label is positioned
        // separately from scaledWidth / 3, at about 220.3.
        displayAttrObject = uiFactory.Create(gs, "Sprite", uiObject, "bgFeatured", new UnityEngine.Rect(x6 / 2 + bdx2, y5 - bdx2 * 2, newItemsWidth, 40), "", "", "gui_currency_pack_Bonus");
        displayAttrObject = uiFactory.Create(gs, "Label", uiObject, "Featuredtxt", new UnityEngine.Rect(x6 - (scaledWidth / 3 + bdx2 * 3) + 70, y5 - bdx2 * 2, 200, 30), "New Items", "", "", UnityEngine.Color.white, UIWidget.Pivot.Center, "", "Swiss");

        float column3 = newItemsX;
        // Columns step left from newItemsX by one small box width plus bdy2, giving about 454.15
        // and 229.3 for width 1640.
        float column2 = newItemsX - bdx - bdy2;
        float column1 = column2 - bdx - bdy2;
        // topRowY is 199 and bottomRowY about -65.85 for width 1640, so the two rows fall on
        // either side of zero.
        float topRowY = bdy - bdx2;
        float bottomRowY = 0f - bdy2 - bdx2;

        //item3
        displayAttrObject = uiFactory.Create(gs, "Sprite", uiObject, "bgspecialitem3", new UnityEngine.Rect(column3, topRowY, bdx, bdy), "", "", "gui_currency_pack_00");
        displayAttrObject = uiFactory.Create(gs, "Label", uiObject, "bgspecialName3", new UnityEngine.Rect(column3, labelY, bdx / 2f, 20), "ItemName3", "", "", cc, UIWidget.Pivot.Center, "", "WTF");
        displayAttrObject = uiFactory.Create(gs, "Button", uiObject, "ButtonItem3", new UnityEngine.Rect(column3, priceRowY, bdx * .9f, 20), "000", "VhorseStoreButtonHandler", "gui_menu_footer_banner_02", cc, UIWidget.Pivot.Center, "", "WTF");
        displayAttrObject = uiFactory.Create(gs, "Sprite", uiObject, "orbsprite3", new UnityEngine.Rect(column3 + (bdx * .15f), priceRowY, 20, 20), "", "", "gui_currency_orb_00");

        //item2
        displayAttrObject = uiFactory.Create(gs, "Sprite", uiObject, "bgspecialitem2", new UnityEngine.Rect(column2, topRowY, bdx, bdy), "", "", "gui_currency_pack_00");
        displayAttrObject = uiFactory.Create(gs, "Label", uiObject, "bgspecialName2", new UnityEngine.Rect(column2, labelY, bdx / 2f, 20), "ItemName2", "", "", cc, UIWidget.Pivot.Center, "", "WTF");
        displayAttrObject = uiFactory.Create(gs, "Button", uiObject, "ButtonItem2", new UnityEngine.Rect(column2, priceRowY, bdx * .9f, 20), "000", "VhorseStoreButtonHandler", "gui_menu_footer_banner_02", cc, UIWidget.Pivot.Center, "", "WTF");
        displayAttrObject = uiFactory.Create(gs, "Sprite", uiObject, "orbsprite2", new UnityEngine.Rect(column2 + (bdx * .15f), priceRowY, 20, 20), "", "", "gui_currency_orb_00");

        //item1
        displayAttrObject = uiFactory.Create(gs, "Sprite", uiObject, "bgspecialitem1", new UnityEngine.Rect(column1, topRowY, bdx, bdy), "", "", "gui_currency_pack_00");
        displayAttrObject = uiFactory.Create(gs, "Label", uiObject, "bgspecialName1", new UnityEngine.Rect(column1, labelY, bdx / 2f, 20), "ItemName1", "", "", cc, UIWidget.Pivot.Center, "", "WTF");
        displayAttrObject = uiFactory.Create(gs, "Button", uiObject, "ButtonItem1", new UnityEngine.Rect(column1, priceRowY, bdx * .9f, 20), "000", "VhorseStoreButtonHandler", "gui_menu_footer_banner_02", cc, UIWidget.Pivot.Center, "", "WTF");
        displayAttrObject = uiFactory.Create(gs, "Sprite", uiObject, "orbsprite1", new UnityEngine.Rect(column1 + (bdx * .15f), priceRowY, 20, 20), "", "", "gui_currency_orb_00");

        // Bottom-row offsets are derived from bottomRowY, so these reassignments must stay after
        // the top row has used the earlier values. For width 1640, labelY becomes about 40.15 and
        // priceRowY about -158.25.
        labelY = bottomRowY + bdy * 0.45f - 2;
        priceRowY = bottomRowY - bdy * 0.385f;

        //item6
        displayAttrObject = uiFactory.Create(gs, "Sprite", uiObject, "bgspecialitem6", new UnityEngine.Rect(column3, bottomRowY, bdx, bdy), "", "", "gui_currency_pack_00");
        displayAttrObject = uiFactory.Create(gs, "Label", uiObject, "bgspecialName6", new UnityEngine.Rect(column3, labelY, bdx / 2f, 20), "ItemName6", "", "", cc, UIWidget.Pivot.Center, "", "WTF");
        displayAttrObject = uiFactory.Create(gs, "Button", uiObject, "ButtonItem6", new UnityEngine.Rect(column3, priceRowY, bdx * .9f, 20), "000", "VhorseStoreButtonHandler", "gui_menu_footer_banner_02", cc, UIWidget.Pivot.Center, "", "WTF");
        displayAttrObject = uiFactory.Create(gs, "Sprite", uiObject, "orbsprite6", new UnityEngine.Rect(column3 + (bdx * .15f), priceRowY, 20, 20), "", "", "gui_currency_orb_00");

        //item5
        displayAttrObject = uiFactory.Create(gs, "Sprite", uiObject, "bgspecialitem5", new UnityEngine.Rect(column2, bottomRowY, bdx, bdy), "", "", "gui_currency_pack_00");
        displayAttrObject = uiFactory.Create(gs, "Label", uiObject, "bgspecialName5", new UnityEngine.Rect(column2, labelY, bdx / 2f, 20), "ItemName5", "", "", cc, UIWidget.Pivot.Center, "", "WTF");
        displayAttrObject = uiFactory.Create(gs, "Button", uiObject, "ButtonItem5", new UnityEngine.Rect(column2, priceRowY, bdx * .9f, 20), "000", "VhorseStoreButtonHandler", "gui_menu_footer_banner_02", cc, UIWidget.Pivot.Center, "", "WTF");
        displayAttrObject = uiFactory.Create(gs, "Sprite", uiObject, "orbsprite5", new UnityEngine.Rect(column2 + (bdx * .15f), priceRowY, 20, 20), "", "", "gui_currency_orb_00");

        //item4
        displayAttrObject = uiFactory.Create(gs, "Sprite", uiObject, "bgspecialitem4", new UnityEngine.Rect(column1, bottomRowY, bdx, bdy), "", "", "gui_currency_pack_00");
        displayAttrObject = uiFactory.Create(gs, "Label", uiObject, "bgspecialName4", new UnityEngine.Rect(column1, labelY, bdx / 2f, 20), "ItemName4", "", "", cc, UIWidget.Pivot.Center, "", "WTF");
        displayAttrObject = uiFactory.Create(gs, "Button", uiObject, "ButtonItem4", new UnityEngine.Rect(column1, priceRowY, bdx * .9f, 20), "000", "VhorseStoreButtonHandler", "gui_menu_footer_banner_02", cc, UIWidget.Pivot.Center, "", "WTF");
        displayAttrObject = uiFactory.Create(gs, "Sprite", uiObject, "orbsprite4", new UnityEngine.Rect(column1 + (bdx * .15f), priceRowY, 20, 20), "", "", "gui_currency_orb_00");

        // In the footer strip, two banner sprites share y6 + 100 with heights 100 and 200. The
        // third is a fixed 230 by 185 sprite placed 115 in from the left edge.
        uiFactory.Create(gs, "Sprite", uiObject, "guibanner0", new UnityEngine.Rect(0, y6 + 100f, scaledWidth, 100), "", "", "gui_menu_footer_banner_00");
        uiFactory.Create(gs, "Sprite", uiObject, "guibanner1", new UnityEngine.Rect(0, y6 + 100, scaledWidth, 200), "", "", "gui_menu_footer_banner_01");
        uiFactory.Create(gs, "Sprite", uiObject, "guibanner2", new UnityEngine.Rect(x5 + 115, y6 + 92, 230, 185), "", "", "gui_menu_footer_banner_03");

        //Page title
        float titleScale = (scaledWidth / 700);
        float pivotX = titleScale * 100 + 90;
        displayAttrObject = uiFactory.Create(gs, "Label", uiObject, "pagelbl", new UnityEngine.Rect(x5 + pivotX, y6 + 120, 600, 100), "FEATURED GOODS", "", "", cc, UIWidget.Pivot.Center, "", "WTF");
        // Scale and outline are applied only if a UILabel named pagelbl is found under the
        // returned object; otherwise the title keeps the factory's defaults.
        UILabel pgLbl = GameObjectUtils.GetComponentNamed<UILabel>(displayAttrObject, "pagelbl");
        if (pgLbl != null)
        {
            pgLbl.OverrideScale = titleScale;
            pgLbl.effectDistance = new UnityEngine.Vector2(1, 1);
            pgLbl.effectStyle = UILabel.Effect.Outline;
        }


        // pivotX is reused as the start of the category buttons. 200 / 2 is integer division
        // giving 100, so for titleScale 2.343 the start is about -117.1. The buttons then follow
        // at fixed offsets of 100, 220, 355 and 500.
        pivotX = 200 / 2 * (titleScale / 2) *-1;
        uiFactory.Create(gs, "Button", uiObject, "ButtonViewStore", new UnityEngine.Rect(pivotX , y6 + 120, 90, 90),"ORBS", "VhorseStoreButtonHandler", "gui_currency_orb_00", cc, UIWidget.Pivot.Center, "", "WTF");
        uiFactory.Create(gs, "Button", uiObject, "submenubut01_00_None", new UnityEngine.Rect(pivotX + 100, y6 + 120, 100, 30), "GOODIES", "VhorseStoreButtonHandler", "gui_meter_housing", cc, UIWidget.Pivot.Center, "", "WTF");
        uiFactory.Create(gs, "Button", uiObject, "submenubut02_00_None", new UnityEngine.Rect(pivotX + 220, y6 + 120, 120, 30), "TACK SHOP", "VhorseStoreButtonHandler", "gui_meter_housing", cc, UIWidget.Pivot.Center, "", "WTF");
        uiFactory.Create(gs, "Button", uiObject, "submenubut03_00_None", new UnityEngine.Rect(pivotX + 355, y6 + 120, 130, 30), "AVATAR SHOP", "VhorseStoreButtonHandler", "gui_meter_housing", cc, UIWidget.Pivot.Center, "", "WTF");

        uiFactory.Create(gs, "Button", uiObject, "submenubut06_00_None", new UnityEngine.Rect(pivotX + 500, y6 + 120, 140, 30), "ACCESSORIES", "VhorseStoreButtonHandler", "gui_meter_housing", cc, UIWidget.Pivot.Center, "", "WTF");
        



        // Currency readouts are anchored 150 in from the right edge, all at y6 + 30. The orb icon
        // and TokenText sit near moneyPos; the coin icon and MoneyText sit about 130 to 145
        // further left.
        float moneyPos = (x6 - 150);

        uiFactory.Create(gs, "Label", uiObject, "TokenText", new UnityEngine.Rect(moneyPos - 10, y6 + 30, 200, 30), "000", "", "left", cc, UIWidget.Pivot.Center, "", "WTF");

        uiFactory.Create(gs, "Sprite", uiObject, "orbicon", new UnityEngine.Rect(moneyPos-10-15, y6 + 30, 20, 20), "", "", "gui_currency_orb_00");
        
        uiFactory.Create(gs, "Sprite", uiObject, "moneyicon", new UnityEngine.Rect(moneyPos-120-25, y6 + 30, 20, 20), "", "", "gui_currency_coin_00");


        uiFactory.Create(gs, "Label", uiObject, "MoneyText", new UnityEngine.Rect(moneyPos - 130, y6 + 30, 200, 30), "000", "", "left", cc, UIWidget.Pivot.Center, "", "WTF");




        // The base-class close button is given the same root as every widget above and is added
        // last.
        AddNewCloseButton(gs, uiObject);


        return uiObject;

    }




}
