/*
 * Opens the screen named by this button's object name with Button removed, so HelpButton opens
 * Help, on top of any current screens.
 */
using Domain;
using UnityEngine;

public class ButtonScreenNameHandler : BaseBehaviour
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

        // The privacy policy button opens an external page instead of a screen.
        if (str == "PrivacyPolicyButton")
        {
            URLUtils.OpenURL(gs, "http://studio.example/tos.php", true);
            return;
        }

        string screenName = str.Replace("Button", "");

        IScreenService svc = gs.fact.GetInstance<IScreenService>();
        // Without a signed-in user, only screens that the service marks as usable without one may
        // open.
        if (gs.user == null && !svc.IsNoUserScreen(gs, screenName))
        {
            return;
        }

        svc.ShowScreen(gs, screenName, false, null);
    }
}
