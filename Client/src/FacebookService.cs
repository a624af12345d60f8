using System;
using System.Collections;
using System.Collections.Generic;
using Common;
using Domain;
using Services;
using UnityEngine;

/// <summary>
/// String keys used to name fields in share and request dictionaries, plus the API type names that
/// GetApiCallFromString maps to graph paths.
/// </summary>
public class NetworkConstants
{
	public const string ToId = "ToId";
	public const string Link = "Link";
	public const string LinkName = "LinkName";
	public const string LinkCaption = "LinkCaption";
	public const string LinkDescription = "LinkDescription";
	public const string Picture = "Picture";
	public const string MediaSource = "MediaSource";
	public const string ActionName = "ActionName";
	public const string ActionLink = "ActionLink";
	public const string Reference = "Reference";

    public const string APIScore = "APIScore";
    public const string APIAchievement = "APIAchievement";
    public const string APIFriends = "APIFriends";

    public const string HttpGet = "Get";
    public const string HttpPost = "Post";
    public const string HttpDelete = "Delete";
}

/// <summary>
/// Social-network login, friend sync and invite handling; every public call except Init,
/// LoginWithNetworkData, ProcessAppRequests and Logout returns early unless NetworkId is set.
/// </summary>
public class FacebookService : INetworkService
{
	private UnityGameState _gs;
	private bool _haveDoneInit;
	private bool _gotAppFriends;

	public FacebookService() { }

    public string SessionKey { get; set; }
    public string UserId { get; set; }
    public string NetworkId { get; set; }
    public string AppId { get; set; }

    public void Init(GameState gsIn)
	{
		try
		{
			// Init does nothing further unless the state is a UnityGameState; later calls
			// dereference _gs without checking it.
			_gs = gsIn as UnityGameState;
			if (_gs == null)
				return;

			if (_gs.settings != null)
			{
				// The app id key is prefixed with the environment, so each environment reads its
				// own setting; an empty id stops init here.
				AppId = _gs.settings.Find(BaseInit.Env + "FacebookAppId");
				if (string.IsNullOrEmpty(AppId))
					return;
			}

			if (_haveDoneInit)
				OnInitComplete();
		}
		catch (Exception e)
		{
			ShowError(e, "FacebookService.Init2");

			// Init is treated as complete even after a failure, so callers waiting on it are not
			// left hanging.
			OnInitComplete();
		}
	}

	void ShowError(Exception e, string pos)
	{
		if (e != null)
			Debug.Log(e.Message);
	}

	void OnInitComplete()
	{
	}

    /// <summary>
    /// Freezes game time while the game view is hidden and restores normal speed when it is shown
    /// again.
    /// </summary>
    void OnHideUnity(bool isUnityShown)
	{
		if (!isUnityShown)
		{
			//pause the game - we will need to hide
			Time.timeScale = 0;
		}
		else
		{
			//start the game back up - we're getting focus again
			Time.timeScale = 1;
		}
	}

	/// <summary>
	/// logging in as the fb user
	/// </summary>
	private void SetFBUserData()
	{
		string sn = SessionKey;
		// Only the first 20 characters of the session key are kept.
		if (sn != null && sn.Length > 20)
			sn = sn.Substring(0, 20);

        try
        {
        }
        catch (Exception e)
		{
			ShowError(e, "SFBUD");
		}

	}

	void OnGetMyData<IGraphResult>(IGraphResult resIn)
    {
	}

	/// <summary>
	/// To be used with other login options
	/// pass in the details and log user on
	/// </summary>
	/// <param name="id">facbook id</param>
	/// <param name="networkid">facbook id too :) for now</param>
	/// <param name="networkname">Facebook is required</param>
	/// <param name="name"></param>
	/// <param name="email"></param>
	/// <param name="password"></param>
	/// <param name="sex"></param>
	/// <param name="fullname"></param>
	public void LoginWithNetworkData(string id, string networkid, string networkname, string name, string email, string password, string sex, string fullname)
	{
		// Setting NetworkId here is what makes IsSocialNetworkUser true for every later call.
		NetworkId = networkid;
		var cs = _gs.fact.GetInstance<ClientCommandService>();

		// make the command to login to the server using the network data, but mark it as network login
		// so that if it doesn't exist locally we will pass it up
		var cmdLogin = new Command { Name = "LoginFacebook" };
		// The server sees this as a network login, so an account unknown locally is passed up
		// rather than rejected.
		cmdLogin.SetVar("id", id);
		cmdLogin.SetVar("networkid", networkid);
		cmdLogin.SetVar("networkname", networkname);
		cmdLogin.SetVar("name", name);
		cmdLogin.SetVar("email", email);
		cmdLogin.SetVar("password", password);
		cmdLogin.SetVar("sex", sex);
		cmdLogin.SetVar("fullname", fullname);

		// create a list of commands to process
		var cmds = new List<Command>();
		cmds.Add(cmdLogin);

		// we are going to rely on this set of commands being processed
		// call loadchardata because that has logic server side to add in new login data to a user/char
		var cmd = new Command { Name = "LoadCharData" };
		cmds.Add(cmd);

		// additionally, if we login from a device we may need to get data,
		// again server will work this logic out for itself
		cmd = new Command { Name = "LoadGameData" };
		cmds.Add(cmd);

		cmd = new Command { Name = "LoadFriends" };
		cmds.Add(cmd);

		cmd = new Command { Name = "LoadCompletedAppRequests" };
		cmds.Add(cmd);

		// process all those commands at the same time, which goes off to the server to process them
		cs.GetData(_gs, cmds, false);

		// this will make sure that the loading screen is shown
		var ss = _gs.fact.GetInstance<IScreenService>();
		// The loading screen is shown right after the request goes out, while the batch is still
		// being processed.
		ss.ShowScreen(_gs, "Loading", true);
	}


