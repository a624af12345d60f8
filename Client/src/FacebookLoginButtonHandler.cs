/*
 * Starts network login only when the "OldEnoughCheck" box on the "Login" screen is checked.
 * Otherwise it writes the age notice into "StatusText" and never calls ns.Init.
 */
using UnityEngine;
using Services;
using Domain;

public class FacebookLoginButtonHandler : BaseBehaviour
{
    public FacebookLoginButtonHandler ()
	{
	}
    
	protected override void InnerOnClick (string nm)
	{
        IScreenService ss = gs.fact.GetInstance<IScreenService>();
        if (!ss.IsChecked(gs, "Login", "OldEnoughCheck"))
        {
            ss.SetText(gs, "Login", "StatusText", "You must be at least 13 years old to play this game.");
            return;
        }

		INetworkService ns = gs.fact.GetInstance<INetworkService>();
        
		ns.Init(gs);
	}
}
