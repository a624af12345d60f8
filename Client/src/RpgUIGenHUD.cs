/*
 * Builds the in-game HUD on HUDLayer. It clears the panel, attaches RpgHUDScreenHandler and lays
 * out a row of four icon buttons near the top-right. Across the top it adds labels for player
 * name, zone name, level, experience and money, plus a coin sprite. Each label's UILabel is looked
 * up by name after creation and given a fixed scale with shrinking off.
 */
using Domain;

using UnityEngine;

// ReSharper disable once CheckNamespace
public class RpgUIGenHUD : BaseUIGen
{
  public const string TwoDBGName = "TwoDBG";
  public static bool ShowTeamInfo;

  // information about what to show in our team view
  public const int TeamLabelCount = 4;
  public const float TeamViewYSkipCellSizeModifier = 1f;
  public const float TeamUIHeight = 275f;         // full list height
  public const float TeamUIStartY = 33f; // pos of the top of our team list
  public const float TeamUIYSkip = 62.75f;      // y dist per line

  public override GameObject CreateUI(GameState gs, string name, string header, float height, float width, string layerName = "", UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
  {
    // The caller's layer is overwritten, so the HUD always uses HUDLayer.
    layerName = "HUDLayer";
    if (gs == null || string.IsNullOrEmpty(name))
      return null;
    var screen = base.CreateUI(gs, name, header, height, width, layerName);
    if (screen == null)
      return null;
    var panelRoot = UITools.GetPanel(screen);
    if (panelRoot == null)
      return null;
    var factory = new UIFactory();
    GameObject thisControl = null;

    // Destroy all the existing children of this screen.
    GameObjectUtils.DestroyAllChildren(panelRoot);
    screen.AddComponent<RpgHUDScreenHandler>();

    const float width2 = 256;
    float space = 6f;
    float y = -space * 2f / 3f;
    float x = 32f;
    float height2 = 32f;
    // With ScaledWidth() = 1000, left = 500 - 16 - 256 - 10 = 218. Each following button moves 38
    // units left (32 + 6 spacing): 218, 180, 142, then 104.
    float left = ScaledWidth() / 2.0f - x / 2f - width2 - 10f;
    // y is -4, so top = DefaultScreenHeight/2 - 16 - 4 - 10, putting the button row 30 units below
    // the top edge.
    float top = DefaultScreenHeight / 2 - height2 / 2f + y - 10f;
    float labelScale = 0.6f;
    string uiName = "Home";
    thisControl = factory.Create(gs, "Button", screen, uiName + "Button", new Rect(left, top, x, height2), string.Empty, "RpgHUDButtonHandler", "Button" + uiName);
    left -= x + space;
    uiName = "ZoneMap";
    // The last argument picks the sprite, which need not match the button name; here ZoneMap shows
    // the ButtonHelp sprite.
    thisControl = factory.Create(gs, "Button", screen, uiName + "Button", new Rect(left, top, x, height2), string.Empty, "RpgHUDButtonHandler", "ButtonHelp");
    left -= x + space;
    uiName = "Inventory";
    thisControl = factory.Create(gs, "Button", screen, uiName + "Button", new Rect(left, top, x, height2), string.Empty, "RpgHUDButtonHandler", "ButtonRefresh");
    left -= x + space;
    // The shop is opened by the ShopButton the HUD handler takes over from its base.
    uiName = "Shop";
    thisControl = factory.Create(gs, "Button", screen, uiName + "Button", new Rect(left, top, x, height2), string.Empty, "RpgHUDButtonHandler", "ButtonStore");

    x = width2;
    height2 = width2;
    left = ScaledWidth() / 2.0f - width2 / 2f - 10f;
    top = DefaultScreenHeight / 2 - width2 / 2f - 10f;

    UILabel f = null;

    x = 400; height2 = 25f;
    // The player name is centred at 37% of the scaled width left of centre, 6.5 units below the
    // top edge.
    thisControl = factory.Create(gs, "Label", screen, "PlayerNameText", new Rect(-ScaledWidth() * 0.37f, DefaultScreenHeight / 2 - height2 / 2f + 6f, x, height2));
    f = GameObjectUtils.GetComponentNamed<UILabel>(thisControl, "PlayerNameText");
    if (f != null)
    {
      f.OverrideScale = labelScale;
      f.shrinkToFit = false;
    }

    x = 500; height2 = 25f;
    left = ScaledWidth() * 0f;
    // The zone name is centred horizontally, with its centre at DefaultScreenHeight/2 - 34, just
    // under the top row.
    top = DefaultScreenHeight / 2 - 15 + 6 - height2 * 1f;
    thisControl = factory.Create(gs, "Label", screen, "ZoneNameText", new Rect(left, top, x, height2));
    f = GameObjectUtils.GetComponentNamed<UILabel>(thisControl, "ZoneNameText");
    if (f != null)
    {
      f.OverrideScale = 0.9f;
      f.shrinkToFit = false;
    }

    x = 120; height2 = 16f;
    left = ScaledWidth() * -0.42f;
    // The level row is 16 high, so top = DefaultScreenHeight/2 - 9 - 32.
    top = DefaultScreenHeight / 2 - 15 + 6 - height2 * 2f;
    thisControl = factory.Create(gs, "Label", screen, "LevelText", new Rect(left, top, x, height2));
    f = GameObjectUtils.GetComponentNamed<UILabel>(thisControl, "LevelText");
    if (f != null)
    {
      f.OverrideScale = labelScale;
      f.shrinkToFit = false;
    }

    // Moving by the label width of 120 places ExpText directly beside LevelText.
    left += 120;
    thisControl = factory.Create(gs, "Label", screen, "ExpText", new Rect(left, top, x, height2));
    f = GameObjectUtils.GetComponentNamed<UILabel>(thisControl, "ExpText");
    if (f != null)
    {
      f.OverrideScale = labelScale;
      f.shrinkToFit = false;
    }

    left = -ScaledWidth() * 0.39f;
    // Money goes 20 units below the level and experience row.
    top -= 20;

    x = 16; height2 = 16;
    thisControl = factory.Create(gs, "Sprite", screen, "MoneyImage", new Rect(left, top, x, height2), string.Empty, string.Empty, "Coins1");
    left += x / 2f;

    x = 100;
    // Rect positions are centres. The sprite's half width is 8 and the label's half width is 50,
    // so the label's centre lands 61 units right of the sprite's centre and its left edge 3 units
    // past the sprite.
    left += x / 2f + 3;
    height2 = 20;
    thisControl = factory.Create(gs, "Label", screen, "MoneyText", new Rect(left, top, x, height2));
    f = GameObjectUtils.GetComponentNamed<UILabel>(thisControl, "MoneyText");
    if (f != null)
    {
      f.OverrideScale = labelScale;
      f.shrinkToFit = false;
      // A left pivot keeps the money text starting beside the coin however long the amount gets.
      f.pivot = UIWidget.Pivot.Left;
    }

    return screen;
  }
}
