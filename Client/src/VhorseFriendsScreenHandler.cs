/*
 * Lays out one row of the friends list per call, five rows per page, with numShown choosing the
 * row's vertical slot. Each row gets a view button, a label with the buddy's id, name and last
 * location, a visit button, and a remove button beside a red label. Button names end in an id
 * (buddy id, Id or zone id) so each click can be told apart by name.
 */
using UnityEngine;
using Services;
using Common;
using Domain;

public class VhorseFriendsScreenHandler : TypePageScreenHandler<Buddy>{

	// Use this for initialization
	public VhorseFriendsScreenHandler() {

	}

	public override string GetScreenName() {
		return "Friends";
	}

	public override int GetNumPerPage() {
		return 5;
	}



	public override void ShowItem(Buddy buddy, int numShown) {
		int h = 100;
		GameObject parent = GetPageCont();
		int yVal = 250;
		// Rows are 100 units apart from 250 down: numShown 0 sits at 250 and numShown 2 at 50,
		// with the second line of controls 35 lower.
		yVal -= (h * numShown);



		if (buddy == null) {
			return;
		}

		GameObject obj = null;
		UIFactory fact = new UIFactory();

		Domain.Vhorse.VhorseGameData gd = gs.data as Domain.Vhorse.VhorseGameData;

		string n = string.Empty;
		string zoneName = string.Empty;
		// A ZoneId below 800 is shown as a zone, named from the world's zone stub when gs.world is
		// loaded and by number otherwise; any other ZoneId reads "At Ranch".
		if (buddy.ZoneId < 800) {
			if (gs.world == null) {
				zoneName = "In Zone ID #" + buddy.ZoneId;
			} else {
				Domain.Rpg.ZoneStub stub = gs.world.GetZoneStub(buddy.ZoneId);
				zoneName = stub.Name;
			}
		} else {
			zoneName = "At Ranch";
		}


		string buddyStr = "#"+buddy.BuddyId+ " " + buddy.BuddyName + " Last " + zoneName; 

		obj = fact.Create(gs, "Button", parent, "ViewFriend"+buddy.BuddyId, new Rect(-225, yVal, 40, 40), string.Empty, " VhorseFriendsButtonHandler", "ButtonMarket");


		obj = fact.Create(gs,"Label",parent,
		                  "buddy"+buddy.Id, new Rect(-200,yVal,480,30),buddyStr,string.Empty,"left");


		// The same 800 threshold picks the visit button, so its name carries the zone id for zones
		// but the buddy id for the ranch.
		if (buddy.ZoneId < 800) {
			obj = fact.Create(gs, "Button", parent, "VisitFriend" + buddy.ZoneId, new Rect(-185, yVal - 35, 150, 30), "Visit Zone", " VhorseFriendsButtonHandler", "ButtonNormal");
		} else {
			obj = fact.Create(gs, "Button", parent, "VisitRanch" + buddy.BuddyId, new Rect(-185, yVal - 35, 150, 30), "Visit Ranch", " VhorseFriendsButtonHandler", "ButtonNormal");

		}
		obj = fact.Create(gs,"Button",parent,
		                  "RemoveFriend"+buddy.Id, new Rect(105, yVal - 35,30,30),string.Empty,"VhorseFriendsButtonHandler","ButtonNo");

		obj = fact.Create(gs,"Label", parent,
		                  "declinelabel" + buddy.Id, new Rect(130,yVal-35,100,30), "Remove Friend",string.Empty,"left", Color.red);


		if (obj == null) {
			return;
		}
	}

}
