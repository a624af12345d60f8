/*
 * Handles Accept, Cancel and Decline on game requests. It gets the game id by stripping all three
 * words from the button name, then looks up the request through the matchmaking service. Accept
 * opens "PickSkin" with "AcceptMatch" and the request Id. Cancel and Decline send
 * "DeleteGameRequest" or "DeclineGameRequest" with the id. Every handled request is then added to
 * GameRequestsScreenHandler.removedList and the current page is redrawn.
 */
using UnityEngine;
using Services;
using Domain;
using System.Collections.Generic;

public class GameRequestsButtonHandler : BaseBehaviour
{
    public GameRequestsButtonHandler ()
    {
    }

    protected override void InnerOnClick (string nm)
    {
        GameObject but = transform.gameObject;
        if (but == null || but.name == null)
        {
            return;
        }

        if (gs == null || gs.ch == null || gs.fact == null || gs.ch.CurrentGames == null)
        {
            return;
        }

        GameRequestsScreenHandler fs = GameObjectUtils.FindInParents<GameRequestsScreenHandler>(transform.gameObject);
        
        string id = but.name.Replace("Cancel", "").Replace("Decline", "").Replace("Accept", "");
        MatchmakingService mms = gs.fact.GetInstance<MatchmakingService>();
        GameRequest req = mms.GetRequestByGameId(gs, id);
        
        // An id with no matching request ends the click with no command, no removal and no redraw.
        if (req == null)
        {
            return;
        }

        if (but.name.IndexOf("Accept") >= 0)
        {
            IScreenService ss = gs.fact.GetInstance<IScreenService>();
            ss.ShowScreen(gs, "PickSkin",false, new string[] { "0", "", "AcceptMatch", req.Id });
        }else if (but.name.IndexOf ("Cancel") >= 0)
        {
            ClientCommandService ccs1 = gs.fact.GetInstance<ClientCommandService>();
            Command cmd = new Command();
            cmd.Name = "DeleteGameRequest";
            cmd.SetVar("gameid", id);
            ccs1.GetData(gs, cmd, false);
        }else if (but.name.IndexOf("Decline") >= 0)
        {
            ClientCommandService ccs1 = gs.fact.GetInstance<ClientCommandService>();
            Command cmd = new Command();
            cmd.Name = "DeclineGameRequest";
            cmd.SetVar("gameid", id);
            ccs1.GetData(gs, cmd, false);
        }

        // Accept keeps the request in the matchmaking service, because only the skin screen opens
        // at this point; it is still hidden locally below.
        if (but.name.IndexOf("Accept") < 0)
        {
            mms.RemoveRequest(gs, req);
        }

        RemoveRequest(req);
        if (fs != null)
        {
            fs.ShowPage(fs.StartPos);
        }
    }

    /// <summary>
    /// Looks up the parent screen handler again and does nothing when the button is not under a
    /// GameRequestsScreenHandler.
    /// </summary>
    private void RemoveRequest(GameRequest req)
    {
        if (req == null)
        {
            return;
        }

        GameRequestsScreenHandler fs = GameObjectUtils.FindInParents<GameRequestsScreenHandler>(transform.gameObject);
        if (fs != null)
        {
            if (fs.removedList == null)
            {
                fs.removedList = new List<GameRequest>();
            }

            fs.removedList.Add(req);
        }
    }
}
