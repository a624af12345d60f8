/*
 * Bootstraps the client. OnAwake sets the frame rate and landscape orientation, runs the
 * asset-bundle hook and stores this object as the game state's init object. It then logs screen
 * and environment details and starts SetupClientService with BaseInit.GamePrefix and Env, so
 * subclasses must set those before OnAwake. ExternalMessage turns a space-separated string into an
 * event dispatched on the game state.
 */
using System;
using System.Collections;
using Domain;
using Domain.Rpg;
using UnityEngine;

public class InitProject : BaseInit
{
    private static SetupClientService clientSetup = null;
    private object adObject = null;
    private void Awake()
    {
        OnAwake();
    }

	protected virtual void OnAwake()
    {
        StartCoroutine(InnerSetupAssetBundles());

        Application.targetFrameRate = 60;
        Screen.orientation = ScreenOrientation.LandscapeLeft;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        
        SetupAssetBundles();


        // This is stored before client setup starts; GenrpgClientSetupOverride reads it back
        // through GetInitObject.
        gs.SetInitObject(gameObject);

        string msg = "ScreenWH: " + ScreenInfo.width + "x" + ScreenInfo.height + " -- " + BaseInit.GamePrefix + " -- " + BaseInit.Env + " -- " + Application.platform.ToString();
        gs.Log(msg);

        clientSetup = new SetupClientService();

        clientSetup.Init(gs, BaseInit.GamePrefix, BaseInit.Env);

        SetupAds();
    }

    protected virtual void SetupAds()
    {
        if (adObject == null)
        {

        }
    }

    public virtual void ExternalMessage(string args)
	{
        if (args == null) { return; }

        // The first token names the event, and the rest is rejoined with a trailing space.
        // "openShop 12 blue" dispatches openShop with data "12 blue ", while a lone token gives
        // empty data.
        string[] vals = args.Split(' ');
        if (vals.Length < 1) { return; }

        // Tokenize by spaces.
        string eventdispatch = vals[0];
        string remainingargs = string.Empty;
        for (int i = 1; i < vals.Length; i++)
        {
            remainingargs = remainingargs + vals[i] + " ";
        }
        gs.Dispatch(eventdispatch, new EventData("data", remainingargs));
	}

	public virtual void SetupAssetBundles()
    {
	}

    private IEnumerator InnerSetupAssetBundles()
    {
        yield break;
    }
}
