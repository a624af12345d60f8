/*
 * Turns Accept and Decline clicks on the guild applications screen into AdmitGuildMember or
 * DenyGuildAdmission commands. The applicant's user id follows a fixed prefix in the button name.
 * The guild id comes from the applications screen handler's guild field, which its ShowItem fills
 * in. The UIRootGuildApplications root is looked up on the first click and kept in parent.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;
using Common;
using Domain;
using Services;
using Domain.Guilds;

public class VhorseGuildApplicationsButtonHandler : BaseBehaviour {
	private GameObject parent;

	// Use this for initialization
	public VhorseGuildApplicationsButtonHandler() {

	}



	protected override void InnerOnClick(string nm) {
		if (string.IsNullOrEmpty(nm)) {
			return;
		}

		if (parent == null) {
			parent = GameObjectUtils.FindSingleton("UIRootGuildApplications");
			if (parent == null) {
				return;
			}
		}
		VhorseGuildApplicationsScreenHandler handler = GameObjectUtils.GetComponentNamed<VhorseGuildApplicationsScreenHandler>(parent, string.Empty);
		
		IScreenService ser = (IScreenService)gs.fact.GetInstance<IScreenService>();

		Command cmd = null;
		ClientCommandService ccs = (ClientCommandService)gs.fact.GetInstance < ClientCommandService>();
		

		
		// "AcceptMember" is 12 characters, so for "AcceptMember42" the prefix matches and
		// Remove(0,12) leaves "42".
		string bn = nm.Substring (0, 12);
		
		if (bn == "AcceptMember") {
			long uid = int.Parse(nm.Remove(0,12));

			long gid = handler.guild.Id;
			
			cmd = new Command();
			cmd.Name = "AdmitGuildMember";
			cmd.SetVar("guildid", gid.ToString() );
			cmd.SetVar("userid", uid.ToString() );
			ccs.GetData(gs, cmd, false);

			return;
		}



		// "DeclineMember" is 13 characters, so the name is cut again at that length before
		// comparing.
		bn = nm.Substring (0, 13);
		
		if (bn == "DeclineMember") {
			
			Debug.Log("here");

			long uid = int.Parse(nm.Remove(0,13));
			
			long gid = handler.guild.Id;
		
			cmd = new Command();
			cmd.Name = "DenyGuildAdmission";
			cmd.SetVar("guildid", gid.ToString() );
			cmd.SetVar("userid", uid.ToString() );
			ccs.GetData(gs, cmd, false);
			
			return;
		}



	}
	

	
}
