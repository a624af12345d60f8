/*
 * Posts scores and achievements through the registered INetworkService as POST calls to the score
 * and achievement APIs, with callbacks that do nothing.
 */
using System.Collections.Generic;
using Domain;
using Services;
using UnityEngine;

public class UnityAchievementService : BaseAchievementService
{
	public UnityAchievementService()
	{
	}

	protected override void PostScoreActual(GameState gs, long score)
	{
		if (gs == null || gs.fact == null)
		 	return;
		 
		// Scores of zero or below are never posted.
		if (score < 1)
			return;

		var dict = new Dictionary<string, string>();
		dict["score"] = score.ToString();

		var db = gs.fact.GetInstance<INetworkService>();
        db.API(NetworkConstants.APIScore, NetworkConstants.HttpPost, OnPostScore, dict);
	}

	protected override void PostAchievementActual(GameState gs, int achievementId)
	{
		if (gs == null || gs.data == null || gs.fact == null)
		 	return;
		 
		 // get the fb achievement
		var at = gs.data.Get<AchievementType>(achievementId);
		if (at == null)
			return;

		// An achievement with no URL under the current settings is skipped completely: no post, no
		// save and no popup.
		string url = at.GetUrl(gs.settings);
		if (string.IsNullOrEmpty(url))
			return;

		var dict = new Dictionary<string, string>();
		dict["achievement"] = url;

		var db = gs.fact.GetInstance<INetworkService>();
        db.API(NetworkConstants.APIAchievement, NetworkConstants.HttpPost, OnPostAchievement, dict);

        // After posting, the user and character are saved, and an "AchievementPopup" event
        // carrying the achievement type is dispatched.
        var us = gs.fact.GetInstance<IUserService>();
		us.Save(gs.user, gs.repoFact);

		var cs = gs.fact.GetInstance<ICharacterService>();
		cs.Save(gs.ch, gs.repoFact);

        gs.Dispatch("AchievementPopup", new EventData("achievement", at));
	}

	public void OnPostAchievement(string res)
	{}

	public void OnPostScore(string res)
	{}

}
