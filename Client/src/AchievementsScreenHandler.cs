/*
 * Shows achievements six per page from the game data, listing only active types in their stored
 * order. ShowData finds the page that holds a requested achievement and passes its start to
 * ShowPage. ShowPage clears the page container and builds one row per achievement: a red or green
 * completion label with progress, a name label, a description and an icon fetched in the
 * background. StartPos, NumPerPage and MaxNum are the paging state that the previous and next
 * buttons read, so NumPerPage must be set before any page is drawn. Each redraw destroys and
 * rebuilds every row.
 */
using System.Collections;
using System.Collections.Generic;
using Domain;
using UnityEngine;

/// <summary>
/// Screen Handler for the achievements screen.
/// </summary>
public class AchievementsScreenHandler: PageScreenHandler
{
    /// <summary>
    /// List of friends removed (due to a refresh, etc.).
    /// </summary>
    public IList<Friend> removedList = new List<Friend>();

    /// <summary>
    /// Returns the name of the screen.
    /// </summary>
    public override string GetScreenName()
    {
        return "Achievements";
    }

    /// <summary>
    /// Any object that is not an AchievementType, including null, falls through to the first page,
    /// and so does an achievement that is inactive or unknown.
    /// </summary>
    public override void ShowData(object obj)
    {
        // Set before the search because the page start is computed from it, and ShowPage uses it
        // as the row count.
        NumPerPage = 6;
        AchievementType ach = obj as AchievementType;
        if (ach != null)
        {
            IList<AchievementType> achs = GetAllAchievements(gs);
            if (achs != null)
            {
                for (int i = 0; i < achs.Count; ++i)
                {
                    if (achs[i].Id == ach.Id)
                    {
                        // Rounds the index down to the page's first slot: index 13 with six per
                        // page gives 12, so the page shows entries 12 to 17.
                        int startPage = (i / NumPerPage) * NumPerPage;
                        ShowPage(startPage);
                        return;
                    }
                }
            }
        }
        ShowPage(0);
    }

