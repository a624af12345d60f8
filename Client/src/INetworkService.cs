using System.Collections.Generic;
using UnityEngine;
using Domain;
using Domain.Rpg;

/// <summary>
/// Social network service: login state, sharing, friend invites and API calls.
/// </summary>
public interface INetworkService : IService
{
	/// <summary>
	/// Ids ~ seperated userids
	/// </summary>
	void InviteFriends (string Ids="");
	
    string SessionKey { get; set; }

	string UserId { get; set; }
	string NetworkId { get; set; }
	string AppId  { get; set; }
    void Init(GameState gs);

    /// <param name="coreProperties">needed for ID and DESCRIPTION of item to share</param>
    /// <param name="extraProperties">extra variables to send</param>
    void Share(Dictionary<string, string> coreProperties, Dictionary<string, string[]> extraProperties = null, StringDelegate del = null);

    /// <summary>
    /// callback and args default to null, so callers may ignore the reply and send no arguments.
    /// </summary>
    void API(string command, string httpRequestType, StringDelegate callback = null, Dictionary<string, string> args = null);

    
    void Logout();
    bool IsSocialNetworkUser();
    void AfterUserLogin(GameState gs);
}
