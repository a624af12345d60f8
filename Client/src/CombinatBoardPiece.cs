/*
 * Draws one game piece as a stack of child images on its game object: an animal picture, a
 * background, a level badge with text, an action overlay, and a health bar with a damage overlay.
 * Every image is fetched by name through IArtService.GetHttpFile, and a callback puts the texture
 * on the matching named child. The action, colour and background callbacks drop a texture whose
 * url no longer matches the last requested name. Redraws go through InnerRedraw, which sets up
 * each part in a fixed order and caches the cell size after the first good query. ShowDamage
 * reuses health bar geometry recorded by ShowHealthBar, so ShowHealthBar has to run first.
 */
using Domain;
using System;
using UnityEngine;
using Services;
using Domain.Combinat;
using Services.Combinat;

public class CombinatBoardPiece : BoardPiece
{
    /// <summary>
    /// Set after the first InnerRedraw, so the fade-in and the first creation of the action child
    /// happen once.
    /// </summary>
    protected bool everDrawn;
    /// <summary>
    /// Set before the collider lookup, so the collider is sized at most once even if no BoxCollider
    /// is found.
    /// </summary>
    private bool _haveSetupCollider;
    /// <summary>
    /// Last action image requested; ShowAction does nothing when asked for the same one, and
    /// OnDownloadAction ignores downloads for any other name.
    /// </summary>
    private string ActionName = string.Empty;
    /// <summary>
    /// Last team colour circle requested, e.g. "TeamColorCircle1"; a new download starts only when
    /// this name changes.
    /// </summary>
    private string teamColorImageName = string.Empty;

    private GameObject healthBarBG;
    private GameObject healthBarFG;
    /// <summary>
    /// Geometry of the health foreground as last laid out by ShowHealthBar, kept so ShowDamage can
    /// lay its overlay over the same bar.
    /// </summary>
    private float healthBarX;
    private float healthBarY;
    private float healthBarWidth;
    private float healthBarHeight;
    private float healthBarHealth;
    /// <summary>
    /// Starts at -3 so ShowDamage has a depth even before ShowHealthBar has recorded one.
    /// </summary>
    private float healthBarDepth = -3.0f;
    private GameObject healthBarDamage;


    public CombinatBoardPiece(GameState gs, BasePiece piece) :
        base(gs, piece)
    {
        // A piece off the board is one waiting in its team's NextPieces queue, so it is laid out
        // on screen in one row per team and not in a cell. Example with gap G, queue slot 2 and
        // team 1: x = 0.72G*0.53 + 0.72G*2 and y = 0.68*Screen.height - 0.72G.
        if (gs != null && gs.game != null && piece != null && !gs.game.IsValidPosition(piece.X, piece.Y))
        {
            CombinatTeam ct = gs.game.GetTeamById(piece.TeamId) as CombinatTeam;
            if (ct != null && ct.NextPieces != null)
            {
                int ipos = -1;
                for (int i = 0; i < ct.NextPieces.Length; i++)
                {
                    if (ct.NextPieces[i] != null && ct.NextPieces[i].Id == piece.Id)
                    {
                        ipos = i;
                        break;
                    }
                }

                if (ipos >= 0)
                {
                    float ypos = Screen.height * 0.68f;
                    float sgapW = GetNewPieceGapSize(gs) * 0.720f;
                    float sgapH = GetNewPieceGapSize(gs) * 0.720f;
                    float xpos = sgapW * 0.53f;
                    ypos -= ((float)piece.TeamId * sgapH);
                    xpos += (sgapW * ((float)ipos));

                    GameObjectUtils.MoveObjectToScreenPos(go, xpos, ypos, ObjScreenUtils.PieceZDepth, "Piece");
                }
            }
        }
    }

    public string ImageName { get; set; }
    public string BGImageName { get; set; }
    /// <summary>
    /// When these two differ, SetAnimalImage and SetBGImage clear their cached image names, which
    /// forces both images to load again.
    /// </summary>
    public int LastLevelShown { get; set; }
    public int CurrLevelShown { get; set; }