    /// <summary>
    /// Show page
    /// </summary>
    public override void ShowPage(int startPos)
    {
        // Early out if no GS, or if we don't have enough information.
        if (gs.fact == null)
        {
            return;
        }

        // Remove usable/wearable/other popups.
        IScreenService screenService = gs.fact.GetInstance<IScreenService>();
        screenService.RemoveAllScreens(gs, false, true);

        // A Prev click on the first page asks for StartPos minus NumPerPage, which is negative, so
        // it is clamped to 0.
        if (startPos < 0)
        {
            startPos = 0;
        }
        StartPos = startPos;

        GameObject parent = this.transform.gameObject;
        GameObject pageCont = GameObjectUtils.FindChild(parent, "PageCont");
        if (pageCont == null)
        {
            return;
        }

        // Old rows are destroyed first, so each call builds the page from nothing.
        GameObjectUtils.DestroyAllChildren(pageCont);
        ShowPrevNextButtons();

        if (gs.ch == null || gs.data == null || gs.data.AchievementTypes == null)
        {
            return;
        }

        IList<AchievementType> achs = GetAllAchievements(gs);
        if (achs == null)
        {
            return;
        }

        // MaxNum counts only active achievements, since inactive ones never enter the list.
        MaxNum = achs.Count;
        UIFactory fact = new UIFactory();

        int count = 0;
        int x = -210;

        int top = BaseUIGen.YStart() - 20;

        int spacer = 130;
        int height = 85;

        // Rows are 90 units apart. With x = -210 and a spacer of 130, the text column starts at
        // descX = 60, and descY = top + 60 because height/2 is the integer 42, plus 18.
        int offset = height + 5;

        int descX = x + (spacer * 2) + 10;
        int descY = top + (height/2) + 18;
        int descW = 400;
        int descH = 25;

        GameObject label = null;

        IAchievementService asvc = gs.fact.GetInstance<IAchievementService>();
        IScoreService ssvc = gs.fact.GetInstance<IScoreService>();

        // StartPos and startPos hold the same value here. The loop stops at the page end or the
        // list end, so the last page may have fewer than six rows.
        for (int i = StartPos; i < startPos + NumPerPage && i < achs.Count; ++i)
        {
            AchievementType ach = achs[i];

            bool hasAchievement = asvc.HasAchievement(gs, ach.Id);
            ScoreType st = gs.data.GetScoreType(ach.TrackingScoreNameId);

            // Score stays 0 when the achievement tracks no known score type, and the label then
            // shows only Not Complete.
            long score = 0;
            if (st != null)
            {
                score = ssvc.GetScore(gs, st.Id);
            }

            int quantity = ach.TrackingScoreQuantity;

            string desc = ach.Name;
            string str = "Not Complete";
            if (hasAchievement)
            {
                str = "Completed!";
            }
            else if (quantity > 0 && st != null)
            {
                // Progress is capped at the target: a score of 15 against a quantity of 10 shows
                // (10/10).
                if (score >= quantity || hasAchievement)
                {
                    score = quantity;
                }
                str = " (" + score + "/" + quantity + ")";
            }

            // Each label is named with the achievement id, so the lookup that follows finds this
            // row's label and not one from another row.
            label = fact.Create(gs, "Label", pageCont, "Completed" + ach.Id, new Rect(x, top + height - 25, 140, 40), str);

            UILabel lbl = GameObjectUtils.GetComponentNamed<UILabel>(label, "Completed" + ach.Id);
            if (lbl != null)
            {
                if (hasAchievement)
                {
                    lbl.color = new Color(0.2f, 1f, 0.2f);
                }
                else
                {
                    lbl.color = new Color(1f, 0.2f, 0.2f);
                }
                lbl.OverrideScale = .5;
                lbl.shrinkToFit = false;
                lbl.MakePixelPerfect();
            }

            label = fact.Create(gs, "Label", pageCont, "Info" + ach.Id, new Rect(descX, descY, descW, descH), desc);
            lbl = GameObjectUtils.GetComponentNamed<UILabel>(label, "Info" + ach.Id);
            if (lbl != null)
            {
                lbl.color = new Color(1f, 1f, .2f);
                lbl.OverrideScale = .65f;
                lbl.shrinkToFit = false;
                lbl.pivot = UIWidget.Pivot.Left;
                // Widens the wrap width by the inverse of the 0.65 scale, so the shrunken text
                // wraps at about its unscaled width; a width of 400 becomes 615 after truncation.
                lbl.lineWidth = (int)(lbl.lineWidth / lbl.OverrideScale);
                lbl.MakePixelPerfect();
            }

            // The description sits 50 units below the name and wraps to at most three lines.
            label = fact.Create(gs, "Label", pageCont, "Desc" + ach.Id, new Rect(descX, descY - 50, descW, descH), ach.Description);
            lbl = GameObjectUtils.GetComponentNamed<UILabel>(label, "Desc" + ach.Id);
            if (lbl != null)
            {
                lbl.color = Color.white;
                lbl.OverrideScale = .5;
                lbl.multiLine = true;
                lbl.maxLineCount = 3;
                lbl.shrinkToFit = false;
                lbl.pivot = UIWidget.Pivot.TopLeft;
                lbl.MakePixelPerfect();
            }

            string iconUrl = ach.GetIconUrl(gs.settings);

            int imageWidth = 56;
            Rect r = new Rect(x, top + 20, imageWidth, imageWidth);
            GameObject image = fact.Create(gs, "Texture", pageCont, "AchImage" + ach.Id, r);
            if (image == null)
            {
                // A failed texture creation ends the whole page here, so later rows and the final
                // button refresh are not done.
                return;
            }

            // Passes the icon URL, the texture's name and its rect to UIDownloadTexture, which is
            // created only for its effect and is not kept.
            new UIDownloadTexture(gs, "Achievements", "AchImage" + ach.Id, r, iconUrl, null, -10, null);

            count++;
            // Moves the next row down by one offset of 90.
            top -= offset;
            descY -= offset;
        }

        MoveDynamicPiecesForward();
        // Called again now that MaxNum is set for this page.
        ShowPrevNextButtons();
    }

    /// <summary>
    /// Get a list of achievements.
    /// </summary>
    private IList<AchievementType> GetAllAchievements(GameState gs)
    {
        // Always returns a list, which is empty when game data is missing and otherwise holds only
        // active types in their stored order.
        IList<AchievementType> ret = new List<AchievementType>();
        if (gs == null || gs.data == null || gs.data.AchievementTypes == null)
        {
            return ret;
        }

        foreach (AchievementType at in gs.data.AchievementTypes)
        {
            if (at.IsActive)
            {
                ret.Add(at);
            }
        }

        return ret;
    }
}
