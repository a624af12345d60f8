/*
 * Builds a paged list of match requests, leaving out any request whose id is in removedList. Each
 * row gets buttons whose names join the action with the request id, all sent to
 * GameRequestsButtonHandler, plus a label naming the opponent. ShowData sets the refresh command
 * and page size. It then calls ShowPage, which clears the PageCont children, lays out the rows and
 * finishes by moving dynamic pieces forward and showing the previous and next buttons.
 */
using UnityEngine;
using System.Collections;
using Services;
using Domain;
using System.Collections.Generic;
using System;

/// <summary>
/// Lists match requests five to a page: requests this user sent get a cancel button, received ones
/// accept and decline.
/// </summary>
public class GameRequestsScreenHandler : PageScreenHandler
{
    /// <summary>
    /// Requests whose ids appear here are left off the page; while it is empty, the full Requests
    /// list is shown.
    /// </summary>
    public IList<GameRequest> removedList = new List<GameRequest>();

    public GameRequestsScreenHandler ()
    {
    }

    public override string GetScreenName()
    {
        return "GameRequests";
    }

    public override void ShowData(object obj)
    {
        RefreshCommand = "UpdateRequestList";
        NumPerPage = 5;
        int spos = 0;
        if (obj != null)
        {
            // After accepting or starting a match, the current page is kept; a null or any other
            // argument returns to the first page.
            if (obj.ToString() == "AcceptMatch" || obj.ToString() == "StartMatch")
            {
                spos = StartPos;
            }
        }

        ShowPage(spos);
    }

