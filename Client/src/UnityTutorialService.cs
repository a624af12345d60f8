/*
 * Shows tutorial arrows, a message panel and an OK button, and finishes a tutorial step after a
 * delay. Positions arrive in the 1024x768 design space and are mapped to the real screen: board
 * positions go through the board grid, and other positions are scaled relative to the screen
 * edges. Arrows are added as children of the TutorialCont object, shown with the TutorialCamera
 * and all removed by HideAllArrows. The message panel and OK button are looked up once and cached
 * in fields.
 */
using System;
using Domain;
using Services;
using UnityEngine;
using System.Collections;

public class UnityTutorialService : ClientTutorialService {

    public UnityTutorialService () {
    }

    GameObject panel;
    GameObject okButton;

    /// <summary>
    /// Toggles the arrow container and its camera together; either one may be missing.
    /// </summary>
    void ShowTutorialArrowCont(bool vis) {
        GameObject go = GameObjectUtils.FindSingleton("TutorialCont");
        if (go != null) {
            go.SetActive(vis);
        }

        // show tutorial camera
        go = GameObjectUtils.FindSingleton("TutorialCamera");
        if (go != null) {
            go.SetActive(vis);
        }
    }

    public override void ShowArrow(GameState gs, string dir, float x, float y) {
        if (gs == null || gs.fact == null) {
            return;
        }

        if (String.IsNullOrEmpty(dir)) {
            return;
        }

        BoardService boardServ = gs.fact.GetInstance<BoardService>();
        BaseGame game = gs.game;

        // The design-space point is snapped to a grid cell, and fX/fY keep its offset inside that
        // cell as a fraction of the cell size; for example, 16 into a 64 cell is 0.25.
        MyPoint gridXy = boardServ.LocToGrid(gs, new MyPointF(x, y, 0), BaseUIGen.DefaultScreenWidth, BaseUIGen.DefaultScreenHeight);
        
        // fractional orig loc, used to restore weird position in isometrics
        MyPointF gridXyLoc = boardServ.GridToLoc(gs, gridXy, BaseUIGen.DefaultScreenWidth, BaseUIGen.DefaultScreenHeight);
        float cs = boardServ.GetCellSize(gs, BaseUIGen.DefaultScreenWidth, BaseUIGen.DefaultScreenHeight);

        float dxGrid = x - gridXyLoc.X;
        float dyGrid = y - gridXyLoc.Y;
        float fX = 0;
        float fY = 0;
        if (cs > 0) {
            fX = dxGrid / cs;
            fY = dyGrid / cs;
        }

        if (game != null && game.IsValidPosition(gridXy.X, gridXy.Y, true)) {
            // if arrow is pointing to an item in the game world press x,y to the world position under the arrow
            gridXyLoc = boardServ.GridToLoc(gs, gridXy, Screen.width, Screen.height);
            if (gridXyLoc != null) {
                float cs2 = boardServ.GetCellSize(gs, Screen.width, Screen.height);
            
                // restore exact position
                float dxGrid2 = cs2 * fX;
                float dyGrid2 = cs2 * fY;

                float x2 = gridXyLoc.X + dxGrid2;
                float y2 = gridXyLoc.Y + dyGrid2;
                x = x2;
                y = y2;
            }
        }
        else {
            // Off the board, the left half is scaled by Screen.width / ScaledWidth, which equals
            // Screen.height / 768. The right half keeps its distance from the right edge, scaled
            // by Screen.width / 1024. On 1920x1080, x 100 becomes 140.6, x 1000 becomes 1920 - 45
            // = 1875, and y is multiplied by 1.40625.
            if (x <= BaseUIGen.DefaultScreenWidth/2) {
                x = x * 1f*Screen.width/BaseUIGen.ScaledWidth();
            }
            else {
                float dx = BaseUIGen.DefaultScreenWidth-x;
                dx = dx * Screen.width/BaseUIGen.DefaultScreenWidth;
                x = Screen.width;
                x -= dx;
            }

            y *= 1f*Screen.height/BaseUIGen.DefaultScreenHeight+0;
        }

        string name = "Tutorial_Arrow_" + dir;

        // create parent cont if needed and show it
        ShowTutorialArrowCont(true);

        GameObject go = GameObjectUtils.FindSingleton("TutorialCont");
        if (go == null) {
            return;
        }

        float w  = 52; // we are recreating the arrow programatically because they are on a different world camera so we need adjust the size so they will show at the proper size on the other camera
        float h  = 53;

        // Arrow size follows the cell-size ratio plus 10 percent: cells of 64 and 128 turn the
        // 52x53 arrow into 114.4x116.6. A zero design cell size keeps 52x53.
        float scaleFactor = 1f;
        float cs0 = boardServ.GetCellSize(gs, BaseUIGen.DefaultScreenWidth, BaseUIGen.DefaultScreenHeight);
        float cs1 = boardServ.GetCellSize(gs, Screen.width, Screen.height);
        if (cs0 != 0) {
            scaleFactor = cs1/cs0 * 1.10f;

            w *= scaleFactor;
            h *= scaleFactor;
        }

        // Each call adds another arrow. If the texture named Tutorial_Arrow_ plus dir is missing,
        // the image is still placed and gets the fade component.
        GameObject newGo = GameObjectUtils.CreateScreenImage(gs, go, LayerMask.NameToLayer("TutorialLayer"), w, h, ObjScreenUtils.PieceZDepth, "Tutorial");
        if (newGo != null) {
            Texture tex = Resources.Load(name) as Texture;
            if (tex != null) {
                RenderUtils.SetupTexture(tex);
                newGo.GetComponent<Renderer>().sharedMaterial = GameObjectUtils.GetTextureMaterial(gs, tex);
            }

            GameObjectUtils.MoveObjectToScreenPos(newGo, x, y, ObjScreenUtils.PieceZDepth, "Tutorial");

            newGo.AddComponent<FadeInOut>();
        }
    }

