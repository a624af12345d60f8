/*
 * Builds NGUI screens laid out in a fixed 1024x768 design space, with a 605x768 content area and
 * 75-pixel icon buttons. CreateUI checks its inputs, gets a new root from UIFactory and pins the
 * UIRoot height range. It then adds a background picked by the GamePrefix setting, a header label
 * and, for non-Vhorse games, a thin line under the header. Subclasses override CreateUI, call the
 * base first and then add controls with the helper methods, which find "Background" and "Header"
 * children by name. The settings keys UITopHeight, UITopButtonDy, UITopButtonDx and
 * UIPrevNextButtonDy override the default offsets.
 */
using System;
using UnityEngine;
using Domain;
using Services;

public class BaseUIGen {
    // cross platform 
    
    protected bool CreateBackground = true;

    static public int DefaultUIWidth = 605;
    static public int DefaultUIHeight = 768;

    static public int DefaultScreenWidth = 1024;
    static public int DefaultScreenHeight = 768;

    static public int IconButtonWidth = 75;
    static public int IconButtonHeight = 75;

    public BaseUIGen() {
    }

    //  ******************************
    // utils

    static public int YStart() {
        // The cast applies to the product: 768 * 0.6 = 460.8 truncates to 460, then integer
        // division gives 230.
        return (int) (DefaultUIHeight*0.6f)/2;
    }

    static public float ButtonWidth() {
        return DefaultUIWidth*0.75f;
    }

    static public float ButtonHeight() {
        return 65;
    }

    static public float LabelHeight() {
        return 40;
    }

    static public float InputHeight() {
        return LabelHeight() + 12;
    }

    static public int YSkip() {
        return (int)(ButtonHeight()*1.4);
    }

   /// <summary>
   /// The design width stretched to the real screen's aspect while the height stays 768: 1024 *
   /// aspect / (4/3), which equals 768 * aspect. On 1920x1080 it returns about 1365.3, and on a 4:3
   /// screen exactly 1024.
   /// </summary>
   public static float ScaledWidth() {
      float w = 1f*DefaultScreenWidth/DefaultScreenHeight;
      float w2 = 1f*Screen.width/Screen.height;

      return DefaultScreenWidth*w2/w;
   }

   public static float ScaledHeight() {
      return DefaultScreenHeight;
   }

   /// <summary>
   /// Ratio of ScreenInfo.height to 768; for example, 1536 gives 2.
   /// </summary>
   public float SizeScale() {
      // calls use this to push offset factors closer to screen
      // LARGER shifts content down
      return (1f*ScreenInfo.height/DefaultScreenHeight);
   }
   
