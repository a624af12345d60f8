/*
 * Stores the finished game for the end-of-game social screen and shows the "InviteButton" and
 * "ShareButton" only for social-network users.
 */
using UnityEngine;
using Domain;
using Services;

public class EndGameSocialScreenHandler : ScreenHandler
{
    public BaseGame LastGame;

    public EndGameSocialScreenHandler ()
    {
    }

    public override string GetScreenName()
    {
        return "EndGameSocial";
    }

    public override void ShowData(object obj = null)
    {
        // A null or non-BaseGame argument falls back to gs.game. EndGameSocialButtonHandler reads
        // LastGame when sharing.
        LastGame = obj as BaseGame;
        if (LastGame == null)
        {
            LastGame = gs.game;
        }

        INetworkService ns = gs.fact.GetInstance<INetworkService>();
        bool isSnUser = ns.IsSocialNetworkUser();

        GameObject par5 = GetParent();
        UITools.SetActive(par5, "InviteButton", isSnUser);
        UITools.SetActive(par5, "ShareButton", isSnUser);
    }
}
