/*
 * Builds the inventory screen at 90% of the default screen width, whatever width the caller asks
 * for. It adds a close button and RpgInventoryScreenHandler. It also adds an empty IconContainer
 * with its own UIPanel on UILayer, parented beside the panel root.
 */
using Domain;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class RpgUIGenInventory : BaseUIGen
{
  public override GameObject CreateUI(GameState gs, string name, string header, float width, float height, string layerName = "", UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
  {
    // This overrides the width parameter before the base screen is sized.
    width = DefaultScreenWidth * 0.9f;
    if (gs == null || string.IsNullOrEmpty(name))
      return null;
    var screen = base.CreateUI(gs, name, header, width, height, layerName, headerPivot);
    if (screen == null)
      return null;
    var panelRoot = UITools.GetPanel(screen);
    if (panelRoot == null)
      return null;
    GameObject thisControl = null;
    AddCloseButton(gs, screen);
    screen.AddComponent<RpgInventoryScreenHandler>();

    thisControl = new GameObject();
    thisControl.name = "IconContainer";
    thisControl.transform.parent = panelRoot.transform.parent;
    thisControl.layer = LayerMask.NameToLayer("UILayer");
    thisControl.AddComponent<UIPanel>();

    return screen;
  }
}
