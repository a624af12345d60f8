/*
 * Shows the signed-in user's current games four per page, with a play button, a Resign or Remove
 * button and a description label for each game stub. ShowData sets the refresh command and page
 * size and then draws page zero. ShowPage closes screens matching "SPCG", empties the "PageCont"
 * container and rebuilds the rows from GetAllNonRemovedGameStubs. removedList hides stubs by Id.
 * Each button name is the stub Id after a "Play" or "Remove" prefix, and both buttons are wired to
 * "CurrentGamesButtonHandler".
 */
using UnityEngine;
using System.Collections;
using Services;
using Domain;
using System.Collections.Generic;

public class CurrentGamesScreenHandler : PageScreenHandler
{
    /// <summary>
    /// Stubs to hide from the list. Matching is by Id, so any stub object with the same Id as a
    /// listed entry hides that game.
    /// </summary>
    public IList<BaseGameStub> removedList = new List<BaseGameStub>();

    public CurrentGamesScreenHandler ()
    {
    }

    public override string GetScreenName()
    {
        return "CurrentGames";
    }

    /// <summary>
    /// obj is ignored, so every call restarts at the first page.
    /// </summary>
    public override void ShowData(object obj)
    {
        RefreshCommand = "UpdateCurrentGames";
        NumPerPage = 4;
        ShowPage(0);
    }

