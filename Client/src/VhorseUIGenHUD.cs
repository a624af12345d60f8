/*
 * Builds the in-game heads-up display. After clearing the panel, it covers the screen with a
 * background texture. On the right it lays a column of navigation icon buttons, with a TakeTurn
 * button beside the top one. On the left go home, help, options, log and store buttons. A zone
 * name label sits at the top centre, and a top-left block holds player, level, experience, token,
 * quest and money readouts. Positions are centre-based, built from ScaledWidth(),
 * DefaultScreenHeight and the icon button size. Last, a UnityGameState game state runs a coroutine
 * that toggles the background off and back on across two frames.
 */
using System.Collections.Generic;
using UnityEngine;

using Domain;

public class VhorseUIGenHUD : BaseUIGen {
    public const int TeamLabelCount = 4;
    public const float TeamViewYSkipCellSizeModifier = 1f;
    public const float TeamUIHeight = 275f;
    public const float TeamUIStartY = 33f;
    public const float TeamUIYSkip = 62.75f;

    // members

    public static bool ShowTeamInfo = false;

    // constructors
    public VhorseUIGenHUD() {}
    
    // public static methods
    public override GameObject CreateUI(GameState gs,
                                        string name,
                                        string header,
                                        float height,
                                        float width,
                                        string layerName = "",
                                        UIWidget.Pivot headerPivot = UIWidget.Pivot.Center) {
        // The caller's layer name is always overwritten, so this window is built on HUDLayer
        // whatever was passed.
        layerName = "HUDLayer";
        if ((gs == null) || string.IsNullOrEmpty(name)) {
            return null;
        }
        // create the UI
        GameObject uiObj = base.CreateUI(gs, name, header, height, width, layerName);
        if (uiObj == null) {
            return null;
        }

        GameObject panel = UITools.GetPanel(uiObj);
        if (panel == null) {
            return null;
        }

        UIFactory uiFactory = new UIFactory();
        GameObject temp = null;

        // Clear all elements currently inside panel
        GameObjectUtils.DestroyAllChildren(panel);

        float iconHeight = 6f;
        // iconGap = -6 * 2 / 3 = -4, which pulls the first icon 4 units further down.
        float iconGap = -iconHeight * 2 / 3;

        float iconButtonHeight = BaseUIGen.IconButtonWidth;
        float iconButtonWidth = iconButtonHeight;
        // Rect x is a centre, so subtracting half a button and 10 from half the scaled width puts
        // each icon's right edge 10 units inside the right screen edge.
        float posX = (ScaledWidth()) / 2 - iconButtonWidth / 2 - 10;
        // The top icon's top edge lands 14 units below the screen top: 4 from iconGap plus 10.
        float posY = DefaultScreenHeight / 2 - iconButtonWidth / 2
                     + iconGap - 10;
        string name2 = string.Empty;
        const float teamLabelFontScale = 0.6f;
        float teamLabelYOffset = iconHeight;

        uiObj.AddComponent<VhorseHUDScreenHandler>();

        // The background is a texture centred at 0,0 and sized ScaledWidth() by
        // DefaultScreenHeight, so it fills the screen.
        temp = uiFactory.Create(gs, "Texture", uiObj, "TwoDBG", new Rect(0, 0, ScaledWidth(), DefaultScreenHeight));
        UITexture bg = null;
        // bg stays null unless the created object, its TwoDBG child and that child's UITexture all
        // exist. Resources.Load returns null if "twodbg" is not found.
        if (temp != null) {
            GameObject goBG = GameObjectUtils.FindChild(temp, "TwoDBG");
            if (goBG != null) {
                UITexture image = goBG.GetComponent<UITexture>();
                if (image != null) {
                    image.mainTexture = Resources.Load<Texture2D>("twodbg");
                    bg = image;
                }
            }
        }

        name2 = "TakeTurn";
        // TakeTurn sits on the Ranch row, one button width plus 20 further left. It passes a
        // different handler name from the other HUD buttons.
        temp = uiFactory.Create(gs, "Button", uiObj, name2 + "Button", new Rect(posX - iconButtonWidth - 20, posY, iconButtonWidth, iconButtonHeight), string.Empty, "VhorsePlayerShowButtonHandler", "ButtonPlay");

        name2 = "Ranch";
        temp = uiFactory.Create(gs, "Button", uiObj, name2 + "Button", new Rect(posX, posY, iconButtonWidth, iconButtonHeight), string.Empty, "VhorseHUDButtonHandler", "ButtonRanch");
        // Each step down is one button width plus 6 (teamLabelYOffset), leaving a 6-unit gap
        // between icons.
        posY -= iconButtonWidth + teamLabelYOffset;
        name2 = "Stables";
        temp = uiFactory.Create(gs, "Button", uiObj, name2 + "Button", new Rect(posX, posY, iconButtonWidth, iconButtonHeight), string.Empty, "VhorseHUDButtonHandler", "ButtonStables");
        posY -= iconButtonWidth + teamLabelYOffset;
        name2 = "Pasture";
        temp = uiFactory.Create(gs, "Button", uiObj, name2 + "Button", new Rect(posX, posY, iconButtonWidth, iconButtonHeight), string.Empty, "VhorseHUDButtonHandler", "ButtonPasture");
        posY -= iconButtonWidth + teamLabelYOffset;
        name2 = "Events";
        temp = uiFactory.Create(gs, "Button", uiObj, name2 + "Button", new Rect(posX, posY, iconButtonWidth, iconButtonHeight), string.Empty, "VhorseHUDButtonHandler", "ButtonEvents");
        posY -= iconButtonWidth + teamLabelYOffset;
        name2 = "Guilds";
        temp = uiFactory.Create(gs, "Button", uiObj, name2 + "Button", new Rect(posX, posY, iconButtonWidth, iconButtonHeight), string.Empty, "VhorseHUDButtonHandler", "ButtonGuilds");
        posY -= iconButtonWidth + teamLabelYOffset;

        temp = uiFactory.Create(gs, "Button", uiObj, "SearchAnimalsButton", new Rect(posX, posY, iconButtonWidth, iconButtonHeight), string.Empty, "VhorseHUDButtonHandler", "ButtonHorse");
        posY -= iconButtonWidth + teamLabelYOffset;
        name2 = "Quests";
        // The right column holds seven icons from Ranch down to this one. This button is named
        // ButtonQuests rather than following the name2 + "Button" pattern.
        temp = uiFactory.Create(gs, "Button", uiObj, "ButtonQuests", new Rect(posX, posY, iconButtonWidth, iconButtonHeight), string.Empty, "VhorseHUDButtonHandler", "IconStar");



        // left
        posY = DefaultScreenHeight / 2 - iconButtonWidth / 2
               + iconGap - 60;
        // The left column starts 50 lower than the right one (-60 instead of -10). It mirrors the
        // right column's x, so each icon's left edge is 10 units inside the left screen edge.
        posX = (ScaledWidth() / 2 - iconButtonWidth / 2 - 10) * -1;
        name2 = "Home";
        // The sprite name is built as "Button" + name2, e.g. "ButtonHome".
        temp = uiFactory.Create(gs, "Button", uiObj, name2 + "Button", new Rect(posX, posY, iconButtonWidth, iconButtonHeight), string.Empty, "VhorseHUDButtonHandler", "Button" + name2);
        posY -= iconButtonWidth + teamLabelYOffset;
        name2 = "Help";
        temp = uiFactory.Create(gs, "Button", uiObj, name2 + "Button", new Rect(posX, posY, iconButtonWidth, iconButtonHeight), string.Empty, "VhorseHUDButtonHandler", "Button" + name2);
        posY -= iconButtonWidth + teamLabelYOffset;
        name2 = "Options";
        temp = uiFactory.Create(gs, "Button", uiObj, "ButtonOptions", new Rect(posX, posY, iconButtonWidth, iconButtonHeight), string.Empty, "VhorseHUDButtonHandler", "Button" + name2);
        posY -= iconButtonWidth + teamLabelYOffset;
        name2 = "Menu";
        temp = uiFactory.Create(gs, "Button", uiObj, "PlayerLogButton", new Rect(posX, posY, iconButtonWidth, iconButtonHeight), string.Empty, "VhorseHUDButtonHandler", "Button" + name2);
        // NoteText is an empty green label offset 15 right and 15 down from the log button,
        // overlapping that button's lower-right area.
        temp = uiFactory.Create(gs, "Label", uiObj, "NoteText", new Rect(posX + 15, posY - 15, iconButtonWidth, iconButtonHeight), string.Empty, string.Empty, string.Empty, Color.green);
        posY -= iconButtonWidth + teamLabelYOffset;

        temp = uiFactory.Create(gs, "Button", uiObj, "ButtonStore", new Rect(posX, posY, iconButtonWidth, iconButtonHeight), string.Empty, "VhorseHUDButtonHandler", "coin");

        float boxWidth = 500;
        float boxHeight = 20;
        // ScaledWidth() * 0 is 0, which centres the zone label horizontally. Subtracting half of
        // its 20-unit height puts its top edge at the screen top.
        posX = ScaledWidth() * 0 ;
        posY = DefaultScreenHeight / 2 - boxHeight / 2;
        temp = uiFactory.Create(gs, "Label", uiObj, "ZoneNameText", new Rect(posX, posY, boxWidth, boxHeight));
        UILabel label2 = GameObjectUtils.GetComponentNamed<UILabel>(temp, "ZoneNameText");
        if (label2 != null) {
            // A scale of 0.8 with shrinkToFit off keeps the zone text at a fixed size instead of
            // shrinking it to the box.
            label2.OverrideScale = 0.8f;
            label2.shrinkToFit = false;
        }

        const float x = 10;

        // xx is the left margin, 10 units in from the left screen edge. Every top-left readout is
        // placed relative to it.
        float xx = -ScaledWidth() / 2 + x;

        boxWidth = 250;
        boxHeight = 18;
        // The centre x of xx + 125 puts the 250-wide name label's left edge at xx. The level label
        // then spans xx+255 to xx+305 and the exp label xx+310 to xx+410.
        posX = xx + boxWidth / 2;
        // Using ScaledHeight() here places the 18-tall row so its top edge meets the screen top.
        posY = ScaledHeight() / 2 - boxHeight / 2;
        temp = uiFactory.Create(gs, "Label", uiObj, "PlayerNameText", new Rect(posX, posY, boxWidth, boxHeight));
        label2 = GameObjectUtils.GetComponentNamed<UILabel>(temp, "PlayerNameText");
        if (label2 != null) {
            label2.OverrideScale = teamLabelFontScale;
            label2.shrinkToFit = false;
            label2.pivot = UIWidget.Pivot.Left;
        }
        // Each next box is placed by adding half the previous width plus 5, then half the new
        // width. This keeps a 5-unit gap between box edges.
        posX += boxWidth / 2 + 5;
        boxWidth = 50;
        posX += boxWidth / 2;
        temp = uiFactory.Create(gs, "Label", uiObj, "LevelText", new Rect(posX, posY, boxWidth, boxHeight));
        label2 = GameObjectUtils.GetComponentNamed<UILabel>(temp, "LevelText");
        if (label2 != null) {
            label2.OverrideScale = teamLabelFontScale;
            label2.shrinkToFit = false;
            label2.pivot = UIWidget.Pivot.Left;
        }
        posX += boxWidth / 2 + 5;
        boxWidth = 100;
        posX += boxWidth / 2;
        temp = uiFactory.Create(gs, "Label", uiObj, "ExpText", new Rect(posX, posY, boxWidth, boxHeight));
        label2 = GameObjectUtils.GetComponentNamed<UILabel>(temp, "ExpText");
        if (label2 != null) {
            label2.OverrideScale = teamLabelFontScale;
            label2.shrinkToFit = false;
            label2.pivot = UIWidget.Pivot.Left;
        }

        posX = xx;
        // The token row sits one row height (18) below the name row.
        posY -= boxHeight;
        float width2 = 16;
        float height2 = width2;
        // The token icon is a 16-unit square centred on xx, so it spans xx-8 to xx+8.
        temp = uiFactory.Create(gs, "Sprite", uiObj, "TokenImage", new Rect(posX, posY, width2, height2), string.Empty, string.Empty, "orb");
        posX += width2 / 2;
        boxWidth = 100;
        posX += boxWidth / 2 + 3;
        boxHeight = 20;
        // The label's centre is xx + 8 + 50 + 3 = xx + 61, so the 100-wide label starts 3 units
        // after the icon's right edge.
        temp = uiFactory.Create(gs, "Label", uiObj, "TokenText", new Rect(posX, posY, boxWidth, boxHeight));
        label2 = GameObjectUtils.GetComponentNamed<UILabel>(temp, "TokenText");
        if (label2 != null) {
            label2.OverrideScale = teamLabelFontScale;
            label2.shrinkToFit = false;
            label2.pivot = UIWidget.Pivot.Left;
        }


        temp = uiFactory.Create(gs, "Sprite", uiObj, "TaskImage", new Rect(xx, posY - boxHeight, 20, 20), string.Empty, string.Empty, "IconStar");
        // The quest icon and text sit one 20-unit row below the token row. QuestText starts as "No
        // Quests" and is kept unshrunk at scale 0.6.
        temp = uiFactory.Create(gs, "Label", uiObj, "QuestText", new Rect(xx + 12, posY - boxHeight, 300f, boxHeight), "No Quests", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
        label2 = GameObjectUtils.GetComponentNamed<UILabel>(temp, "QuestText");
        if (label2 != null) {
            label2.OverrideScale = teamLabelFontScale;
            label2.shrinkToFit = false;
        }


        // Money shares the token row. posX moves from xx+61 to xx+111, centring the coin icon on
        // the token label's right edge so it spans xx+103 to xx+119.
        posX += boxWidth / 2;
        width2 = 16;
        height2 = width2;
        temp = uiFactory.Create(gs, "Sprite", uiObj, "MoneyImage", new Rect(posX, posY, width2, height2), string.Empty, string.Empty, "coin");
        posX += width2 / 2;
        boxWidth = 150;
        posX += boxWidth / 2 + 3;
        boxHeight = 20;
        // The label's centre is xx+119 + 75 + 3 = xx+197, so the 150-wide MoneyText spans xx+122
        // to xx+272.
        temp = uiFactory.Create(gs, "Label", uiObj, "MoneyText", new Rect(posX, posY, boxWidth, boxHeight));
        label2 = GameObjectUtils.GetComponentNamed<UILabel>(temp, "MoneyText");
        if (label2 != null) {
            label2.OverrideScale = teamLabelFontScale;
            label2.shrinkToFit = false;
            label2.pivot = UIWidget.Pivot.Left;
        }
        // Only a UnityGameState can start the coroutine here. With any other GameState the
        // background is left untouched.
        UnityGameState ugs = gs as UnityGameState;
        if (ugs != null) {
            ugs.StartCoroutine(DelaySetTexture(bg));
        }
        // return the UI object
        return uiObj;
    }

    /// <summary>
    /// In a Unity coroutine, yielding a plain value such as 1 waits one frame. The texture is
    /// therefore disabled one frame after starting and re-enabled on the next. The null checks
    /// cover a missing background and, through Unity's == null, one destroyed in between.
    /// </summary>
    System.Collections.IEnumerator DelaySetTexture(UITexture tex) {
        yield return 1;
        if (tex != null) {
            tex.enabled = false;
        }
        yield return 1;
        if (tex != null) {
            tex.enabled = true;
        }
    }
}
