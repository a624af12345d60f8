/*
 * Names the "SecondaryMenu" screen and needs no data to show it.
 */
using UnityEngine;
using Domain;

public class SecondaryMenuHandler : ScreenHandler
{
	public SecondaryMenuHandler () : base()
	{
	}

	public override string GetScreenName()
	{
		return "SecondaryMenu";
	}

	public override void ShowData(object obj = null)
	{
	}
}
