/*
 * Shows the "HelpText" setting on the help screen and starts the "gettingstarted" tutorial when
 * clicked.
 */
using UnityEngine;
using Domain;
using Services;

public class HelpScreenHandler : ScreenHandler
{
    public HelpScreenHandler ()
    {
    }

    public override string GetScreenName()
    {
        return "Help";
    }

    public override void ShowData(object obj = null)
    {
        if (gs.settings != null)
        {
            SetText("HelpText", gs.settings.Find("HelpText"));
        }
    }

    protected override void InnerOnClick(string nm)
    {
        if (gs.fact == null)
        {
            return;
        }

        ITutorialService ts = gs.fact.GetInstance<ITutorialService>();
        if (gs.ch != null && gs.ch.Tutorials != null)
        {

        }


       // Runs for any clicked name, because nm is not checked.
       ts.StartTutorial(gs, "gettingstarted");
    }
}
