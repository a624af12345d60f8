/*
 * Registers the "PlayerShow" screen name and hands ShowData straight to the base ScreenHandler.
 */
using UnityEngine;

using Domain;
using Domain.Rpg;
using Services;

public class RpgPlayerShowScreenHandler : ScreenHandler
{
	#region implementation

	public override string GetScreenName()
	{
		return "PlayerShow";
	}

	public override void ShowData(object obj = null)
	{
		base.ShowData(obj);
	}

	#endregion
}
