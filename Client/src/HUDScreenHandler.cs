/*
 * Base for HUD screens. UpdateHUD ignores its arguments and asks the NextGameButtonHandler found
 * under the parent to show itself.
 */
using UnityEngine;
using Domain;
using Services;

public abstract class HUDScreenHandler : ScreenHandler
{
    private NextGameButtonHandler nextGameHandler;

    protected HUDScreenHandler ()
    {
    }

    public override string GetScreenName()
    {
        return "HUD";
    }

    public virtual void UpdateHUD(string HUDportion, object obj)
    {
        ShowNextGameButton();
    }


    private void HideNextGameButton()
    {
        UITools.SetActive(GetParent(), "NextGameText", false);
        UITools.SetActive(GetParent(), "NextGameButton", false);
    }

    private void ShowNextGameButton()
    {
        // The lookup is cached once found and repeated on each call while it is still null.
        if (nextGameHandler == null)
        {
            nextGameHandler = GameObjectUtils.GetComponentNamed<NextGameButtonHandler>(GetParent());
        }

        if (nextGameHandler == null)
        {
            return;
        }

        nextGameHandler.Show(GetParent());
    }
}