	public void Share(Dictionary<string, string> dict,
						Dictionary<string, string[]> extraProperties = null,
						StringDelegate shareDelegate = null)
	{
	}

	#region API

	/// <summary>
	/// A player counts as a social-network user only while NetworkId is non-empty; Logout clears
	/// it.
	/// </summary>
	public bool IsSocialNetworkUser()
	{
		return !string.IsNullOrEmpty(NetworkId);
	}

	// The AppRequest method enables an application to invite
	// friends to engage in gameplay and other activities requiring target selection.
	//
	// filters = comma separated list of filter types - currently either appusers or appnonusers
	public void AppRequest(string message, string[] to = null, string filters = "",
        string[] excludeIds = null,
		int? maxRecipients = null, string data = "", string title = "",
		StringDelegate appRequestDelegate = null)
	{
		if (!IsSocialNetworkUser())
			return;

		try
		{
			List<object> lfilters = new List<object>();
			// Empty entries from the split are dropped, so "appusers,,appnonusers" gives two
			// filters, and a null filter string gives none.
			if (filters != null)
			{
				string[] arr = filters.Split(',');
				foreach (string s in arr)
					if (!string.IsNullOrEmpty(s))
						lfilters.Add(s);
			}
		}
		catch (Exception e)
		{
			ShowError(e, "FBAPPREQ");
		}
	}

	string GetApiCallFromString(string apiType)
	{
		if (apiType == NetworkConstants.APIScore)
			return "me/scores";
            
		if (apiType == NetworkConstants.APIAchievement)
			return "me/achievements";

		if (apiType == NetworkConstants.APIFriends)
			return "me/friends";

		// Unknown API types map to an empty path.
		return string.Empty;
	}

	public void API(string query, string httpMethod,StringDelegate callback=null,
        Dictionary<string, string> args = null)
    {
	}

	// Gets the App's Friends, that is - those friends that are authorized the app.
	public void GetAppFriends(bool onlyAppFriends, StringDelegate callback)
	{
	    if (!IsSocialNetworkUser())
			return;

		// Friends are fetched at most once per login; Logout resets this flag so the next login
		// fetches again.
		if (_gotAppFriends)
			return;
		
		// The flag is set before the call, so a failed request is not retried until after logout.
		_gotAppFriends = true;

		var formData = new Dictionary<string, string>();

		string args = string.Empty;
		if (onlyAppFriends)
		{
			formData["list_type"] = "installed";
            args = "installed";
		}

        try
        {
            API("APIFriends", NetworkConstants.HttpGet, callback, formData);
		}
		catch (Exception e)
		{
			ShowError(e, "GAFR");
		}
	}

	public void InviteFriends(string args = "")
	{
		if (!IsSocialNetworkUser())
			return;

		string gamename = _gs.settings.Find("LiveGameName");
		if (string.IsNullOrEmpty(gamename))
			return;

		// The invite data value is a fixed string; no invite is sent unless LiveGameName is
		// configured.
		SendAppRequests("Come and play "+gamename+" with me!", "Play "+gamename+"!", "1234");
	}

	public void OnSendAppRequests(object obj)
	{
		if (!IsSocialNetworkUser())
			return;
	}

	public void OnGetFriends<IFriendResult>(IFriendResult obj)
    {
		if (!IsSocialNetworkUser())
			return;

        if (obj == null)
            return;

		var json = obj.ToString();
        IList<object> data = GetDataList(json, "friends");
        
		// nothing new found
		if (data == null || data.Count < 1)
			return;

		string allids = string.Empty;

	    // Only friends that have both an id and an installed field are kept, joined with a
	    // trailing space each, e.g. "11 22 ".
	    foreach(object o in data)
		{
			Dictionary<string,object> ofriend = o as Dictionary<string,object>;
			if (ofriend == null || !ofriend.ContainsKey("id"))
				continue;

			if (!ofriend.ContainsKey("installed"))
				continue;

			allids = allids + ofriend["id"] + " ";
		}
		
		// An empty id string is not sent, since SendFriendsToServer skips it.
		SendFriendsToServer(allids);
	}

