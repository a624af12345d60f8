/*
 * Builds the achievements screen on top of the base screen: a close button, an
 * AchievementsScreenHandler and prev/next arrows. It also adds an empty "PageCont" object with its
 * own UIPanel on UILayer, placed beside the base panel under the same parent rather than inside
 * it.
 */
using System;
using UnityEngine;
using Domain;

// this code is unified for both the ios and android branch

public class BaseUIGenAchievements : BaseUIGen {
   public BaseUIGenAchievements() : base() {}

   public override GameObject CreateUI(GameState gs, string name, string header, float width, float height, string layerName="", UIWidget.Pivot headerPivot=UIWidget.Pivot.Center) {
      if (gs == null || String.IsNullOrEmpty(name)) {
         return null;
      }

      GameObject ui = base.CreateUI(gs, name, header, width, height, layerName, headerPivot);
      if (ui == null) {
         return null;
      }

      GameObject panel = UITools.GetPanel(ui);
      if (panel == null) {
         return null;
      }

      GameObject go = null;

      AddCloseButton(gs, ui, string.Empty); // close button IS NOT inside the scroll view
      ui.AddComponent<AchievementsScreenHandler>();

      AddPrevNextButtons(gs, ui);

      go = new GameObject();
      go.name = "PageCont";
      go.transform.parent = panel.transform.parent;
      go.layer = LayerMask.NameToLayer("UILayer");
      go.AddComponent<UIPanel>();

      return ui;
   }
}
