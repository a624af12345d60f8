/*
 * Builds a screen through the base generator, adds a close button and attaches
 * RpgGuildApplyScreenHandler. It returns null when the game state, the name, the built screen or
 * its panel is missing.
 */
using Domain;

// ReSharper disable once CheckNamespace
public class RpgUIGenGuildApply : BaseUIGen
{
  public override UnityEngine.GameObject CreateUI(GameState gs, string name, string header, float width, float height, string layerName = "", UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
  {
    if (gs == null || string.IsNullOrEmpty(name))
      return null;
    var screen = base.CreateUI(gs, name, header, width, height, layerName, headerPivot);
    if (screen == null)
      return null;
    var panelRoot = UITools.GetPanel(screen);
    if (panelRoot == null)
      return null;
    AddCloseButton(gs, screen);
    screen.AddComponent<RpgGuildApplyScreenHandler>();
    return screen;
  }
}
