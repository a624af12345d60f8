/*
 * Builds the guild list screen: the base screen, a close button, previous and next buttons, and
 * RpgGuildListScreenHandler. It also adds an empty PageCont container and a red ErrorText label
 * near the top.
 */
using Domain;
using UnityEngine;

// ReSharper disable once CheckNamespace
public class RpgUIGenGuildList : BaseUIGen
{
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
    var factory = new UIFactory();
    GameObject thisControl = null;
    AddCloseButton(gs, screen);
    AddPrevNextButtons(gs, screen);
    screen.AddComponent<RpgGuildListScreenHandler>();
    // PageCont is parented beside the panel root, not under it. It gets its own UIPanel on
    // UILayer. Nothing here fills it.
    thisControl = new GameObject();
    thisControl.name = "PageCont";
    thisControl.transform.parent = panelRoot.transform.parent;
    thisControl.layer = LayerMask.NameToLayer("UILayer");
    thisControl.AddComponent<UIPanel>();

    thisControl = factory.Create(gs, "Label", screen, "ErrorText", new Rect(0f, 280f, 500, 30f), string.Empty, string.Empty, string.Empty, Color.red);

    return screen;
  }
}
