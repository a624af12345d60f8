/*
 * Closes every open screen, then opens the screen named by this button's object name minus Button.
 */
using Domain;
using UnityEngine;

public class ButtonScreenNameHandlerCloseAll : BaseBehaviour
{
    protected override void InnerOnClick(string nm)
    {
        if (gs.fact == null)
        {
            return;
        }

        IGameUIHandler uihandler = gs.fact.GetInstance<IGameUIHandler>();
        if (uihandler == null)
        {
            return;
        }

        string str = "";
        if (transform != null && transform.gameObject != null)
        {
            str = transform.gameObject.name;
        }

        if (string.IsNullOrEmpty(str))
        {
            return;
        }

        // Replace drops every occurrence of Button, not only a suffix.
        string screenName = str.Replace("Button", "");

        // Without a user, only Login and SignUp may open, and this list is fixed here rather than
        // taken from the screen service.
        if (gs.user == null && screenName != "Login" && screenName != "SignUp")
        {
            return;
        }

        IScreenService svc = gs.fact.GetInstance<IScreenService>();
        svc.RemoveAllScreens(gs, true, false, "CloseAllScreens");
        svc.ShowScreen(gs, screenName, false, null);
    }
}
