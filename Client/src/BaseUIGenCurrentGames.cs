/*
 * Builds the current-games screen like the achievements screen, adding a refresh button after the
 * close button. The base CreateUI has to run first because AddRefreshButton shifts the Header
 * label it created to the left. PageCont is a separate UIPanel placed beside the base panel.
 */
using System;
using UnityEngine;
using Domain;
using Services;

// this code is unified for both the ios and android branch

public class BaseUIGenCurrentGames : BaseUIGen {
   public BaseUIGenCurrentGames() : base() {}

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

      AddCloseButton(gs, ui, string.Empty);
      AddRefreshButton(gs, ui);
      ui.AddComponent<CurrentGamesScreenHandler>();

      AddPrevNextButtons(gs, ui);

      go = new GameObject();
      go.name = "PageCont";
      go.transform.parent = panel.transform.parent;
      go.layer = LayerMask.NameToLayer("UILayer");
      go.AddComponent<UIPanel>();

      return ui;
   }
}
