/*
 * Builds one row per guild application, four per page at 140 units apart, drawing only items that
 * are VhorseGuildApplication. Each row shows the applicant, an optional message line, and Accept
 * and Decline buttons whose names end in the applicant's user id, which
 * VhorseGuildApplicationsButtonHandler strips back off. The public guild field is where that
 * button handler reads the guild id.
 */
using UnityEngine;
using Services;
using Common;
using Domain;
using Domain.Guilds;
using Domain.Vhorse;

public class VhorseGuildApplicationsScreenHandler : TypePageScreenHandler<GuildApplication>{
	/// <summary>
	/// Each drawn row overwrites guild.Id with its application's GuildId, so the field holds the
	/// guild of the last row drawn.
	/// </summary>
	public Guild guild = new Guild();

	// Use this for initialization
	public VhorseGuildApplicationsScreenHandler() {

	}

	public override string GetScreenName() {
		return "GuildApplications";
	}

	public override int GetNumPerPage() {
		return 4;
	}



	public override void ShowItem(GuildApplication item, int pos) {
		VhorseGuildApplication app = item as VhorseGuildApplication;
		
		if(app == null) {
			return;
		}
		
		int h = 140;
		GameObject parent = GetPageCont();
		int yVal = 250;
		// For pos 1, yVal is 110. With a message, the message line sits at 75 and the buttons at
		// 40; without one, the buttons sit at 75.
		yVal -= (h * pos);
		
		guild.Id = app.GuildId;
		
		GameObject obj = null;
		UIFactory fact = new UIFactory();
		
		Domain.Vhorse.VhorseGameData gd = gs.data as Domain.Vhorse.VhorseGameData;
		
		
		obj = fact.Create(gs,"Button",parent,
		                  "ViewFriend"+app.UserId, new Rect(-225,yVal,40,40),string.Empty,
		                  " VhorseFriendsButtonHandler","ButtonMarket");

		obj = fact.Create(gs,"Label",parent,
										"buddy"+app.Id, new Rect(-200,yVal,480,30),"#"+app.UserId+" "+app.Name,string.Empty,"left");
		
		if(app.Message != string.Empty) {
			yVal -= 35;
			obj = fact.Create(gs,"Label",parent,
			                  "msglabel" + app.Id, new Rect(-200,yVal,500,30),app.Message,string.Empty,"left");
			
		}
		
		yVal -= 35;
		

		obj = fact.Create(gs,"Button",parent,"AcceptMember"+app.UserId, new Rect(-205,yVal,30,30),string.Empty,"VhorseGuildApplicationsButtonHandler","CheckMark");

		obj = fact.Create(gs,"Label",parent,
		                  "Acceptlabel" + app.Id, new Rect(-185,yVal,150,30), "Accept",string.Empty,"left", Color.green);
		
		
		obj = fact.Create(gs,"Button",parent,
		                  "DeclineMember" + app.UserId, new Rect(105,yVal,30,30),string.Empty,"VhorseGuildApplicationsButtonHandler","ButtonNo");
		
		obj = fact.Create(gs,"Label",parent,
		                  "declinelabel" + app.Id, new Rect(130,yVal,100,30), "Decline",string.Empty,"left", Color.red);
		
		
	}
	
}
