/*
 * Handles the end-of-game social buttons by looking for substrings in the lower-cased button name.
 * "like" opens a URL taken from settings, "invite" asks the network service to invite friends, and
 * "share" shows a win or played message that names the opponent's skin. The finished game comes
 * from the EndGameSocialScreenHandler on the "UIRootEndGameSocial" singleton. When that handler or
 * its LastGame is missing, the message falls back to "Opposing" and the played wording.
 */
using UnityEngine;
using Services;
using Domain;
using System;

public class EndGameSocialButtonHandler : BaseBehaviour
{
    public EndGameSocialButtonHandler ()
	{
	}

	protected override void InnerOnClick (string nm)
	{
		if (nm == null)
		{
			return;
		}

        if (gs.fact == null || gs.data == null)
        {
			return;
		}
        
		// This test is separate from the invite/share chain, so a name holding both "like" and
		// "share" runs both actions.
		if (nm.ToLower().IndexOf("like") >= 0)
        {
            if (gs.settings != null)
            {
                string url = gs.settings.Find("FacebookUrl");
                if (!string.IsNullOrEmpty(url))
                {
                    URLUtils.OpenURL(gs, url);
                }
            }
        }

        if (nm.ToLower().IndexOf("invite") >= 0)
        {
            if (gs.fact == null)
            {
                return;
            }

            INetworkService ns = gs.fact.GetInstance<INetworkService>();
            ns.InviteFriends("");
        }else if (nm.ToLower().IndexOf("share") >= 0)
        {
            INetworkService ns = gs.fact.GetInstance<INetworkService>();
            // Sharing does nothing for users who are not social-network users.
            if (!ns.IsSocialNetworkUser())
            {
                return;
            }

            string ostr = "Opposing";
            BaseGame lastGame = null;
            GameObject egg = GameObjectUtils.FindSingleton("UIRootEndGameSocial");
            if (egg != null)
            {
                EndGameSocialScreenHandler egh = GameObjectUtils.GetComponentNamed<EndGameSocialScreenHandler>(egg);
                if (egh != null)
                {
                    lastGame = egh.LastGame;
                }
            }

            bool iamWinner = false;
            if (lastGame != null)
            {
                if (lastGame.Winner != null && lastGame.Winner == gs.user.Id)
                {
                    iamWinner = true;
                }
                
                if (lastGame.Teams != null)
                {
                    // Each team that is not the user's overwrites ostr when its skin is found, so
                    // with several opponents the last matching skin name is used.
                    foreach (BaseTeam t in lastGame.Teams)
                    {
                        if (t.UserId != gs.user.Id)
                        {
                            Skin s1 = gs.data.Get<Skin>(t.SkinId);
                            if (s1 != null)
                            {
                                ostr = s1.Name;
                            }
                        }
                    }
                }
            }
          
            MessageService ms = gs.fact.GetInstance<MessageService>();
            // The message keys take the opponent text as their only argument.
            if (iamWinner)
            {
                ms.ShowMessage(gs, "YouWin", new String[] { ostr }, "");
            }else
            {
                ms.ShowMessage(gs, "YouPlayed", new String[] { ostr }, "");
            }
        }
    }
}
