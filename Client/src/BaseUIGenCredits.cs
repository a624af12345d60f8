/*
 * Builds the credits screen. After the base screen it adds a close button, a CreditsScreenHandler
 * and an empty 531x187 "CreditsLogo" texture at (0, 180), then asks IArtService for the file of
 * the same name, with OnDownloadLogo as the callback.
 */
using System;
using UnityEngine;
using Services;
using Domain;

// this code is unified for both the ios and android branch

public class BaseUIGenCredits : BaseUIGen {
   public BaseUIGenCredits() : base() {}

   public override GameObject CreateUI(GameState gs, string name, string header, float width, float height, string layerName="", UIWidget.Pivot headerPivot=UIWidget.Pivot.Center) {
      if (gs == null || String.IsNullOrEmpty(name)) {
         return null;
      }

      GameObject ui = base.CreateUI(gs, name, header, width, height, layerName, UIWidget.Pivot.Center); // headerPivot is ignored here
      if (ui == null) {
         return null;
      }

      GameObject panel = UITools.GetPanel(ui);
      if (panel == null) {
         return null;
      }

      UIFactory f = new UIFactory();

      GameObject go = null;

      AddCloseButton(gs, ui, string.Empty);
      ui.AddComponent<CreditsScreenHandler>();

      go = f.Create(gs, "Texture", ui, "CreditsLogo", new Rect(0, 180, 531, 187), string.Empty, string.Empty, string.Empty);

      IArtService art = gs.fact.GetInstance<IArtService>();
      art.GetHttpFile(gs, "CreditsLogo", 
         new OnDownloadHandler(OnDownloadLogo),
         null);

      if (go == null) {
         return ui;
      }

      return ui;
   }

   /// <summary>
   /// Finds the logo through the UIRootCredits singleton rather than a stored reference, so nothing
   /// happens unless a root with that name exists. A result that is not a Texture is ignored. On
   /// success it sets an unlit transparent shader and the texture, and forces z to -1.
   /// </summary>
   void OnDownloadLogo(GameState gs, string url, System.Object dl, System.Object data=null) {
      Texture tex = dl as Texture;
      if (tex == null || gs == null) {
         return;
      }

      GameObject root = GameObjectUtils.FindSingleton(@"UIRootCredits");
      UITexture icon = GameObjectUtils.GetComponentNamed<UITexture>(root, "CreditsLogo");
      
      if (icon != null) {
         icon.shader = Shader.Find("Unlit/Transparent Colored");
         icon.mainTexture = tex;

         Vector3 p = icon.transform.localPosition;
         icon.transform.localPosition = new Vector3(p.x, p.y, -1f);
      }
   }
}
