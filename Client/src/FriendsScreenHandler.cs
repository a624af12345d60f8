/*
 * Pages the user's friends six at a time, giving each a Play button, a Remove button and a name
 * label, all wired to "FriendsButtonHandler". ShowData keeps the current page when obj reads
 * "AcceptMatch" or "StartMatch" and otherwise starts at zero. ShowPage closes screens with an
 * empty filter, empties "PageCont", updates the prev/next buttons and then builds rows from
 * GetAllNonRemovedFriends. removedList hides friends by Id.
 */
using UnityEngine;
using System.Collections;
using Services;
using Domain;
using System.Collections.Generic;

public class FriendsScreenHandler : PageScreenHandler
{
    /// <summary>
    /// Friends hidden from the list, matched by Id. FriendsButtonHandler adds to it when Remove is
    /// pressed.
    /// </summary>
    public IList<Friend> removedList = new List<Friend>();

    public FriendsScreenHandler ()
    {
    }

    public override string GetScreenName()
    {
        return "Friends";
    }

    public override void ShowData(object obj)
    {
        RefreshCommand = "LoadFriends";
        NumPerPage = 6;

        int spos = 0;
        if (obj != null)
        {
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

        IScreenService ss = gs.fact.GetInstance<IScreenService >();
        ss.RemoveAllScreens(gs, false, true, "");

        StartPos = startPos;
        if (StartPos < 0)
        {
            StartPos = 0;
        }

        GameObject pge = transform.gameObject;
        GameObject cont = GameObjectUtils.FindChild(pge, "PageCont");
        if (cont == null)
        {
            return;
        }

        GameObjectUtils.DestroyAllChildren(cont);

        // Called before the empty-list return so the navigation buttons are refreshed even when no
        // rows are drawn. It is called again at the end after MaxNum is set.
        ShowPrevNextButtons();

        if (gs.friends == null || gs.friends.Data == null || gs.friends.Data.Count < 1)
        {
            return;
        }

        IList<Friend> lst = GetAllNonRemovedFriends(gs);
        if (lst == null)
        {
            return;
        }

        // MaxNum includes friends later skipped for an empty Id.
        MaxNum = lst.Count;

        MatchmakingService mms = gs.fact.GetInstance<MatchmakingService>();
        
        UIFactory uf = new UIFactory();
        int cnt = 0;

        GameObject btn1 = null;
        GameObject btn2 = null;
        GameObject lbl1 = null;

        // Worked layout: Play at x -210, Remove at -210 + 130 + 10 = -70, and the name at 200.
        // Each drawn row moves both y values down by 65 + 20 = 85.
        int xPos = -210;
        int yPos = BaseUIGen.YStart();
        int dx = 130;
        int dy = 60;
        int yPosDelta = dy + 5;
        int xgbl2 = 200;
        int yPos2 = yPos;
        int width = 400;
        int gblHeight = 75;

        for (int n = StartPos; n < (StartPos + NumPerPage) && n < lst.Count; n++)
        {
            Friend fr1 = lst[n];
            if (string.IsNullOrEmpty(fr1.Id))
            {
                continue;
            }

            // The Play button is left out while a matchmaking request with this friend exists, so
            // only Remove is offered.
            GameRequest greq = mms.FindRequestWithOpponent(gs, fr1.Id);
            if (greq == null)
            {
                btn1 = uf.Create(gs, "Button", cont, "Play" + fr1.Id, new Rect(xPos, yPos, dx, dy), "Play", "FriendsButtonHandler", "", new Color(), UIWidget.Pivot.Center, "", "");
            }

            btn2 = uf.Create(gs, "Button", cont, "Remove" + fr1.Id, new Rect(xPos + dx + 10, yPos, dx, dy), "Remove", "FriendsButtonHandler", "", new Color(), UIWidget.Pivot.Center, "", "");

            lbl1 = uf.Create(gs, "Label", cont, "Name" + fr1.Id, new Rect(xgbl2, yPos2, width, gblHeight), fr1.Name, "", "", new Color(), UIWidget.Pivot.Center, "", "");

            UILabel ll1 = GameObjectUtils.GetComponentNamed<UILabel>(lbl1, "Name" + fr1.Id);
            if (ll1 != null)
            {
                ll1.OverrideScale = 0.8f;
                ll1.multiLine = false;
                ll1.maxLineCount = 1;
                ll1.shrinkToFit = false;
                ll1.pivot = UIWidget.Pivot.Left;
                // Dividing by the 0.8 scale widens lineWidth, so 400 becomes 500. The name stays
                // on a single line.
                ll1.lineWidth = (int)(ll1.lineWidth / ll1.OverrideScale);
                ll1.MakePixelPerfect();
            }

            // A failed Remove button or label leaves the y positions unchanged, so the next friend
            // takes the same slot.
            if (btn2 == null || lbl1 == null)
            {
                continue;
            }
          
            cnt++;

            yPos -= yPosDelta + 20;
            yPos2 -= yPosDelta + 20;
        }

        MoveDynamicPiecesForward();
        ShowPrevNextButtons();
    }

    /// <summary>
    /// Returns gs.friends.Data itself when removedList is empty. Otherwise it returns a new list in
    /// the original order without the friends whose Id is in removedList. Missing or empty data
    /// gives an empty list.
    /// </summary>
    private IList<Friend> GetAllNonRemovedFriends(GameState gs)
    {
        IList<Friend> retLst = new List<Friend>();
        if (gs == null || gs.friends == null || gs.friends.Data == null || gs.friends.Data.Count < 1)
        {
            return retLst;
        }

        if (removedList == null || removedList.Count < 1)
        {
            return gs.friends.Data;
        }

        foreach (Friend sg in gs.friends.Data)
        {
            bool fnd = false;
            foreach (Friend sr in removedList)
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
