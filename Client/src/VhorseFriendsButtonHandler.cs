/*
 * Handles friends screen buttons by the clicked name's prefix: view a profile, visit a ranch,
 * visit a friend's zone or remove a friend, each using the id after the prefix.
 */
using Domain;
using Domain.Rpg;
using Domain.Vhorse;

public class VhorseFriendsButtonHandler:BaseBehaviour
{
	protected override void InnerOnClick(string nm)
	{

		// this is the singleton game state
		if (gs.fact == null) return;

		VhorseFriendsScreenHandler pnl = GameObjectUtils.FindInParents<VhorseFriendsScreenHandler>(gameObject);
		
		if (pnl == null) return;
		IScreenService screen = gs.fact.GetInstance<IScreenService>();

		string str;
		// View User Profile
		str = nm.Substring(0,10);
		if (str == "ViewFriend")
		{
			// user id
			int userid = int.Parse(nm.Remove(0,10));
			IUserDataService rs = gs.fact.GetInstance<IUserDataService>();
			rs.LoadFullUser(gs, userid, string.Empty);
			screen.SetText(gs, "Friends", "ErrorText", "Loading user...");
			return;
		}
		// view ranch stuff
		str = nm.Substring(0,10);
		if (str == "VisitRanch")
		{
			// user id
			int userid = int.Parse(nm.Remove(0,10));

            IWorldService worldserv = gs.fact.GetInstance<IWorldService>();
			VhorseCharacter ch = gs.ch as VhorseCharacter;

			// Visiting a ranch clears the current zone and records whose ranch it is on the
			// character before moving the client into the zone named Ranch plus the user id.
			gs.zone = null;
			ch.ZoneId = 10000;
			ch.VisitingRanchOfThisUserDatabaseId = userid;
			worldserv.OneMoveClientToZone(gs, ch.WorldId, ch.ZoneId, "Ranch" + userid, string.Empty, string.Empty, string.Empty);
			return;
		}		
		// Visit Buddy
		str = nm.Substring(0,11);
		if (str == "VisitFriend")
		{
			int buddyid = int.Parse(nm.Remove(0,11));
			// Only ids below 800 are used as a zone, and the NewGame screen opens only if the
			// player has loaded animals.
			if (buddyid < 800)
			{
				RpgCharacter ch = gs.ch as RpgCharacter;
				ch.ZoneId = buddyid;
				gs.ch = ch;
				if (gs.fullAnimals.Count > 0)
				{
					screen.ShowScreen(gs, "NewGame", true);
				}
			}
			return;
		}
		// Remove Buddy
		str = nm.Substring(0,12);
		if (str == "RemoveFriend")
		{
			int buddyid = int.Parse(nm.Remove(0,12));
			Services.ClientCommandService cs = gs.fact.GetInstance<Services.ClientCommandService>();
			Command cmd = new Command() { Name="RemoveBuddy" };
			cmd.SetVar("buddyid", buddyid.ToString());
			cs.GetData(gs, cmd, false);
			screen.SetText(gs, "Friends", "ErrorText", "Friend Removed");
            
			return;
		}
	}
}