	public void SendFriendsToServer(string  allids)
	{
		if (!IsSocialNetworkUser())
			return;

		if (!string.IsNullOrEmpty(allids))
		{
			var cs = _gs.fact.GetInstance<ClientCommandService>();
			var cmd = new Domain.Command { Name = "UpdateFriends" };
			cmd.SetVar("friendids",allids);
			cs.GetData(_gs, cmd, false);

		}
	}

	/// <summary>
	/// get my app requests
	/// </summary>
	public void GetAppRequests()
	{
		if (!IsSocialNetworkUser())
			return;

		try
        {
        }
        catch (Exception e)
        {
			ShowError(e, "GETAPPREQ");
        }
	}

	public void SendAppRequests(string message, string title, string data)
    {
		if (!IsSocialNetworkUser())
			return;

		try
        {
			AppRequest(message: message, to: null, filters: null,
		          excludeIds: null, maxRecipients: null, data: data, title: title,
		          appRequestDelegate: OnSendAppRequests);
		}
		catch (Exception e)
		{
			ShowError(e, "SAPREQS");
		}
	}

	/// <summary>
	/// Returns the data held in the input as a dictionary
	/// </summary>
	/// <param name="input">JSON String</param>
	public IDictionary<string,object> GetDataDict(string input)
	{
		return new Dictionary<string,object>();
	}
	
	IList<object> GetDataList(string input, string fieldname)
	{
		IList<object> ret = new List<object>();

		if (string.IsNullOrEmpty(input) || string.IsNullOrEmpty(fieldname))
			return ret;

		IDictionary<string,object> d1 = GetDataDict(input);
		
		// A field that exists but is not a list gives null here, not an empty list; OnGetFriends
		// checks for both.
		if (d1.ContainsKey(fieldname))
			return d1[fieldname] as IList<object>;

		return ret;
	}

	public void AfterUserLogin(GameState gs)
	{
		GetAppFriends(true, OnGetFriends<string>);
		GetAppRequests();
	}
	
	/// <summary>
	/// process new app requests
	/// </summary>
	/// <param name="allids">All the appids passed in including matchid, creatorid, turn</param>
	public void ProcessAppRequests(string allids)
	{
		// Each entry is "requestid:value" separated by spaces; entries with no colon are skipped
		// for processing but still passed on for deletion.
		if (allids == null)
			return;

		string[] arr = allids.Split(' ');
		var ars = _gs.fact.GetInstance<AppRequestService>();

		// process app request, could be for existing player or new player
		// first ensure request is in correct format
		foreach(string s in arr)
		{
			if (string.IsNullOrEmpty(s))
				continue;

			string[] smallarr = s.Split(':');
			if (smallarr.Length < 2)
				continue;


			ars.ProcessRequest(_gs, smallarr[0], smallarr[1]);
		}

		// Deletion runs as a coroutine so requests are removed one per frame rather than all at
		// once.
		_gs.StartCoroutine(DeleteAllAppRequests(arr));
	}

	public IEnumerator DeleteAllAppRequests(IList<string> ids)
	{
        if (ids == null)
            yield break;

		foreach(string id in ids)
		{
			string[] arr = id.Split(':');
			// Split always returns at least one element, so every entry, including one with no
			// colon, reaches DeleteAppRequest, which ignores empty ids.
			if (arr.Length < 1)
				continue;

	        yield return 1;
    		DeleteAppRequest(arr[0]);
		}
	}

	/// <summary>
	/// delete an app request
	/// </summary>
	/// <param name="requestId"></param>
	public void DeleteAppRequest(string requestId)
	{
		if (!IsSocialNetworkUser())
			return;

		if (string.IsNullOrEmpty(requestId))
		{
			return;
		}
			
		try
        {
        }
        catch (Exception e)
		{
			ShowError(e, "DeleteReq");
        }
	}

	#endregion

	public void Logout()
	{
        try
        {
        }
        catch (Exception e)
        {
			ShowError(e, "FBLogout");
        }

		// Local social state is cleared even if the network logout threw, so the player is never
		// left half logged in.
		NetworkId = string.Empty;
		_gotAppFriends = false;

		// The login service is told about the logout only when the factory exists, so calling
		// Logout before Init just clears local state.
		if (_gs == null || _gs.fact == null)
			return;

		var cls = _gs.fact.GetInstance<ClientLoginService>();
		cls.OnLogout(_gs, "FB Logged out");
	}	

}