    public override void HideAllArrows(GameState gs) {
        GameObject root = GameObjectUtils.FindSingleton("TutorialCont");
        GameObjectUtils.DestroyAllChildren(root);

        ShowTutorialArrowCont(false);
    }
    
    /// <summary>
    /// An empty msg hides the root and panel and returns before any positioning. (-1, -1) means
    /// centered: x 512, y 0. Only x is scaled, by ScaledWidth / 1024, so 512 maps to half the
    /// scaled width; y is used as given.
    /// </summary>
    public override void ShowMessage(GameState gs, string msg, float x, float y) {
        GameObject uiRootTutorial = GameObjectUtils.FindSingleton(GSClientSettings.UIPrefix() + "UIRootTutorial");
        if (uiRootTutorial == null) {
            return;
        }

        if (panel == null) {
            panel = GameObjectUtils.FindChild(uiRootTutorial,"Panel");
        }

        if (panel == null) {
            return;
        }

        if (String.IsNullOrEmpty(msg)) {
            uiRootTutorial.SetActive(false);
            panel.SetActive(false);
            return;
        }

        uiRootTutorial.SetActive(true);
        panel.SetActive(true);

        // center on x
        if (x == -1 && y == -1) {
            x = BaseUIGen.DefaultScreenWidth / 2;
            y = 0;
        }

        x *=  1f * BaseUIGen.ScaledWidth() / BaseUIGen.DefaultScreenWidth ;
        
        Vector3 localPos = panel.transform.localPosition;
        panel.transform.localPosition = new Vector3(x, y, localPos.z);

        // set msg
        UILabel label = GameObjectUtils.GetComponentNamed<UILabel>(panel, "MessageText");
        if (label != null) {
            label.text = msg;
        }

        if (okButton == null) {
            okButton = GameObjectUtils.FindChild(GameObjectUtils.FindSingleton(GSClientSettings.UIPrefix() + "UIRootTutorial"), "TutorialOkButton");
        }

        // The OK button is shown only when HaveTutorialButton and CanClickButton both return true.
        if (okButton != null) {
            bool showButton = this.HaveTutorialButton(gs) && CanClickButton(gs, @"TutorialOkButton");
            if (showButton) {
                okButton.SetActive(true);
            }
            else {
                okButton.SetActive(false);
            }
        }
    }

    public override void HideMessage(GameState gs) {
        ShowMessage(gs, string.Empty, -1, -1); // hide
    }

    /// <summary>
    /// gs must be a UnityGameState, since that object runs the coroutine.
    /// </summary>
    public override void StartDelay(GameState gs, float seconds) {
        UnityGameState gs2 = gs as UnityGameState;

        gs2.StartCoroutine(OnStartDelay(gs, seconds));
    }

    IEnumerator OnStartDelay(GameState gs, float seconds) {
        yield return new WaitForSeconds(seconds);

        // gs is checked again after the wait. The step is finished through the ITutorialService
        // obtained from the factory, not through this instance directly.
        if (gs != null && gs.fact != null) {
            ITutorialService tutorialService = gs.fact.GetInstance<ITutorialService>();
            tutorialService.FinishCurrentTutorialStep(gs);
        }
    }
}
