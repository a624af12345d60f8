/// <summary>
/// Builds a store category screen in the same frame as the main store. The base class makes a
/// full-screen root titled "StoreCategory" and the method attaches a
/// VhorseStoreCategoryScreenHandler. A UIFactory then lays out widgets at offsets scaled from
/// ScaledWidth. In place of the featured boxes and grid, it places one row of four equal item cells
/// whose name labels start empty and whose price buttons show "000". The bottom strip uses the same
/// names and positions as the main store screen.
/// </summary>
public class VhorseUIGenStoreCategory : BaseUIGen
{
    ///  Constructor
    public VhorseUIGenStoreCategory()
    {

    }

    /// <summary>
    /// Returns null for a null gs, an empty name, a failed base root or a root without a panel. As
    /// on the main store, header, width and height are replaced by "StoreCategory" and the
    /// ScreenInfo size.
    /// </summary>
    public override UnityEngine.GameObject CreateUI(Domain.GameState gs, string name, string header, float width, float height, string layerName = "", UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
    {
        if (gs == null || string.IsNullOrEmpty(name))
            return null;

        UnityEngine.GameObject uiObject = base.CreateUI(gs, name, "StoreCategory", ScreenInfo.width, ScreenInfo.height, layerName, headerPivot);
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
        // The handler is attached before the ErrorText check, so even an early return leaves it on
        // the root.
        uiObject.AddComponent<VhorseStoreCategoryScreenHandler>();

        float scaledWidth = ScaledWidth();
        float scaledHeight = ScaledHeight();
        float depth1 = scaledHeight - 100;

        UnityEngine.Color cc = new UnityEngine.Color(0.97f, 0.79f, 0.4f);
        // If the empty red ErrorText label cannot be created, the root is returned with only the
        // base frame and handler and no item row.
        displayAttrObject = uiFactory.Create(gs, "Label", uiObject, "ErrorText", new UnityEngine.Rect(0, -300, scaledWidth, 30), "", "", "", UnityEngine.Color.red);
        if (displayAttrObject == null)
        {
            return uiObject;
        }
        float x5 = (scaledWidth / 2) *-1;
        float x6 = (scaledWidth / 2);
        float y5 = (scaledHeight / 2) ;
        float y6 = y5 *-1f;
        
        // Here the gap is width / 47 and a box is 0.21 of the width. For width 1410, bdx2 is 30,
        // bdx about 296.1 and bdy about 355.3.
        float bdx2 = scaledWidth / 47f;
        float bdy2 = bdx2 / 1.65f;
        float bdx = scaledWidth *.21f;
        float bdy = bdx * 1.2f;

        // x4 is the first cell's x: -705 + 124.4 + 90, about -490.6 for width 1410. It grows by
        // bdx2 + bdx (about 326.1) before each later cell, so cells land near -490.6, -164.5,
        // 161.6 and 487.7.
        float x4 = x5 + (bdx * .42f) + (bdx2 * 3f);
        float y4 = bdx2;

        // The name label sits 0.43 box heights above y4 and the price row 0.35 box heights below
        // it. With y4 at 30, that is about 182.8 and -94.4 for width 1410.
        float y3 = y4 + (bdy * 0.43f);
        float y33 = y4 - (bdy * 0.35f);

        //item1

        displayAttrObject = uiFactory.Create(gs, "Sprite", uiObject, "bgspecialitem1", new UnityEngine.Rect(x4, y4, bdx, bdy), "", "", "gui_currency_pack_00");
        displayAttrObject = uiFactory.Create(gs, "Label", uiObject, "bgspecialName1", new UnityEngine.Rect(x4, y3, bdx /2f, 20), "", "", "", cc, UIWidget.Pivot.Center, "", "WTF");
        displayAttrObject = uiFactory.Create(gs, "Button", uiObject, "ButtonItem1", new UnityEngine.Rect(x4, y33, bdx*.9f, 20), "000", "VhorseStoreButtonHandler", "gui_menu_footer_banner_02", cc, UIWidget.Pivot.Center, "", "WTF");
        displayAttrObject = uiFactory.Create(gs, "Sprite", uiObject, "orbsprite1", new UnityEngine.Rect(x4+(bdx*.15f), y33, 20, 20), "", "", "gui_currency_orb_00");

        //item2
        x4 =  x4 +bdx2 + bdx;

        displayAttrObject = uiFactory.Create(gs, "Sprite", uiObject, "bgspecialitem2", new UnityEngine.Rect(x4, y4, bdx, bdy), "", "", "gui_currency_pack_00");
        displayAttrObject = uiFactory.Create(gs, "Label", uiObject, "bgspecialName2", new UnityEngine.Rect(x4, y3, bdx / 2f, 20), "", "", "", cc, UIWidget.Pivot.Center, "", "WTF");
        displayAttrObject = uiFactory.Create(gs, "Button", uiObject, "ButtonItem2", new UnityEngine.Rect(x4, y33, bdx * .9f, 20), "000", "VhorseStoreButtonHandler", "gui_menu_footer_banner_02", cc, UIWidget.Pivot.Center, "", "WTF");
        displayAttrObject = uiFactory.Create(gs, "Sprite", uiObject, "orbsprite2", new UnityEngine.Rect(x4 + (bdx * .15f), y33, 20, 20), "", "", "gui_currency_orb_00");

        //item3

        x4 = x4 + bdx2 + bdx;

        displayAttrObject = uiFactory.Create(gs, "Sprite", uiObject, "bgspecialitem3", new UnityEngine.Rect(x4, y4, bdx, bdy), "", "", "gui_currency_pack_00");
        displayAttrObject = uiFactory.Create(gs, "Label", uiObject, "bgspecialName3", new UnityEngine.Rect(x4, y3, bdx / 2f, 20), "", "", "", cc, UIWidget.Pivot.Center, "", "WTF");
        displayAttrObject = uiFactory.Create(gs, "Button", uiObject, "ButtonItem3", new UnityEngine.Rect(x4, y33, bdx * .9f, 20), "000", "VhorseStoreButtonHandler", "gui_menu_footer_banner_02", cc, UIWidget.Pivot.Center, "", "WTF");
        displayAttrObject = uiFactory.Create(gs, "Sprite", uiObject, "orbsprite3", new UnityEngine.Rect(x4 + (bdx * .15f), y33, 20, 20), "", "", "gui_currency_orb_00");

        //item4

        x4 = x4 + bdx2 + bdx;

        displayAttrObject = uiFactory.Create(gs, "Sprite", uiObject, "bgspecialitem4", new UnityEngine.Rect(x4, y4, bdx, bdy), "", "", "gui_currency_pack_00");
        displayAttrObject = uiFactory.Create(gs, "Label", uiObject, "bgspecialName4", new UnityEngine.Rect(x4, y3, bdx / 2f, 20), "", "", "", cc, UIWidget.Pivot.Center, "", "WTF");
        displayAttrObject = uiFactory.Create(gs, "Button", uiObject, "ButtonItem4", new UnityEngine.Rect(x4, y33, bdx * .9f, 20), "000", "VhorseStoreButtonHandler", "gui_menu_footer_banner_02", cc, UIWidget.Pivot.Center, "", "WTF");
        displayAttrObject = uiFactory.Create(gs, "Sprite", uiObject, "orbsprite4", new UnityEngine.Rect(x4 + (bdx * .15f), y33, 20, 20), "", "", "gui_currency_orb_00");

        // From here to the end, the footer matches the main store screen widget for widget,
        // including the FEATURED GOODS title.
        uiFactory.Create(gs, "Sprite", uiObject, "guibanner0", new UnityEngine.Rect(0, y6 + 100f, scaledWidth, 100), "", "", "gui_menu_footer_banner_00");
        uiFactory.Create(gs, "Sprite", uiObject, "guibanner1", new UnityEngine.Rect(0, y6 + 100, scaledWidth, 200), "", "", "gui_menu_footer_banner_01");
        uiFactory.Create(gs, "Sprite", uiObject, "guibanner2", new UnityEngine.Rect(x5 + 115, y6 + 92, 230, 185), "", "", "gui_menu_footer_banner_03");

        //Page title
        float titleScale = scaledWidth / 700;
        float pivotX = titleScale * 100 + 90;

        displayAttrObject = uiFactory.Create(gs, "Label", uiObject, "pagelbl", new UnityEngine.Rect(x5 + pivotX, y6 + 120, 600, 100), "FEATURED GOODS", "", "", cc, UIWidget.Pivot.Center, "", "WTF");
        UILabel pgLbl = GameObjectUtils.GetComponentNamed<UILabel>(displayAttrObject, "pagelbl");
        if (pgLbl != null)
        {
            pgLbl.OverrideScale = titleScale;
            pgLbl.effectDistance = new UnityEngine.Vector2(1, 1);
            pgLbl.effectStyle = UILabel.Effect.Outline;
        }


        // Integer 200 / 2 gives 100. With titleScale about 2.014 for width 1410, the category
        // buttons start near -100.7.
        pivotX = 200 / 2 * (titleScale / 2) * -1;
        uiFactory.Create(gs, "Button", uiObject, "ButtonViewStore", new UnityEngine.Rect(pivotX, y6 + 120, 90, 90), "ORBS", "VhorseStoreButtonHandler", "gui_currency_orb_00", cc, UIWidget.Pivot.Center, "", "WTF");
        uiFactory.Create(gs, "Button", uiObject, "submenubut01_00_None", new UnityEngine.Rect(pivotX + 100, y6 + 120, 100, 30), "GOODIES", "VhorseStoreButtonHandler", "gui_meter_housing", cc, UIWidget.Pivot.Center, "", "WTF");
        uiFactory.Create(gs, "Button", uiObject, "submenubut02_00_None", new UnityEngine.Rect(pivotX + 220, y6 + 120, 120, 30), "TACK SHOP", "VhorseStoreButtonHandler", "gui_meter_housing", cc, UIWidget.Pivot.Center, "", "WTF");
        uiFactory.Create(gs, "Button", uiObject, "submenubut03_00_None", new UnityEngine.Rect(pivotX + 355, y6 + 120, 130, 30), "AVATAR SHOP", "VhorseStoreButtonHandler", "gui_meter_housing", cc, UIWidget.Pivot.Center, "", "WTF");

        uiFactory.Create(gs, "Button", uiObject, "submenubut06_00_None", new UnityEngine.Rect(pivotX + 500, y6 + 120, 140, 30), "ACCESSORIES", "VhorseStoreButtonHandler", "gui_meter_housing", cc, UIWidget.Pivot.Center, "", "WTF");





        // Currency readouts sit 150 in from the right edge at y6 + 30. The orb icon and TokenText
        // are nearest that point; the coin icon and MoneyText are farther left.
        float moneyPos = (x6 - 150);

        uiFactory.Create(gs, "Label", uiObject, "TokenText", new UnityEngine.Rect(moneyPos - 10, y6 + 30, 200, 30), "000", "", "left", cc, UIWidget.Pivot.Center, "", "WTF");

        uiFactory.Create(gs, "Sprite", uiObject, "orbicon", new UnityEngine.Rect(moneyPos - 10 - 15, y6 + 30, 20, 20), "", "", "gui_currency_orb_00");

        uiFactory.Create(gs, "Sprite", uiObject, "moneyicon", new UnityEngine.Rect(moneyPos - 120 - 25, y6 + 30, 20, 20), "", "", "gui_currency_coin_00");


        uiFactory.Create(gs, "Label", uiObject, "MoneyText", new UnityEngine.Rect(moneyPos - 130, y6 + 30, 200, 30), "000", "", "left", cc, UIWidget.Pivot.Center, "", "WTF");




        AddNewCloseButton(gs, uiObject);


        return uiObject;

    }




}