    public override void ShowPage(int startPos)
    {
        if (gs.fact == null)
        {
            return;
        }

        IScreenService ss1 = gs.fact.GetInstance<IScreenService>();
        // Runs before the later null checks, so screens matching "SPCG" are closed even when a
        // check below returns early and leaves the old rows in place.
        ss1.RemoveAllScreens(gs, false, true, "SPCG");

        StartPos = startPos;
        if (StartPos < 0)
        {
            StartPos = 0;
        }

        if (gs == null || gs.fact == null || gs.settings == null || gs.data == null)
        {
            return;
        }

        IGameService gme = gs.fact.GetInstance<IGameService>();

        if (gs.user == null || string.IsNullOrEmpty(gs.user.Id) || gs.ch == null || gs.ch.CurrentGames == null)
        {
            return;
        }


        IList<BaseGameStub> lst = GetAllNonRemovedGameStubs(gs);
        if (lst == null)
        {
            lst = new List<BaseGameStub>();
        }

        GameObject pge = gameObject;
        GameObject cont = GameObjectUtils.FindChild(pge, "PageCont");
        if (cont == null)
        {
            return;
        }

        GameObjectUtils.DestroyAllChildren(cont);

        // Resets from the argument, clamped again so the loop never starts below zero and the
        // upper bound uses the same StartPos.
        StartPos = startPos < 0 ? 0 : startPos;
        // MaxNum counts every non-removed stub, including stubs the loop skips for an empty Id or
        // a failed user check, so paging uses that larger count.
        MaxNum = lst.Count ;
        int cnt = 0;

        // Worked layout: the play button sits at x -205, the Remove button at -xPos + 20 = 225,
        // and the label at 450 / 2 - 85 = 140. Each drawn row moves yPos down by 63 * 2 + 10 =
        // 136.
        int xPos = -205;
        int yPos = BaseUIGen.YStart() - 65;
        int dx = 150;
        int dy = 60;
        int yPosDelta = dy + 3;
        int yPos2 = 10;
        int width = 450;
        int xgbl2 = (width / 2) - 85;
        int gblHeight = 75;

        UIFactory uf = new UIFactory();
        ILocalizationService ls = gs.fact.GetInstance<ILocalizationService>();

        // Visits at most NumPerPage indexes from StartPos. With 10 stubs and StartPos 8 it visits
        // 8 and 9. Skipped stubs do not move yPos, so the drawn rows stay packed together.
        for (int n = StartPos; n < (StartPos + NumPerPage) && n < lst.Count; n++)
        {
            BaseGameStub stub = lst[n];
            if (string.IsNullOrEmpty(stub.Id))
            {
                continue;
            }

            if (!gme.IsValidUserId(gs, stub, gs.user.Id))
            {
                continue;
            }

            GameObject gBtn1 = null;
            GameObject gLbl = null;

            string lblBut1 = "View";
            string lblBut2 = "Resign";
            string turn = "";
            string str = "";
            
            string turnTeamId = "";

            // Builds text such as " Turn 5". A finished game appends the translated "GameIsOver"
            // text plus "!" and switches the second button to "Remove".
            turn = " " + ls.SimpleTranslate(gs, "Turn") + " " + stub.CurrentTurn;
            if (stub.GameIsOver)
            {
                lblBut1 = "View";
                lblBut2 = "Remove";
                turn += ": " + ls.SimpleTranslate(gs, "GameIsOver") + "!";
            }

            str += turn + "\n";

            
            // Writes the empty list back onto the stub itself, so the stub is changed as well as
            // read.
            if (stub.Teams == null)
            {
                stub.Teams = new List<BaseTeam>();
            }

            // Pass 0 writes only the user's own teams and pass 1 writes the rest, so the "[You]"
            // line always comes before the "VS" lines.
            for (int cur = 0; cur < 2; cur++)
            {
                foreach (BaseTeam t1 in stub.Teams)
                {
                    if (cur == 0 && t1.UserId != gs.user.Id)
                    {
                        continue;
                    }

                    if (cur == 1 && t1.UserId == gs.user.Id)
                    {
                        continue;
                    }

                    string tstr = "";
                    string color1 = gs.settings.Find("TeamColorName" + t1.Id);
                    string teamName = "";
                    string teamstr1 = ls.SimpleTranslate(gs, "Team");
                    // With no "TeamColorName" setting for a team, Id 0 reads "Team 1". With a
                    // setting of "Red" it reads "Red Team". A skin name is then added in
                    // parentheses.
                    if (string.IsNullOrEmpty(color1))
                    {
                        teamName = teamstr1 + " " + (t1.Id + 1);
                    }
                    else
                    {
                        teamName = color1 + " " + teamstr1;
                    }
                                        
                    Skin sk = gs.data.Get<Skin>(t1.SkinId);
                    if (sk != null && !string.IsNullOrEmpty(sk.Name))
                    {
                        teamName += " (" + sk.Name + ")";
                    }

                    if (t1.UserId == gs.user.Id)
                    {
                        tstr = teamName + " [You]";
                    }
                    else
                    {
                        tstr = "VS " + teamName + " [" + t1.Name + "]";
                    }

                    // Finished games mark the team whose UserId equals Winner. Unfinished games
                    // record the UserId of the team whose Id equals CurrentTeam.
                    if (stub.GameIsOver)
                    {
                        if (stub.Winner == t1.UserId)
                        {
                            tstr = tstr + " ** WINNER **";
                        }
                    }
                    else if (t1.Id == stub.CurrentTeam)
                    {
                        turnTeamId = t1.UserId;
                    }

                    tstr += "\n";
                    str += tstr;
                }
            }

            if (turnTeamId == gs.user.Id)
            {
                lblBut1 = "Your Turn";
            }

            // The play button appears only for unfinished games and is drawn 15 units off the
            // Remove button's y. Both results go into gBtn1, so the null check below tests only
            // the Remove/Resign button.
            if (!stub.GameIsOver)
            {
                gBtn1 = uf.Create(gs, "Button", cont, "Play" + stub.Id, new Rect(xPos, yPos + yPosDelta -15, dx, dy), lblBut1, "CurrentGamesButtonHandler", "", new Color(), UIWidget.Pivot.Center, "", "");
            }
            gBtn1 = uf.Create(gs, "Button", cont, "Remove" + stub.Id, new Rect( - xPos + 20, yPos + yPosDelta, dx - 40, dy - 10), lblBut2, "CurrentGamesButtonHandler", "", new Color(), UIWidget.Pivot.Center, "", "");
            // A failed Remove/Resign button drops the label and leaves yPos unchanged for the next
            // stub.
            if (gBtn1 == null)
            {
                continue;
            }

            yPos2 = yPos + 30;
            gLbl = uf.Create(gs, "Label", cont, "Label" + stub.Id, new Rect(xgbl2, yPos2 + 15, width, gblHeight), str, "", "", new Color(), UIWidget.Pivot.Center, "", "");

            UILabel ll1 = GameObjectUtils.GetComponentNamed<UILabel>(gLbl, "Label" + stub.Id);
            if (ll1 != null)
            {
                // Dividing lineWidth by the 0.6 scale widens it, so 270 becomes 450. Three lines
                // fit the turn line and two team lines.
                ll1.OverrideScale = 0.6f;
                ll1.multiLine = true;
                ll1.maxLineCount = 3;
                ll1.shrinkToFit = false;
                ll1.pivot = UIWidget.Pivot.Left;
                ll1.lineWidth = (int)(ll1.lineWidth / ll1.OverrideScale);
                ll1.MakePixelPerfect();
            }

            cnt++;
            yPos -= (yPosDelta * 2) + 10;
        }

        // These run only after a full rebuild; every early return above skips them.
        MoveDynamicPiecesForward();
        ShowPrevNextButtons();
    }

     /// <summary>
     /// Returns gs.ch.CurrentGames itself when removedList is empty. Otherwise it returns a new
     /// list in the original order without the stubs whose Id is in removedList. Missing state
     /// gives an empty list.
     /// </summary>
     public IList<BaseGameStub> GetAllNonRemovedGameStubs(GameState gs)
    {
        IList<BaseGameStub> retLst = new List<BaseGameStub>();
        if (gs == null || gs.ch == null || gs.ch.CurrentGames == null)
        {
            return retLst;
        }

        if (removedList == null || removedList.Count < 1)
        {
            return gs.ch.CurrentGames;
        }

        foreach (BaseGameStub sg in gs.ch.CurrentGames)
        {
            bool fnd = false;
            foreach (BaseGameStub sr in removedList)
            {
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
