/*
 * Handles the Delete and Split HUD buttons as modes that cannot both be on in CombinatUIHandler,
 * and only during the player's turn. Each press toggles its mode, turns the other one off when
 * switching on, and tells the HUD which action image to show. Any other button name goes to the
 * base handler.
 */
using Domain;
using UnityEngine;
using Services.Combinat;

public class CombinatHUDButtonHandler : BaseHUDButtonHandler
{
    public CombinatHUDButtonHandler()
    {
    }

    protected override void InnerOnClick(string nm)
    {
        if (gs == null || gs.fact == null)
            return;

        IGameService gameService = gs.fact.GetInstance<IGameService>();
        IGameUIHandler igch = gs.fact.GetInstance<IGameUIHandler>();
        CombinatUIHandler ch = igch as CombinatUIHandler;

        // Turning delete on turns split off and shows "ActionDelete"; pressing again clears the
        // mode and the action image.
        if (nm == "DeleteButton")
        {
            if (!gameService.IsMyTurn(gs, gs.game, true))
                return;

            if (ch != null)
            {
                if (!ch.deleting)
                {
                    ch.deleting = true;
                    ch.splitting = false;
                    gs.Dispatch("HUD", new EventData("ShowAction", "ActionDelete"));
                }
                else
                {
                    ch.deleting = false;
                    gs.Dispatch("HUD", new EventData("ShowAction", string.Empty));
                }
            }

            return;
        }

        // Mirrors the delete toggle, showing "ActionSplit" and turning deleting off.
        if (nm == "SplitButton")
        {
            if (!gameService.IsMyTurn(gs, gs.game, true))
                return;

            if (ch != null)
            {
                if (!ch.splitting)
                {
                    ch.splitting = true;
                    ch.deleting = false;
                    gs.Dispatch("HUD", new EventData("ShowAction", "ActionSplit"));
                }
                else
                {
                    ch.splitting = false;
                    gs.Dispatch("HUD", new EventData("ShowAction", string.Empty));
                }
            }
            return;
        }
        
        base.InnerOnClick(nm);
    }
}
