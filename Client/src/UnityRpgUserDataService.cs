/*
 * Client-side user data service: database load and save do nothing, and a full user load is
 * requested from the server with a LoadFullUser command.
 */
using Domain;
using Domain.Rpg;
using Services;
using Services.Rpg;
using UnityEngine;

public class UnityRpgUserDataService : RpgUserDataService
{
	public UnityRpgUserDataService()
	{
	}

	public override DataUser LoadDatabaseUser(GameState gs, long dbId)
	{
		return null;
	}

	public override bool SaveDatabaseUser(GameState gs, DataUser du)
	{
		return false;
	}

	public override DataUserFull LoadFullUser(GameState gs, long dbId, string charId = "")
	{
		// An Id below 1 returns null without sending anything; otherwise the command is sent and
		// null is still returned.
		if (gs == null || gs.fact == null || dbId < 1)
		{
			return null;
		}
		var cs = gs.fact.GetInstance<ClientCommandService>();
		var comm = new Command();
		comm.Name = "LoadFullUser";
		comm.SetVar("charid", charId);
		comm.SetVar("userid", dbId.ToString());
		cs.GetData(gs, comm);
		return null;
	}
}
