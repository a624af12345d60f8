using Domain;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class RpgUIGenGuildShow : BaseUIGen
{
  /// <summary>
  /// Club details screen: only the base frame, a close button and the handler that fills it.
  /// </summary>
  public override GameObject CreateUI(GameState gs, string name, string header, float width, float height, string layerName = "", UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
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
    screen.AddComponent<RpgGuildShowScreenHandler>();
    return screen;
  }
}