    float _cellSize { get; set; }
    /// <summary>
    /// Returns the cached size once it is positive. It falls back to 20 when there is no factory,
    /// and also when the service answers below 10.
    /// </summary>
    float GetCellSize(GameState gs)
    {
        if (_cellSize > 0.0f)
            return _cellSize;


        if (gs == null || gs.fact == null)
            return 20.0f;

        var bsGame = gs.fact.GetInstance<BoardService>();
        float w = ScreenInfo.width;
        float h = ScreenInfo.height;
        _cellSize = bsGame.GetCellSize(gs, w, h);
        if (_cellSize < 10.0f) // something didn't work
            return 20.0f;

        return _cellSize;
    }

    /// <summary>
    /// Uses Screen dimensions rather than ScreenInfo and is not cached; it only spaces out queued
    /// pieces.
    /// </summary>
    float GetNewPieceGapSize(GameState gs)
    {
        if (gs == null || gs.fact == null)
            return 20.0f;

        var bsGame = gs.fact.GetInstance<BoardService>();
        return bsGame.GetCellSize(gs, Screen.width, Screen.height);
    }

    /// <summary>
    /// SetAnimalImage runs before the early exits and before CurrLevelShown is updated, so it
    /// compares against the level from the previous redraw; SetBGImage, later, sees the new value.
    /// </summary>
    protected override void InnerRedraw(GameState gs)
    {
        SetAnimalImage(gs);

        if (Removing)
            return;

        if (piece == null)
            return;

        // Layout is skipped while fast moves are replayed or an AI move is being tried.
        if (gs.game != null && (gs.game.ShowingFastMoves || gs.game.TryingAIMove))
            return;

        CurrLevelShown = piece.Level;
        SetupCollider(gs);
        MoveToCell(gs, piece.X, piece.Y);
        SetBGImage(gs);
        ShowLevel(gs);
        ShowHealthBar(gs);

        if (!everDrawn && FadeIn)
            RenderUtils.FadeInRecursive(go, FadeTime);

        // ActionName starts empty, so this call only creates the hidden Action child and returns
        // at the equality check without downloading anything.
        if (!everDrawn)
            ShowAction(gs, string.Empty);

        everDrawn = true;
    }

    private void SetupCollider(GameState gs)
    {
        if (_haveSetupCollider || gs == null || gs.fact == null)
            return;

        _haveSetupCollider = true;

        float csize = GetCellSize(gs);
        // The collider covers 95% of the cell, e.g. 38 for a 40 cell, so neighbouring colliders
        // leave a small gap between them.
        csize *= 0.95f;
        BoxCollider bc = GameObjectUtils.GetComponentNamed<BoxCollider>(go, string.Empty);

        if (bc != null)
            bc.size = new Vector3(csize, csize, 1.0f);
    }

    /// <summary>
    /// Creates the Action child hidden at 80% of the cell and 0.5 in front of the piece. An empty
    /// action hides it. A new action starts a download, and OnDownloadAction shows the result.
    /// </summary>
    public override void ShowAction(GameState gs, string action)
    {
        if (Removing)
            return;

        if (gs == null || gs.fact == null || gs.data == null || go == null || piece == null)
            return;

        // setup action section
        int LayerMaskBG = LayerMask.NameToLayer("PieceLayer");
        GameObject ncChild = GameObjectUtils.FindChild(go, "Action");

        float dsize = GetCellSize(gs) * 0.80f;
        if (ncChild == null)
        {
            ncChild = GameObjectUtils.CreateScreenImage(gs, go, LayerMaskBG, dsize, dsize, ObjScreenUtils.PieceZDepth - 0.5f, "Piece");
            ncChild.name = "Action";
            if (ncChild != null)
            {
                Vector3 pos = ncChild.transform.localPosition;
                ncChild.transform.localPosition = new Vector3(pos.x, pos.y, ObjScreenUtils.PieceZDepth - 0.5f);
            }

            if (ncChild != null)
                ncChild.SetActive(false);
        }

        // The child is created before this check, so even a repeated action makes sure it exists.
        if (ActionName == action)
            return;
        ActionName = action;

        if (string.IsNullOrEmpty(ActionName))
        {
            ncChild.SetActive(false);
            return;
        }

        IArtService artService = gs.fact.GetInstance<IArtService>();
        artService.GetHttpFile(gs, ActionName, OnDownloadAction);
    }

