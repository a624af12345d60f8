/*
 * Builds the achievement popup: a strip half the design width and a fifth of its height near the
 * bottom of the 1024x768 space. The strip holds a clickable background, an icon texture, and name
 * and description labels. It forces its own layer and clears CreateBackground before reusing the
 * base CreateUI, so the base adds only header pieces. All four children are left inactive on
 * return, so whatever shows the popup has to turn them on.
 */
using System;
using UnityEngine;
using Domain;
using Services;

// this code is unified for both the ios and android branch

public class BaseUIGenAchievementPopup : BaseUIGen {
   public BaseUIGenAchievementPopup() : base() {}

   public override GameObject CreateUI(GameState gs, string name, string header, float width, float height, string layerName="", UIWidget.Pivot headerPivot=UIWidget.Pivot.Center) {
      layerName = @"AchievementPopupLayer";
      
      CreateBackground = false;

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
      UIFactory f = new UIFactory();

      // W = 512 and H = 153.6, and y = -384 + 76.8 + 19.2 = -288, so the strip's center sits 96
      // above the bottom edge of the design space.
      float W = BaseUIGen.DefaultScreenWidth * 0.5f;
      float H = BaseUIGen.DefaultScreenHeight * 0.2f;
      float x = 0;
      float y = ((-1f*BaseUIGen.DefaultScreenHeight/2) + (H/2f)) + (H / 8f); 

      // background
      {
         go = f.Create(gs, "Button", ui, "Background", new Rect(x, y, W, H), string.Empty, "AchievementPopupButtonHandler", "AchievementBackground");

         // the achievement button object has the dot scale up animation, we need to remove it so the background doesn't animate
         UIButtonOffset buttonOffset = go.GetComponent<UIButtonOffset>();
         if (buttonOffset != null) {
            UnityEngine.Object.Destroy(buttonOffset);
         }
      }

      // achievement icon image
      float achievemntIconSize  = H / 3.0f;
      float achievementIconW    = H - achievemntIconSize;
      float achievementIconH    = H - achievemntIconSize;
      float achievementIconX    = y;
      float achievementIconY    = (-W / 2f) + achievemntIconSize/2 + achievementIconW/2;
      {
         go = f.Create(gs, "Texture", ui, "Image", new Rect(achievementIconY, achievementIconX, achievementIconW, achievementIconH), string.Empty, string.Empty, string.Empty);

         UITexture texture = GameObjectUtils.GetComponentNamed<UITexture>(ui, "Image");
         if (texture != null) {
            Vector3 p = texture.transform.localPosition;
            texture.transform.localPosition = new Vector3(p.x, p.y, p.z-1);
         }
      }

      // achievement name
      {
         float labelW   = 12f; // padding?
         float labelH   = W - (labelW * 2f)-achievementIconH;
         float nameH    = 20f;
         float x2       = (achievementIconW / 2f) + 20; // padding?
         float y2       = y;

         // With these values the name rect is at x 51.2, y = -288 + 35.4 + 10 = -242.6, with width
         // 476 and height 20, in the upper part of the strip.
         go = f.Create(gs, "Label", ui, "Name", new Rect(x2-20f, y2 + ((H - labelW) / 4f) + (nameH/2f), W-(labelW*3), nameH), " ", string.Empty, string.Empty);
         
         UILabel label = GameObjectUtils.GetComponentNamed<UILabel>(go, "Name");
         if (label != null) {
            label.multiLine = false;
            label.maxLineCount = 1;
            label.OverrideScale = 0.55f;
            label.shrinkToFit = false;

            label.color = Color.white;

            label.MakePixelPerfect();
         }
      }

      // achievement desc
      {
         // Description rect: x 71.2, y -298, width 512 - 24 - 102.4 = 385.6, height 141.6. A left
         // pivot and at most three lines keep the text inside that box.
         float labelW    = 12f; // label soacing
         float labelW2   = W - (labelW * 2f);
         float labelW3   = labelW2 - achievementIconW;
         float labelH    = H - labelW;
         float descW     = labelW3;
         float x2        = (achievementIconW / 2f) + 20; // padding
         float y2        = y;

         go = f.Create(gs, "Label", ui, "Desc", new Rect(x2, y2-10f, descW, labelH), " ", string.Empty, string.Empty);
         
         UILabel label = GameObjectUtils.GetComponentNamed<UILabel>(go, "Desc");
         if (label != null) {
            label.multiLine = true;
            label.maxLineCount = 3;
            label.OverrideScale = 0.45f;
            label.shrinkToFit = false;

            label.color = Color.black;
            label.effectStyle = UILabel.Effect.None;

            label.pivot = UIWidget.Pivot.Left;

            label.MakePixelPerfect();
         }
      }

      UITools.SetActive(ui, "Background", false); // for the animation the background animate in seperatly from the rest so we just turn it off here
      UITools.SetActive(ui, "Image", false);
      UITools.SetActive(ui, "Name", false);
      UITools.SetActive(ui, "Desc", false);

      return ui;
   }
}
