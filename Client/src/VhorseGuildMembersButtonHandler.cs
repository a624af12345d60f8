/*
 * Turns Remove and Promote clicks on the guild members screen into RemoveGuildMember or
 * PromoteGuildMember commands. The user id follows a fixed prefix in the button name. The guild id
 * comes from the members screen handler's guild field. The UIRootGuildMembers root is cached in
 * parent after the first lookup.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;
using Common;
using Domain;
using Services;
using Domain.Guilds;

public class VhorseGuildMembersButtonHandler : BaseBehaviour {
	private GameObject parent;

	// Use this for initialization
	public VhorseGuildMembersButtonHandler() {

	}



	protected override void InnerOnClick(string nm) {
		if (string.IsNullOrEmpty(nm)) {
			return;
		}

		if (parent == null) {
			parent = GameObjectUtils.FindSingleton("UIRootGuildMembers");
			if (parent == null) {
				return;
			}
		}

		VhorseGuildMembersScreenHandler handler = GameObjectUtils.GetComponentNamed<VhorseGuildMembersScreenHandler>(parent, string.Empty);
		
		IScreenService ser = (IScreenService)gs.fact.GetInstance<IScreenService>();

		Command cmd = null;
		ClientCommandService ccs = (ClientCommandService)gs.fact.GetInstance < ClientCommandService>();
		

		
		// "RemoveMember" is 12 characters, so "RemoveMember42" gives user id 42. "PromoteMember"
		// is 13 characters, so the name is cut again at that length below.
		string bn = nm.Substring (0, 12);
		
		if (bn == "RemoveMember") {
			long uid = int.Parse(nm.Remove(0,12));
		
			long gid = handler.guild.Id;
			
			cmd = new Command();
			cmd.Name = "RemoveGuildMember";
			cmd.SetVar("guildid", gid.ToString() );
			cmd.SetVar("userid", uid.ToString() );
			ccs.GetData(gs, cmd, false);

			return;
		}



		bn = nm.Substring (0, 13);
		
		if (bn == "PromoteMember") {
			long uid = int.Parse(nm.Remove(0,13));
			
			long gid = handler.guild.Id;

			cmd = new Command();
			cmd.Name = "PromoteGuildMember";
			cmd.SetVar("guildid", gid.ToString() );
			cmd.SetVar("userid", uid.ToString() );
			ccs.GetData(gs, cmd, false);
			return;
		}



	}
	

	
}