    void OnDownloadAction(GameState gs, string url, object dl, object data = null)
    {
        // A download for an action that has since been replaced is dropped.
        if (gs == null || gs.fact == null || url != ActionName)
            return;

        Texture dlTexture = dl as Texture;
        if (dlTexture == null)
            return;

        GameObjectUtils.SetChildImage(gs, go, "Action", dlTexture);
    }

    /// <summary>
    /// Here FadeTime scales the badge size, its vertical offset and its depth offset. Example: cell
    /// 40 and FadeTime 0.5 give a badge of 20 (never below 13) at (-12, 20). The text size is 5.5%
    /// of the cell, never below 1.8, which is 2.2 for a 40 cell.
    /// </summary>
    public void ShowLevel(GameState gs, bool showMergeColor = false)
    {
        if (gs == null || gs.fact == null || piece == null || go == null)
            return;

        GameObject ncChild = null;
        int LayerMaskBG = LayerMask.NameToLayer("PieceLayer");

        // setup level background
        ncChild = GameObjectUtils.FindChild(go, "LevelTextBG");
        float xOffset = -0.3f;
        float dsizeMult = FadeTime;
        float diaMult = FadeTime;

        if (ncChild == null)
        {
            float w = GetCellSize(gs);
            float dsize = w * diaMult;
            if (dsize < 13.0f)
                dsize = 13.0f;

            ncChild = GameObjectUtils.CreateScreenImage(gs, go, LayerMaskBG, dsize, dsize, ObjScreenUtils.PieceZDepth, "Piece");

            ncChild.name = "LevelTextBG";
            if (ncChild != null)
                ncChild.transform.localPosition = new Vector3(w * xOffset, w * dsizeMult, ObjScreenUtils.PieceZDepth - FadeTime);

            if (ncChild != null)
                ncChild.SetActive(false);
        }

        // setup level
        string col = piece.TeamId.ToString();
        // With showMergeColor the badge uses the "TeamColorCircleMerge" image instead of the team
        // id colour.
        if (showMergeColor)
            col = "Merge";

        string name = "TeamColorCircle" + col;

        if (name != teamColorImageName)
        {
            teamColorImageName = name;
            IArtService artService = gs.fact.GetInstance<IArtService>();
            artService.GetHttpFile(gs, name, OnDownloadColor);
        }

        ncChild = GameObjectUtils.FindChild(go, "LevelText");
        if (ncChild == null)
        {
            float fSize = 0.055f;
            float w = GetCellSize(gs);
            float dsize = w * fSize;
            float minSize = 1.8f;
            if (dsize < minSize)
                dsize = minSize;
            ncChild = GameObjectUtils.CreateTextMesh(gs, go, "LevelText", dsize, "DefaultTextMeshFont");
            if (ncChild != null)
                ncChild.transform.localPosition = new Vector3(w * xOffset, w * dsizeMult, 0.0f);
        }

        string levelText = piece.Level.ToString();
        // Piece type 5 shows "?" instead of its level.
        if (piece.PieceType == 5)
            levelText = "?";
        GameObjectUtils.SetMeshText(gs, ncChild, "LevelText", levelText);
    }

    protected void OnDownloadColor(GameState gs, string url, object dl, object data = null)
    {
        Texture dlTexture = dl as Texture;
        // Drops the texture if the colour image name changed after the request was made.
        if (dlTexture == null || teamColorImageName != url)
            return;

        GameObjectUtils.SetChildImage(gs, go, "LevelTextBG", dlTexture);
    }