    public override void ShowPage(int startPos)
    {
        if (gs.fact == null)
        {
            return;
        }

        IScreenService ss1 = gs.fact.GetInstance<IScreenService>();
        // Clears other screens before the page is rebuilt; "SPGR" is passed through as given.
        ss1.RemoveAllScreens(gs, false, true, "SPGR");

        ILocalizationService ls1 = gs.fact.GetInstance<ILocalizationService>();

        StartPos = startPos;
        if (StartPos < 0)
        {
            StartPos = 0;
        }

        if (gs == null || gs.fact == null || gs.settings == null || gs.data == null || gs.user == null || gs.user.Id == null || gs.ch == null)
        {
            return;
        }
        // Gives a null request list an empty one so the filter and later callers can iterate it.
        if (gs.ch.Requests == null)
        {
            gs.ch.Requests = new List<GameRequest>();
        }

        IList<GameRequest> lst = GetAllNonRemovedGameRequests(gs);

        GameObject pge = transform.gameObject;
        GameObject cont = GameObjectUtils.FindChild(pge, "PageCont");
        if (cont == null)
        {
            return;
        }
        GameObjectUtils.DestroyAllChildren(cont);

        if (lst == null)
        {
            return;
        }

        StartPos = startPos < 0 ? 0 : startPos;
        // MaxNum counts every non-removed request, including ones skipped below for an empty id or
        // no opponent, so pages may show fewer rows.
        MaxNum = lst.Count;

        int cnt = 0;

        float xPos = -170.0f;
        float yPos = (float) BaseUIGen.YStart() - 0f;
        float dx = 125.0f;
        float dy = (float)BaseUIGen.ButtonHeight();
        
        // The row step is the button height plus 35: with a button height of 40 that is 75.
        float ydelta = dy + 35f;
        // The label row starts level with the first button row and moves by the same step.
        float ypos2 = yPos;
        float width = 450f;
        // Label x is half the width plus 35: 225 + 35 = 260.
        float xgbl2 = (width / 2f) + 35f;
        float gblHeight = 75f;


        UIFactory uf = new UIFactory();
        // Shows at most NumPerPage requests from StartPos; with 5 per page and StartPos 5 that is
        // entries 5 to 9.
        for (int n = StartPos; n < (StartPos + NumPerPage) && n < lst.Count; n++)
        {
            GameRequest gr = lst[n];
            if (string.IsNullOrEmpty(gr.Id))
            {
                continue;
            }

            GameObject gbtn1 = null;
            GameObject glbl = null;
            string str = gr.SenderId;
            bool imSender = false;
            // A request sent by this user can only be cancelled; a received one can be accepted or
            // declined.
            if (str == gs.user.Id)
            {
                imSender = true;
            }

            GameRequestPlayer plyr = null;
            // Takes the first player who is not this user as the opponent; with none the request
            // is skipped.
            for (int x = 0; x < gr.Players.Count; x++)
            {
                GameRequestPlayer p = gr.Players[x];
                if (p.Id == gs.user.Id)
                {
                    continue;
                }

                plyr = p;
                break;
            }

            if (plyr == null)
            {
                continue;
            }

            if (imSender)
            {
                gbtn1 = uf.Create(gs, "Button", cont, "Cancel" + gr.Id, new Rect(xPos, yPos, dx, dy), "Cancel", "GameRequestsButtonHandler", "", new Color(), UIWidget.Pivot.Center, "", "");
            }
            else
            {
                gbtn1 = uf.Create(gs, "Button", cont, "Accept" + gr.Id, new Rect(xPos, yPos, dx, dy), "Accept", "GameRequestsButtonHandler", "", new Color(), UIWidget.Pivot.Center, "", "");
                // Decline sits just right of Accept: -170 + 125 + 5 = -40.
                gbtn1 = uf.Create(gs, "Button", cont, "Decline" + gr.Id, new Rect(xPos + dx + 5, yPos, dx, dy), "Decline", "GameRequestsButtonHandler", "", new Color(), UIWidget.Pivot.Center, "", "");
            }

            // For received requests only the decline button result is checked.
            if (gbtn1 == null)
            {
                continue;
            }
            
            string nm = ls1.SimpleTranslate(gs, "AnOpponent");
            if (plyr != null)
            {
                nm = plyr.Name;
            }

            string blbl = ls1.SimpleTranslate(gs, "Vs") + " ";

            glbl = uf.Create(gs, "Label", cont, "Label" + gr.Id, new Rect(xgbl2, ypos2, width, gblHeight), blbl + nm, "", "", new Color(), UIWidget.Pivot.Center, "", "");

            UILabel ll1 = GameObjectUtils.GetComponentNamed<UILabel>(glbl, "Label" + gr.Id);
            if (ll1 != null)
            {
                ll1.OverrideScale = 0.75;
                ll1.multiLine = true;
                ll1.maxLineCount = 2;
                ll1.shrinkToFit = false;
                ll1.pivot = UIWidget.Pivot.Left;
                // Widens the line width by the inverse scale so text keeps its wrap width: at
                // scale 0.75, 300 becomes 400.
                ll1.lineWidth = (int)(ll1.lineWidth / ll1.OverrideScale);
                ll1.MakePixelPerfect();
            }
           
            cnt++;

			// Buttons and label move down together, so each label stays level with its own
			// buttons.
			yPos -= (ydelta);
			ypos2 -=(ydelta);
        }

        MoveDynamicPiecesForward();
        ShowPrevNextButtons();
    }

    

    /// <summary>
    /// Returns Requests itself, not a copy, when nothing is hidden, and a new filtered list
    /// otherwise; a null state or request list gives an empty list.
    /// </summary>
    public IList<GameRequest> GetAllNonRemovedGameRequests(GameState gs)
    {
        IList<GameRequest> retLst = new List<GameRequest>();
        if (gs == null || gs.ch == null || gs.ch.Requests == null)
        {
            return retLst;
        }

        if (removedList == null || removedList.Count < 1)
        {
            return gs.ch.Requests;
        }

        foreach (GameRequest sg in gs.ch.Requests)
        {
            bool fnd = false;
            foreach (GameRequest sr in removedList)
            {
                // Matches by id only, so a fresh request object with a hidden id stays hidden.
                if (sr.Id == sg.Id)
                {
                    fnd = true;
                    break;
                }
            }

            if (fnd)
            {
                continue;
            }

            retLst.Add(sg);
        }

        return retLst;
    }
}