   /// <summary>
   /// Returns null when gs, its settings or its factory is missing, when name is empty or when
   /// either size is below 1. Otherwise it returns the new root, returning early and only partly
   /// built if a child creation fails. A header that is empty, "none" in any case, or "Blank" adds
   /// no header label.
   /// </summary>
   public virtual GameObject CreateUI(GameState gs, string name, string header, float width, float height, string layerName="", UIWidget.Pivot headerPivot=UIWidget.Pivot.Center) {
      if (header == null) {
         header = string.Empty;
      }

      if (gs == null || gs.settings == null || String.IsNullOrEmpty(name) || gs.fact == null || height < 1 || width < 1) {
         return null;
      }

      float dy = 0;

      if (String.IsNullOrEmpty(header) || header.ToLower() == "none") {
         header = string.Empty;
      }

      UIFactory f = new UIFactory();
      GameObject ui = f.CreateNewUI(gs, name, layerName); // create the new ui with a name and empty background

      // Root sizing: manual height 768, bounded by 320 and 1536.
      UIRoot uiRootObj = GameObjectUtils.GetComponentNamed<UIRoot>(ui, string.Empty);
      if (uiRootObj != null) {
         uiRootObj.manualHeight = DefaultScreenHeight;
         uiRootObj.minimumHeight = 320;
         uiRootObj.maximumHeight = DefaultScreenHeight*2;
      }

      if (ui == null) {
         return ui;
      }

      // background
      if (CreateBackground) {
         Rect uiRect = new Rect(0f, 0f, width, height);

         // Vhorse uses a sprite chosen by screen name, and later ifs override earlier ones.
         // StoreCategory at width 800 or more therefore ends up with the Store background. The
         // names listed in the last two ifs get a full-screen ScaledWidth x 768 rect even when
         // narrower than 800.
         if (gs != null && gs.settings.Find(@"GamePrefix") == @"Vhorse") {
            string bgName = @"panel";
            if (width >= 800) {
               bgName = @"gui_menu_background_Equipment";

               if (name == @"AnimalShow") {
                  bgName = @"panel_horse";
               }
               if (name == @"Avatar" || name == @"Inventory" || name == @"StoreItem" || name == @"StoreCategory" || name == @"PlayerShow") {
                  uiRect = new Rect(0f, 0f, ScaledWidth(), DefaultScreenHeight);
               }
            }
            if (name == @"Store" || name == @"StoreCategory") {
               bgName = @"gui_menu_background_Store";
               uiRect = new Rect(0f, 0f, ScaledWidth(), DefaultScreenHeight);
            }
            if (name == @"PickSkin" || name == @"Inventory" || name == @"StoreItem" || name == @"PlayerShow") {
               bgName = @"gui_menu_background_Equipment";
               uiRect = new Rect(0f, 0f, ScaledWidth(), DefaultScreenHeight);
            }

            GameObject go = f.Create(gs, "Sprite", ui, "UIBackground", uiRect, string.Empty, string.Empty, bgName);
            if (go == null) {
               return ui;
            }
            Vector3 p = go.transform.localPosition;
            go.transform.localPosition = new Vector3(p.x, p.y, p.z+10); // move to front
         }
         else {
         // Other games use a texture named by the UIBackgroundName setting. It is created under
         // that name and then passed to a UIDownloadTexture with the screen name, the rect and the
         // UIBackground target name.
         string bgName = gs.settings.Find(@"UIBackgroundName");
            GameObject go = f.Create(gs, "Texture", ui, bgName, uiRect, string.Empty, string.Empty, string.Empty);
            if (go == null) {
               return ui;
            }
            UIDownloadTexture t = new UIDownloadTexture(gs, name, bgName, uiRect, @"UIBackground", null, 10, null);
            if (t == null) {
               return ui;
            }
         }
      }

      // header
      if (!String.IsNullOrEmpty(header) && header != "Blank") {
         // With height 768 and the default header height of 230, the label's y is (768 - 230) /
         // 1.86 ≈ 289.2, or 274.2 when width is 800 or more. Its width is half the screen's.
         float headerHeight = GetTopHeight(gs);

         if (header != "Blank") {
            if (width >= 800) {
               dy -= 15;
            }

            GameObject text = f.Create(gs, "Label", ui, "Header", new Rect(0f, (height - headerHeight)/1.86f + dy, width*.5f, headerHeight), header, string.Empty, string.Empty, Color.clear, headerPivot);
            if (text == null) {
               return ui;
            }

            UILabel label = GameObjectUtils.GetComponentNamed<UILabel>(text, string.Empty);
            if (label != null) {
               label.OverrideScale = 1.15f;
            }
         }

         // The separator is 588 wide (ad width 468 + 120) and 4 high at x 0. Here y = 384 - 30 -
         // 15 = 339, so the rect sits at 339 - 30 - 6 = 303. It is drawn only when a header is
         // shown.
         if (gs != null && gs.settings != null && gs.settings.Find(@"GamePrefix") != @"Vhorse") {
            float AdWidth = 468f;
            float AdHeight = 60f;
            float w = AdWidth + 120;

            float x = 0;
            float y = BaseUIGen.DefaultScreenHeight/2 - AdHeight/2 - 15;

            GameObject go = f.Create(gs, "Sprite", ui, "BelowAdLine", new Rect(x, y - AdHeight/2 - (6), w, 4f), string.Empty, string.Empty, "black_square");
            if (go == null) {
               return ui;
            }
         }
      }

      return ui;
   }

    /// <summary>
    /// gs must be non-null. A missing, unparsable, zero or negative UITopHeight falls back to 230,
    /// because TryParse writes 0 on failure and only positive values are kept.
    /// </summary>
    public virtual int GetTopHeight(GameState gs) {
        if (gs.settings != null) {
            int v = -1;
            int.TryParse(gs.settings.Find("UITopHeight"), out v);
            if (v > 0) {
                return v;
            }
        }

        return 230;
    }

    /// <summary>
    /// Same parsing rule as GetTopHeight, defaulting to 65.
    /// </summary>
    public virtual int GetTopButtonYShift(GameState gs) {
        if (gs.settings != null) {
            int v = -1;
            int.TryParse(gs.settings.Find("UITopButtonDy"), out v);
            if (v > 0) {
                return v;
            }
        }

        return 65;
    }