    /// <summary>
    /// Each level below 8 shrinks the piece images by 4% of the cell.
    /// </summary>
    public float GetLevelDSize(GameState gs)
    {
        return (GetCellSize(gs) * 0.040f);
    }

    /// <summary>
    /// Gets the image name from CombinatService; if the registered service is a different type, the
    /// name stays empty. It reloads only when the name changes or the level changed.
    /// </summary>
    protected void SetAnimalImage(GameState gs)
    {
        if (Removing)
            return;

        if (gs == null || gs.fact == null || gs.data == null || go == null || piece == null)
            return;

        // Select image to use
        string imgNm = string.Empty;

        var service = gs.fact.GetInstance<IGameService>() as CombinatService;
        if (service != null)
            imgNm = service.GetAnimalImageName(gs, gs.game, piece);

        if (LastLevelShown != CurrLevelShown)
            ImageName = string.Empty;
        if (imgNm == ImageName)
            return;
        ImageName = imgNm;

        // setup bg section
        int LayerMaskBG = LayerMask.NameToLayer("PieceLayer");
        GameObject ncChild = GameObjectUtils.FindChild(go, "Animal");

        float dsize = GetCellSize(gs);
        if (ncChild == null)
        {
            ncChild = GameObjectUtils.CreateScreenImage(gs, go, LayerMaskBG, dsize, dsize, ObjScreenUtils.PieceZDepth, "Piece");
            ncChild.name = "Animal";
            if (ncChild != null)
                ncChild.SetActive(false);
        }

        if (ncChild != null)
        {
            // Level is clamped to 0..8 and the image shrinks for each step below 8. Example: cell
            // 50 (step 2) at level 3 gives 50 - 2*5*0.95 = 40.5, while level 8 or above keeps the
            // full 50.
            int use_lvl = Math.Max(0, Math.Min(piece.Level, 8));
            float dSizeLevel = GetLevelDSize(gs);
            float usesize = dsize - (dSizeLevel * (8 - use_lvl)) * 0.95f;
            ncChild.transform.localScale = new Vector3(usesize, 1.0f, usesize);
        }

        IArtService artService = gs.fact.GetInstance<IArtService>();
        artService.GetHttpFile(gs, imgNm, OnDownloadAnimal);
    }

    void OnDownloadAnimal(GameState gs, string url, object dl, object data = null)
    {
        if (Removing)
            return;

        Texture dlTexture = dl as Texture;
        // Unlike the BG and colour callbacks, this only checks that the url is not empty before
        // applying the texture.
        if (dlTexture == null || string.IsNullOrEmpty(url))
            return;

        GameObjectUtils.SetChildImage(gs, go, "Animal", dlTexture);
    }

    /// <summary>
    /// Works like SetAnimalImage but for the "BG" child, placed 0.025 further back along z.
    /// </summary>
    protected void SetBGImage(GameState gs)
    {
        if (Removing)
            return;

        if (gs == null || gs.fact == null || gs.data == null)
            return;

        // Select image to use
        string imgNm = string.Empty;

        var service = gs.fact.GetInstance<IGameService>() as CombinatService;
        if (service != null)
            imgNm = service.GetBGImageName(gs, piece);

        if (LastLevelShown != CurrLevelShown)
            BGImageName = string.Empty;
        if (imgNm == BGImageName)
            return;
        BGImageName = imgNm;

        float dsize = GetCellSize(gs);

        GameObject ncChild = GameObjectUtils.FindChild(go, "BG");
        if (ncChild == null)
        {
            int LayerMaskBG = LayerMask.NameToLayer("PieceLayer");
            // don't use z position on a child gameObject if the parent already has a z position.  The values seem to add together in unity.
            float bgDepth = ObjScreenUtils.PieceZDepth;
            ncChild = GameObjectUtils.CreateScreenImage(gs, go, LayerMaskBG, dsize, dsize, bgDepth, "Piece");
            if (ncChild != null)
            {
                ncChild.name = "BG";
                Vector3 currPos = ncChild.transform.localPosition;
                // move slightly along z depth so we can grow it
                ncChild.transform.localPosition = new Vector3(currPos.x, currPos.y, currPos.z + 0.025f);
                ncChild.SetActive(false);
            }
        }

        if (ncChild != null)
        {
            int use_lvl = Math.Max(0, Math.Min(piece.Level, 8));
            float dSizeLevel = GetLevelDSize(gs);
            // Same as the animal shrink without the 0.95 factor. Example: cell 50 at level 3 gives
            // 50 - 2*5 = 40.
            float usesize = dsize - (dSizeLevel * (8 - use_lvl));
            ncChild.transform.localScale = new Vector3(usesize, 1.0f, usesize);
        }


        IArtService artService = gs.fact.GetInstance<IArtService>();
        artService.GetHttpFile(gs, imgNm, OnDownloadBG);
    }

