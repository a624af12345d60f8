/*
 * Builds the full-screen avatar editor. It creates the base screen with the header "Avatar" at
 * ScreenInfo size and attaches VhorseAvatarScreenHandler. The left column is laid out from the
 * scaled width: female and male buttons, then eye, skin and hair colour swatch grids, each stepped
 * down by one shared X/Y cursor. A Head1 button and a notice label follow. A text label, a 1 by 1
 * horse panel sprite with its label, and two rotate buttons are placed on the right. Every button
 * uses VhorseAvatarButtonHandler, and the close button is added last.
 */
using Common;
using UnityEngine;
using Domain;
using Services;


    public class VhorseUIGenAvatar : BaseUIGen
    {
        public VhorseUIGenAvatar () {}

        public override GameObject CreateUI(GameState gs, string name, string header, float width, float height, string layerName = "", UIWidget.Pivot headerPivot = UIWidget.Pivot.Center)
        {
            if (gs == null || string.IsNullOrEmpty(name)) { return null; }

            // The header, width and height arguments are ignored in favour of "Avatar" and the
            // ScreenInfo dimensions.
            GameObject ob = base.CreateUI(gs, name, "Avatar", ScreenInfo.width, ScreenInfo.height, layerName, headerPivot);
            if (ob == null) { return null; }
            
            GameObject panel = UITools.GetPanel(ob);
            if (panel == null) { return null; }

            UIFactory uiFactory = new UIFactory();
            GameObject item = null;

            // add script to screen object
            ob.AddComponent<VhorseAvatarScreenHandler>();
            
            float sW = BaseUIGen.ScaledWidth();
            float sH = BaseUIGen.ScaledHeight();
           
            UnityEngine.Color YELLOWCOLOR = new Color(0.97f, 0.79f, 0.40f);

            item  = uiFactory.Create(gs, "Label", ob, "ErrorText", new Rect(0, -300, sW, 30), string.Empty, string.Empty, string.Empty, Color.red);
           
            // Every size is a fraction of the scaled width. With sW = 960 the left edge is -480,
            // padding is 24, the swatch is 40, and the first swatch x (BodyPlaceWidth) is -480 +
            // 24 + 20 = -436.
            float ScreenWidthStart = sW / 2 * -1;
            float Padding = sW / 40;
            float BoxWidth = sW / 4.1f;
            float BodyBoxSize = sW / 24;
            float BodyPlaceWidth = ScreenWidthStart + Padding + (BodyBoxSize * 0.5f);
            float BodyPlaceX = BodyPlaceWidth;
            // The starting Y is the swatch size plus 200, which is 240 when sW is 960.
            float BodyPlaceWidths = BodyBoxSize + 200;
            float BodyPlaceY = BodyPlaceWidths;
            
            float PaddingVert = 5;
            
                    // The gender buttons sit 60 above the cursor, at x offsets of 70 and 220 from
                    // the first swatch column.
                    item = uiFactory.Create(gs, "Button", ob, "ButtonViewItem33", new Rect(BodyPlaceX + 70, BodyPlaceY + 60, 140, 30), "Female", "VhorseAvatarButtonHandler", "gui_menu_grid_block_std", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
                    item = uiFactory.Create(gs, "Button", ob, "ButtonViewItem34", new Rect(BodyPlaceX + 220, BodyPlaceY + 60, 140, 30), "Male", "VhorseAvatarButtonHandler", "gui_menu_grid_block_std", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
               
                    BodyPlaceY -= 50;
                    
                    //Eye color
                    item = uiFactory.Create(gs, "Label", ob, "lblpanel", new Rect(BodyPlaceX - 30, BodyPlaceY + 60, 200, 30), "Eye Color", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
                    
                    // Lays out 24 eye swatches as two rows of 12. After every 12th, X returns to
                    // the first column and Y drops by one swatch plus 5; otherwise X moves right
                    // by the same step. With a 40 swatch, the first row runs from x -436 to 59 at
                    // y 190, the second is at 145, and Y ends at 100.
                    for (int i = 1; i <= 24; i++)
                    {
                        item = uiFactory.Create(gs, "Sprite", ob, "eye_" + i, new Rect(BodyPlaceX, BodyPlaceY, BodyBoxSize, BodyBoxSize), string.Empty, string.Empty, "gui_menu_grid_block_std");
            
                        if (i % 12 == 0)
                        {
                            BodyPlaceX = BodyPlaceWidth;
                            BodyPlaceY = BodyPlaceY - BodyBoxSize - PaddingVert;
                        }
                        else
                        {
                            BodyPlaceX = BodyPlaceX + BodyBoxSize + PaddingVert;

                        }
                    }
                    
                    // Drops 20 below the last eye row and returns X to the first column, so the
                    // Skin Color label lands 20 above the new cursor.
                    BodyPlaceY -= 20;
                    BodyPlaceX = BodyPlaceWidth;

                    item = uiFactory.Create(gs, "Label", ob, "lblpanel2", new Rect(BodyPlaceX - 30, BodyPlaceY + 20, 200, 30), "Skin Color", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
                    
                    BodyPlaceY -= 30;
                    
                    // With only 6 swatches, i % 12 is never 0, so skin colours form one row. X is
                    // left past the last swatch until the reset below.
                    for (int i = 1; i <= 6; i++)
                    {
                        item = uiFactory.Create(gs, "Sprite", ob, "skin_" + i, new Rect(BodyPlaceX, BodyPlaceY, BodyBoxSize, BodyBoxSize), string.Empty, string.Empty, "gui_menu_grid_block_std");
            
                        if (i % 12 == 0)
                        {
                            BodyPlaceX = BodyPlaceWidth;
                            BodyPlaceY = BodyPlaceY - BodyBoxSize - PaddingVert;
                        }
                        else
                        {
                            BodyPlaceX = BodyPlaceX + BodyBoxSize + PaddingVert;

                        }
                    }

                    // With sW 960 the skin row is at y 50, so the Hair Color label lands at -10
                    // and its swatch row at -60.
                    BodyPlaceY -= 80;
                    BodyPlaceX = BodyPlaceWidth;
                    
                    
                    item = uiFactory.Create(gs, "Label", ob, "lblpanel3", new Rect(BodyPlaceX - 30, BodyPlaceY + 20, 200, 30), "Hair Color", string.Empty, "left", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
                    
                    
                    BodyPlaceY -= 30;
                    
                    for (int i = 1; i <= 6; i++)
                    {
                        item = uiFactory.Create(gs, "Sprite", ob, "haircolor_" + i, new Rect(BodyPlaceX, BodyPlaceY, BodyBoxSize, BodyBoxSize), string.Empty, string.Empty, "gui_menu_grid_block_std");
            
                        if (i % 12 == 0)
                        {
                            BodyPlaceX = BodyPlaceWidth;
                            BodyPlaceY = BodyPlaceY - BodyBoxSize - PaddingVert;
                        }
                        else
                        {
                            BodyPlaceX = BodyPlaceX + BodyBoxSize + PaddingVert;

                        }
                    }

                    // Moves 80 below the hair row, to y -140 for sW 960, for the Head1 button and
                    // the notice label.
                    BodyPlaceY -= 80;

                    item = uiFactory.Create(gs, "Button", ob, "ButtonViewItem31", new Rect(BodyPlaceWidth + 50, BodyPlaceY, 140, 30), "Head1", "VhorseAvatarButtonHandler", "gui_menu_grid_block_corner", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
                    item = uiFactory.Create(gs, "Label", ob, "ButtonViewItem32", new Rect(BodyPlaceWidth + 400, BodyPlaceY, 140, 30), "More options coming soon!", "VhorseAvatarButtonHandler", "gui_menu_grid_block_corner", Color.white, UIWidget.Pivot.Center, string.Empty, "SWISS");
                
                BodyPlaceX = 0;
                // The right-hand elements use fractions of both scaled width and height and do not
                // depend on the swatch cursor. OrbText is centred about x 0 minus half a BoxWidth
                // and is two BoxWidths wide.
                item = uiFactory.Create(gs, "Label", ob, "OrbText", new Rect(BodyPlaceX - BoxWidth * 0.5f, 0 - (sH * 0.22f), BoxWidth * 2, 60), string.Empty, string.Empty, "left", YELLOWCOLOR, UIWidget.Pivot.Center, string.Empty, "SWISS");
                item = uiFactory.Create(gs, "Sprite", ob, "horsepanel", new Rect(sW * 0.33f, 0 - 0.3f * sH, 1, 1), string.Empty, string.Empty, "None");
                item = uiFactory.Create(gs, "Label", ob, "lblpanel", new Rect(sW * 0.33f, 0 - 0.3f * sH, 200, 30), string.Empty, string.Empty, string.Empty, YELLOWCOLOR, UIWidget.Pivot.Center, string.Empty, "SWISS");
                
                // The two rotate buttons flank the horse panel point at 0.33 sW, each 0.12 sW
                // away, at 0.21 sW and 0.47 sW, and sit 0.01 sH above it.
                item = uiFactory.Create(gs, "Button", ob, "RotateHorseRight", new Rect(sW * 0.21f, 0 - 0.29f * sH, 40, 40), string.Empty, "VhorseAvatarButtonHandler", "ButtonRotateLeftsm", default(Color), UIWidget.Pivot.Center, "ButtonRightArrow", null);
                item = uiFactory.Create(gs, "Button", ob, "RotateHorseLeft", new Rect(sW * 0.47f, 0 - 0.29f * sH, 40, 40), string.Empty, "VhorseAvatarButtonHandler", "ButtonRotateRightsm", default(Color), UIWidget.Pivot.Center, "ButtonRightArrow", null);

            // The close button is added after every other control.
            AddNewCloseButton(gs, ob, string.Empty);

            return ob;
        }




    }
