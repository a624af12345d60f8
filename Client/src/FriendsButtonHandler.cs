/*
 * Handles the Play and Remove buttons on the friends list and takes the friend's user id from the
 * button name after removing the prefix. Play destroys the pressed button, stores the id under
 * "PlayUserId" and refuses when a matchmaking request with that player exists. Otherwise it opens
 * "PickSkin" with "StartMatch", the id and the friend's name. Remove hides the friend through
 * FriendsScreenHandler.removedList, calls RemoveFriend on the friend service, redraws the same
 * page and sends a "RemoveFriend" command.
 */
using UnityEngine;
using Services;
using Domain;
using System.Collections.Generic;

public class FriendsButtonHandler : BaseBehaviour
{
	public FriendsButtonHandler ()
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

		FriendsScreenHandler fs = GameObjectUtils.FindInParents<FriendsScreenHandler>(transform.gameObject);
        string nme = but.name;

		if (nme.IndexOf("Play") >= 0)
		{
			// The button is destroyed before any check, so even a refused request leaves no Play
			// button until the page is redrawn.
			Object.Destroy(but);

			string userId = nme.Replace("Play", "");
			gs.settings.Add("PlayUserId", userId);
			if (string.IsNullOrEmpty(userId))
			{
				return;
			}

            MatchmakingService ms = gs.fact.GetInstance<MatchmakingService>();
            GameRequest req = ms.FindRequestWithOpponent(gs, userId);
			if (req != null)
			{
				gs.Message("You have a pending request with this player.");
				return;
			}

            IFriendService fmgr = gs.fact.GetInstance<IFriendService>();
            Friend fr = fmgr.GetFriendByUserId(gs, userId);
            // Used when the friend service has no entry for the id.
            string fname = "A Player";
            if (fr != null)
            {
                fname = fr.Name;
            }

            IScreenService ss1 = gs.fact.GetInstance<IScreenService>();
            ss1.ShowScreen(gs, "PickSkin", true, new string[] { "0", "", "StartMatch", userId, fname });
		}
		else if (nme.IndexOf("Remove") >= 0)
		{
			string userId = nme.Replace("Remove", "");
			if (string.IsNullOrEmpty(userId))
			{
				return;
			}

            IFriendService fmgr = gs.fact.GetInstance<IFriendService>();
            Friend fr = fmgr.GetFriendByUserId(gs, userId);
            if (fr == null)
            {
                return;
            }

			// The local hide and redraw need a FriendsScreenHandler among the parents, but the
			// server command below is sent either way.
			if (fs != null)
			{
				if (fs.removedList == null)
				{
					fs.removedList = new List<Friend>();
				}

				fs.removedList.Add(fr);
                fmgr.RemoveFriend(gs, fr);
				fs.ShowPage(fs.StartPos);
			}

			Command commd = new Command();
			commd.Name = "RemoveFriend";
			commd.SetVar("userid", userId);

            ClientCommandService ccs1 = gs.fact.GetInstance<ClientCommandService>();
            ccs1.GetData(gs, commd, false);
        }
    }
}
