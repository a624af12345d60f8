using System;
using System.Collections;
using Domain;
using Domain.Rpg;

/// <summary>
/// The world and zone the player moves into (Data: WorldAndZoneData) become the state's, and the
/// move goes on with its second step (build the zone, join its room). A failure ends the move:
/// once the Loading screen the move put up is there (a local player's answer comes before it),
/// the menu comes back with the reason.
/// </summary>
public class LoadWorldAndZoneHandler : IResultHandler, ISetupDictionary
{
	public object GetKey()
	{
		return "LoadWorldAndZone";
	}

	public bool HandleResult(GameState gs, Result res)
	{
		UnityGameState ugs = gs as UnityGameState;
		if (ugs == null || ugs.fact == null || res == null)
		{
			return false;
		}
		WorldAndZoneData data = res.Data as WorldAndZoneData;
		if (!res.Ok || data == null || data.WorldData == null || data.ZoneData == null)
		{
			string msg = String.IsNullOrEmpty(res.Msg) ? "The zone could not be loaded." : res.Msg;
			gs.fact.GetInstance<IZoneGenService>().ShowGenError(gs, msg);
			ugs.StartCoroutine(BackToMenu(gs, msg));
			return false;
		}
		gs.world = data.WorldData;
		gs.zone = data.ZoneData;
		if (data.Maps != null)
		{
			gs.mapList = data.Maps;
		}
		IWorldService worldService = gs.fact.GetInstance<IWorldService>();
		worldService.TwoMoveClientToZone(gs, gs.world.Id, gs.zone.Id, data.RoomId, data.Entrance, data.EnterZoneData, data, data.charid);
		return true;
	}

	private IEnumerator BackToMenu(GameState gs, string msg)
	{
		yield return null;
		IScreenService ss = gs.fact.GetInstance<IScreenService>();
		ss.RemoveAllScreens(gs, true);
		ss.ShowScreen(gs, "MainMenu", true);
		gs.Message(msg);
	}
}
