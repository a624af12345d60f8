/*
 * Toggles the game sound when clicked, but only once a user is loaded.
 */
using UnityEngine;
using Services;

public class SoundButtonHandler : BaseBehaviour
{

	public SoundButtonHandler ()
	{
	}

	protected override void InnerOnClick(string nm)
	{
		if (gs.fact == null || gs.user == null)
			return;
		IAudioService aService = gs.fact.GetInstance<IAudioService>();
		aService.ToggleSound(gs);
	}
}