    /// <summary>
    /// Same rule, defaulting to 0; because only positive values are kept, this shift can never be
    /// set negative.
    /// </summary>
    public virtual int GetTopButtonXShift(GameState gs) {
        if (gs.settings != null) {
            int v = -1;
            int.TryParse(gs.settings.Find("UITopButtonDx"), out v);
            if (v > 0) {
                return v;
            }
        }

        return 0;
    }

   public virtual void ChangePivot<T>(GameObject go, string name, UIWidget.Pivot pivot) where T : UIWidget {
      if (go == null || string.IsNullOrEmpty(name))
         return;

      T d = GameObjectUtils.GetComponentNamed<T>(go, name);
      if (d == null) {
         return;
      }
      d.pivot = pivot;

      d.MakePixelPerfect();
   }

   public virtual string[] GetSocialNetworkNames() {
      return (new string [] {@"Facebook", @"Google", @"Twitter"});
   }

   /// <summary>
   /// Places the button from the screen size; the Background widget only has to exist. x is half of
   /// ScaledWidth minus 40 (472 on a 4:3 screen), y is -384 + 40 = -344, and the size is fixed at
   /// 35x35. An empty handler becomes CloseButtonHandler.
   /// </summary>
   public virtual void AddNewCloseButton(Domain.GameState gs, GameObject go, string handler = "") {
      if (gs == null || go == null || gs.fact == null || gs.settings == null) {
         return;
      }

      UIWidget wid = GameObjectUtils.GetComponentNamed<UIWidget>(go, "Background");
      if (wid == null) {
         return;
      }

      // add the close button
      float SCALED_SCREEN_WIDTH = BaseUIGen.ScaledWidth();
      float SCALED_SCREEN_HEIGHT = BaseUIGen.ScaledHeight();

      float horzHalfWidth = SCALED_SCREEN_WIDTH / 2;
      float vertHalfHeight = SCALED_SCREEN_HEIGHT / 2;

      float closeButtonX = horzHalfWidth - 40;
      float closeButtonY = (vertHalfHeight * -1f) + 40;

      float closeButtonSizeX = 35;
      float closeButtonSizeY = closeButtonSizeX;
      
      Color bgColor = new Color(0.97f, 0.79f, 0.4f); // always yellow

      if (string.IsNullOrEmpty(handler)) {
         handler = @"CloseButtonHandler";
      }

      // create the close button
      UIFactory f = new UIFactory();

      GameObject closeGo;
      closeGo = f.Create(gs, "Button", go, "CloseButton", new Rect(closeButtonX, closeButtonY, closeButtonSizeX, closeButtonSizeY), 
         string.Empty, handler, "gui_btn_close_x", bgColor, UIWidget.Pivot.Center, string.Empty, "SWISS");
   }

   /// <summary>
   /// Positions the button from the Background widget's localScale, used as its size, plus the
   /// UITopButtonDy/Dx shifts. For 605x768 with default shifts: size 75, margin 45, x = 302.5 -
   /// 37.5 - 45 + 50 = 270, and y = 384 - 18.75 - 65 - 45 + 20 = 275.25.
   /// </summary>
   public virtual void AddCloseButton(GameState gs, GameObject go, string handler = "") {
      if (gs == null || go == null || gs.fact == null || gs.settings == null) {
      return;
      }

      UIWidget wid = GameObjectUtils.GetComponentNamed<UIWidget>(go, "Background");
      if (wid == null) {
         return;
      }

      // add the close button
      float dy = GetTopButtonYShift(gs);
      float dx = GetTopButtonXShift(gs);

      float closeButtonSize = IconButtonWidth;
      float marginF = closeButtonSize * 0.6f;
      float closeButtonX = wid.transform.localScale.x / 2f - closeButtonSize / 2 - marginF + 50 + dx;
      float closeButtonY = wid.transform.localScale.y / 2f - closeButtonSize / 4f - dy - marginF + 20;

      // Wide panels get a 97.5 button but keep the margin of 45 computed from 75. For 1024x768
      // that gives x = 512 - 48.75 - 45 + 30 = 448.25 and y = 384 - 24.375 - 65 - 45 - 50 =
      // 199.625.
      if (wid.transform.localScale.x >= 800) {
         closeButtonSize *= 1.3f;
         closeButtonX = wid.transform.localScale.x / 2f - closeButtonSize / 2 - marginF + 30 + dx;
         closeButtonY = wid.transform.localScale.y / 2f - closeButtonSize / 4f - dy - marginF - 50;
      }

      if (string.IsNullOrEmpty(handler)) {
         handler = @"CloseButtonHandler";
      }

      // create the close button
      UIFactory f = new UIFactory();
      GameObject closeGo = f.Create(gs, "Button", go, "CloseButton", new Rect(closeButtonX, closeButtonY, closeButtonSize, closeButtonSize),
         string.Empty, handler, "ButtonClose");
   }

