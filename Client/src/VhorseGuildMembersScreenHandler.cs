/*
 * Draws one row per guild member, five per page at 100 units apart, and copies the member's
 * GuildId into the public guild field that VhorseGuildMembersButtonHandler reads. Each row shows
 * id, name and rank. Members whose Tier is not 1 also get a Remove button, plus a Promote button
 * unless the row is the current user.
 */
using UnityEngine;
using Services;
using Common;
using Domain;
using Domain.Guilds;

public class VhorseGuildMembersScreenHandler : TypePageScreenHandler<GuildMember>{
	public Guild guild = new Guild();

	// Use this for initialization
	public VhorseGuildMembersScreenHandler() {

	}

	public override string GetScreenName() {
		return "GuildMembers";
	}

	public override int GetNumPerPage() {
		return 5;
	}



	public override void ShowItem(GuildMember gm, int numShown) {
		int h = 100;
		GameObject parent = GetPageCont();
		int yVal = 250;
		yVal -= (h * numShown);

		
		if (gm == null) {
			return;
		}

		// A GuildId of 0 puts a not-a-member message in ErrorText and draws nothing for that row.
		// It also leaves guild.Id unchanged.
		if (gm.GuildId == 0) {
			SetText("ErrorText", "You are not a member of this guild");
			return;		
		}

		guild.Id = gm.GuildId;

		GameObject obj = null;
		UIFactory fact = new UIFactory();

		Domain.Vhorse.VhorseGameData gd = gs.data as Domain.Vhorse.VhorseGameData;

		string n = string.Empty;
		string zoneName = string.Empty;




		obj = fact.Create(gs,"Button",parent,
		                  "ViewFriend"+gm.UserId, new Rect(-225,yVal,40,40),string.Empty,
		                  " VhorseFriendsButtonHandler","ButtonMarket");


		obj = fact.Create(gs,"Label",parent,
		                  "buddy"+gm.Id, new Rect(-200,yVal,480,30),"#"+ gm.UserId+" "+gm.Name + " Rank "+gm.Tier + " " + gm.TierName,string.Empty,"left");

		// Tier 1 rows get only the view button and label. On other rows the current user's own
		// entry can be removed but not promoted.
		if (gm.Tier != 1) {

			if (gm.UserId != gs.user.DatabaseId) {
				obj = fact.Create(gs,"Button",parent,
				                  "PromoteMember"+gm.UserId, new Rect(-185,yVal - 35,150,30),"Promote"," VhorseGuildMembersButtonHandler","ButtonNormal");
			}

			obj = fact.Create(gs,"Button",parent,
			                  "RemoveMember"+gm.UserId, new Rect(105,yVal - 35,30,30),string.Empty,"VhorseGuildMembersButtonHandler","ButtonNo");
			
			obj = fact.Create(gs,"Label",parent,
			                  "declinelabel"+gm.Id, new Rect(130,yVal-35,100,30), "Remove Member",string.Empty,"left", Color.red);

		}
		if (obj == null) {
			return;
		}
	}

}