    void OnDownloadBG(GameState gs, string url, object dl, object data = null)
    {
        if (Removing)
            return;

        Texture dlTexture = dl as Texture;
        if (dlTexture == null || BGImageName != url)
            return;

        GameObjectUtils.SetChildImage(gs, go, "BG", dlTexture);
    }

    /// <summary>
    /// The bar is 70% of the cell wide and 12% tall (at least 8), placed 25% of the cell below
    /// centre. The foreground is inset by 4 and sits 0.1 in front of the background.
    /// </summary>
    private void ShowHealthBar(GameState gs)
    {
        float dSize = GetCellSize(gs);
        float healthW = dSize * 0.70f;
        float healthH = dSize * 0.12f;
        if (healthH < 8.0f)
            healthH = 8.0f;
        float xpos = 0.0f;
        float ypos = -dSize * 0.25f;
        float bgpos = ObjScreenUtils.PieceZDepth - 0.1f;
        float fgpos = bgpos - 0.1f;
        int LayerMaskBG = LayerMask.NameToLayer("PieceLayer");

        if (healthBarBG == null)
        {
            healthBarBG = GameObjectUtils.CreateScreenImage(gs, go, LayerMaskBG, healthW, healthH, bgpos, "Piece");
            if (healthBarBG != null)
            {
                healthBarBG.name = "HealthBarBG";
                healthBarBG.transform.localPosition = new Vector3(xpos, ypos, bgpos);
                IArtService artService = gs.fact.GetInstance<IArtService>();
                artService.GetHttpFile(gs, "HealthBarBack", OnDownloadHealthBarBack);
            }
        }

        float fgW = healthW - 4.0f;
        float fgH = healthH - 4.0f;
        if (healthBarFG == null)
        {
            healthBarFG = GameObjectUtils.CreateScreenImage(gs, go, LayerMaskBG, fgW, fgH, fgpos, "Piece");
            if (healthBarFG != null)
            {
                healthBarFG.name = "HealthBarFG";
                healthBarFG.transform.localPosition = new Vector3(xpos, ypos, fgpos);
                IArtService artService = gs.fact.GetInstance<IArtService>();
                artService.GetHttpFile(gs, "HealthBarFront", OnDownloadHealthBarFront);
            }
        }

        CombinatPieceHelperFactory pf = new CombinatPieceHelperFactory();
        // With no matching helper or no CombinatPiece, the foreground keeps its previous scale.
        ICombinatPieceHelper helper = pf.GetHelper(gs, piece.PieceType) as ICombinatPieceHelper;
        if (helper == null)
            return;

        CombinatPiece cp = piece as CombinatPiece;
        if (cp == null)
            return;

        float maxHealth = (float)helper.GetMaxHealth(cp, gs.game as CombinatGame, gs);
        // A maximum below 10 is raised to 10, and the health ratio is clamped to 0..1.
        if (maxHealth < 10.0f)
            maxHealth = 10.0f;
        float percent = Math.Max(0.0f, Math.Min(1.0f * cp.CurrHealth / maxHealth, 1.0f));
        // Moves the shrunk foreground left so its left edge stays fixed. Example: fgW 31 at 50%
        // health gives width 15.5, shifted by -7.75.
        float translateX = -fgW / 2.0f * (1.0f - percent);

        if (healthBarFG != null)
        {
            float fgW2 = fgW * percent;
            healthBarFG.transform.localScale = new Vector3(fgW2, 1.0f, fgH);
            healthBarFG.transform.localPosition = new Vector3(xpos + translateX, ypos, fgpos);

            // These values are recorded for ShowDamage, whose overlay sits 0.1 in front of the
            // foreground.
            healthBarX = xpos + translateX;
            healthBarY = ypos;
            healthBarHealth = cp.CurrHealth;
            healthBarWidth = fgW2;
            healthBarHeight = fgH;
            healthBarDepth = fgpos - 0.1f;
        }
    }

