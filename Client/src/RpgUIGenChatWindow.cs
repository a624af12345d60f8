/*
 * Builds a chat window on the HUD layer, whatever layer the caller passes. It calls the base
 * generator, clears the panel's children and attaches RpgChatWindowHandler. It then adds one
 * word-wrapped label named ChatLogText, 400 by 300 units, set 10 units in from the negative-x,
 * negative-y corner of the scaled screen. It returns null if the game state, name, built screen or
 * its panel is missing.
 */
using Domain;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class RpgUIGenChatWindow : BaseUIGen
{
  public static bool ShowTeamInfo;

  // information about what to show in our team view
  public const int TeamLabelCount = 4;
  public const float TeamViewYSkipCellSizeModifier = 1f;
  public const float TeamUIHeight = 275f;         // full list height
  public const float TeamUIStartY = 33f; // pos of the top of our team list
  public const float TeamUIYSkip = 62.75f;      // y dist per line
  public override GameObject CreateUI(GameState gs, string name, string header, float width, float height, string layerName = "", UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
  {
    // The caller's layerName is overwritten, so this screen always goes to HUDLayer.
    layerName = "HUDLayer";
    if (gs == null || string.IsNullOrEmpty(name))
      return null;
    var screen = base.CreateUI(gs, name, header, width, height, layerName);
    if (screen == null)
      return null;
    var panelRoot = UITools.GetPanel(screen);
    if (panelRoot == null)
      return null;
    var factory = new UIFactory();
    GameObject thisControl = null;

    // Destroy all the existing children of this screen.
    GameObjectUtils.DestroyAllChildren(panelRoot);
    screen.AddComponent<RpgChatWindowHandler>();

    float x = 10;
    float y = 10;
    float w = 400;
    float h = 300;
    // Rect positions are centres, so half the size is added back. With ScaledWidth() = 1000, left
    // = -500 + 200 + 10 = -290, which puts the label's left edge 10 units in from the screen edge.
    float left = -ScaledWidth() / 2.0f + w / 2f + x;
    float top = -ScaledHeight() / 2.0f + h / 2f + y;
    thisControl = factory.Create(gs, "Label", screen, "ChatLogText", new Rect(left, top, w, h), string.Empty, string.Empty, string.Empty, Color.white, UIWidget.Pivot.TopLeft, string.Empty, "Arial");
    var myLabel = GameObjectUtils.GetComponentNamed<UILabel>(thisControl, string.Empty);
    if (myLabel != null)
    {
      myLabel.pivot = UIWidget.Pivot.TopLeft;
      // The label is scaled through its transform rather than its font, so 22 acts as the text
      // size in units.
      float scale = 22f;
      myLabel.transform.localScale = new UnityEngine.Vector3(scale, scale, 1);
      myLabel.lineWidth = 400;
      myLabel.multiLine = true;
      // Lines past 14 are not shown, so the log shows at most 14 wrapped lines.
      myLabel.maxLineCount = 14;
    }

    return screen;
  }
}