   /// <summary>
   /// Needs a UITexture named Background, not just any widget; otherwise it adds nothing. x =
   /// width/2 - 147.5 (155 for width 605), which is 115 left of AddCloseButton's narrow-panel x. y
   /// uses UITopButtonDy but ignores UITopButtonDx.
   /// </summary>
   public virtual void AddRefreshButton(GameState gs, GameObject go) {
      if (gs == null || go == null || gs.fact == null || gs.settings == null) {
         return;
      }

      UITexture wid = GameObjectUtils.GetComponentNamed<UITexture>(go, "Background");
      if (wid == null) {
         return;
      }

      // add the refresh button
      float closeButtonSize = 75;
      float marginF = closeButtonSize * 0.6f;
      float closeButtonX = wid.transform.localScale.x / 2 - closeButtonSize / 2 - marginF - closeButtonSize - 10 + 20;
      float closeButtonY = (wid.transform.localScale.y / 2 - closeButtonSize / 4) - GetTopButtonYShift(gs) - marginF;

      // create the refresh button
      UIFactory f = new UIFactory();
      GameObject closeGo = f.Create(gs, "Button", go, "RefreshScreenButton", new Rect(closeButtonX, closeButtonY, closeButtonSize, closeButtonSize),
         string.Empty, @"RefreshScreenButtonHandler", "ButtonRefresh");

      // push header over to the left so it wont overlap the refresh button 
      UILabel headerLabel = GameObjectUtils.GetComponentNamed<UILabel>(go, @"Header");
      if (headerLabel != null) {
         Vector3 lp = headerLabel.transform.localPosition;
         // Each call moves the header another 47.5 left (half a button plus 10).
         headerLabel.transform.localPosition = new Vector3(lp.x - closeButtonSize/2 - 10,
            lp.y,
            lp.z);
      }
   }

   public virtual void ChangeLabelPivot(GameObject go, string labelName, UIWidget.Pivot pivot) {
      UILabel label = GameObjectUtils.GetComponentNamed<UILabel>(go, labelName);
      if (label == null) {
         return;
      }

      // change the header parameters
      label.shrinkToFit = false;
      label.pivot = pivot;
      label.MakePixelPerfect();
   }

   /// <summary>
   /// Defaults to 10 when gs or settings is missing or UIPrevNextButtonDy is empty. A non-empty
   /// value that fails to parse gives 0, because TryParse overwrites extraDy.
   /// </summary>
   public virtual float GetPrevNextButtonsExtraHeight(GameState gs) {
      float extraDy = 10;
      if (gs == null || gs.settings == null) {
         return extraDy;
      }

      string sExtraDy = gs.settings.Find("UIPrevNextButtonDy");
      if (!string.IsNullOrEmpty(sExtraDy)) {
         float.TryParse(sExtraDy, out extraDy);
      }

      return extraDy;
   }

   public virtual void AddPrevNextButtons(GameState gs, GameObject go) {
      if (gs == null || go == null) {
         return;
      }

      UIFactory f = new UIFactory();

      float dy = -DefaultUIHeight/2 + GetPrevNextButtonsExtraHeight(gs); // add extra dy so it looks off the page at the bottom instead of just barely hanging on
      // Integer division: 605/2 = 302 and 75/2 = 37, so dx = 265. With the default extra of 10, dy
      // = -374, placing the buttons at (-265, -374) and (265, -374).
      float dx = DefaultUIWidth/2 - IconButtonWidth/2;
      GameObject prevButton = f.Create(gs, "Button", go, "PrevButton", new Rect(-dx, dy, IconButtonWidth, IconButtonHeight),
         string.Empty, @"PrevNextButtonHandler", "ButtonLeftArrow");
      
      prevButton = f.Create(gs, "Button", go, "NextButton", new Rect(dx, dy, IconButtonWidth, IconButtonHeight),
         string.Empty, @"PrevNextButtonHandler", "ButtonRightArrow");
      if (prevButton == null) {
         return;
      }
   }
}