    void OnDownloadHealthBarBack(GameState gs, string url, object dl, object data = null)
    {
        if (Removing)
            return;

        Texture dlTexture = dl as Texture;
        if (dlTexture == null)
            return;

        GameObjectUtils.SetChildImage(gs, go, "HealthBarBG", dlTexture);
    }

    void OnDownloadHealthBarFront(GameState gs, string url, object dl, object data = null)
    {
        if (Removing)
            return;

        Texture dlTexture = dl as Texture;
        if (dlTexture == null)
            return;

        GameObjectUtils.SetChildImage(gs, go, "HealthBarFG", dlTexture);
    }

    /// <summary>
    /// Covers the right-hand share of the recorded health bar that the damage would remove, clamped
    /// to the current health. Example: width 20, health 50 and damage 20 give percent 0.4, a scale
    /// of 8 and an offset of +6, which covers the right 8 units. It is hidden for damage &lt;= 0 or
    /// recorded health &lt; 1.
    /// </summary>
    public void ShowDamage(GameState gs, float damage)
    {
        float zpos = healthBarDepth;
        if (healthBarDamage == null)
        {
            int LayerMaskBG = LayerMask.NameToLayer("PieceLayer");
            // Built once with the geometry recorded at that moment; later calls only rescale it
            // and move it.
            healthBarDamage = GameObjectUtils.CreateScreenImage(gs, go, LayerMaskBG, healthBarWidth, healthBarHeight, zpos, "Piece");
            if (healthBarDamage != null)
            {
                healthBarDamage.name = "HealthBarDamage";
                healthBarDamage.transform.localPosition = new Vector3(healthBarX, healthBarY, zpos);
                IArtService artService = gs.fact.GetInstance<IArtService>();
                artService.GetHttpFile(gs, "TeamColor0", OnDownloadHealthBarDamage);
                healthBarDamage.SetActive(false);
            }
        }

        if (healthBarDamage != null)
        {
            if (damage <= 0.0f || healthBarHealth < 1.0f)
            {
                healthBarDamage.SetActive(false);
                return;
            }

            healthBarDamage.SetActive(true);

            if (damage > healthBarHealth)
                damage = healthBarHealth;

            float percent = (1.0f * damage / healthBarHealth);
            float rightscale = percent * healthBarWidth;
            float translateX = (healthBarWidth / 2.0f) * (1.0f - percent);
            healthBarDamage.transform.localScale = new Vector3(rightscale, 1.0f, healthBarHeight);
            healthBarDamage.transform.localPosition = new Vector3(healthBarX + translateX, healthBarY, zpos);
        }
    }

    void OnDownloadHealthBarDamage(GameState gs, string url, object dl, object data = null)
    {
        if (Removing)
            return;

        Texture dlTexture = dl as Texture;
        if (dlTexture == null)
            return;

        GameObjectUtils.SetChildImage(gs, go, "HealthBarDamage", dlTexture);
    }
}
