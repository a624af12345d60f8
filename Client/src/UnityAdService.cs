/*
 * Ad stub: ShowAd shows nothing and returns true for any screen name.
 */
using Common;
using Domain;
using Services;
using UnityEngine;

public class UnityAdService : IAdService
{
    private GameState _gs=null;

	public UnityAdService()
	{
	}

	public bool ShowAd(GameState gs, string screenName = "MainMenu")
	{
		return true;
	}

}
