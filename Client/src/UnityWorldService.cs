/*
 * Moves the client between zones in three steps and talks to the server with realtime commands.
 * OneMoveClientToZone sends ExitZone and sets the static MovingToZone flag before the base step.
 * TwoMoveClientToZone checks the loaded world and zone, builds the zone and connects to it
 * remotely or locally. ThreeMoveClientToZone asks the server to add the player at an entrance.
 */
using Domain;
using Domain.Rpg;
using Services;
using Services.Rpg;

public class UnityWorldService : WorldService
{
    /// <summary>
    /// Chooses ConnectToZone over LocalConnectToZone in TwoMoveClientToZone.
    /// </summary>
    public static bool UsingRemoteServer = false;
	
	public UnityWorldService()
	{
	}

	public override void Update(GameState gs, int worldId)
	{
	}

	public override void ClientGetZoneState(GameState gs)
	{
		if (gs == null || gs.fact == null || gs.ch == null || gs.user == null)
            return;
		Command comm = new Command();
		comm.Name = "LoadZoneData";
		RealtimeClient.SendCommand(comm);
	}

	public override void OneMoveClientToZone(GameState gs, int worldId, int zoneId, string roomId, string entrance, string enterZoneData, string charid = "")
	{
		// While MovingToZone is set, further moves are ignored, so one zone move cannot start on
		// top of another.
		if (UnityZoneGenService.MovingToZone)
		{
			return;
		}
		Command comm = new Command();
		comm.Name = "ExitZone";
		RealtimeClient.SendCommand(comm);
		UnityZoneGenService.MovingToZone = true;
		base.OneMoveClientToZone(gs, worldId, zoneId, roomId, entrance, enterZoneData, charid);
	}

	public override void TwoMoveClientToZone(GameState gs, int worldId, int zoneId, string roomId = "", string entrance = "", string enterZoneData = "", WorldAndZoneData wdata = null, string charid = "")
	{
		if (gs == null || gs.fact == null || gs.user == null || string.IsNullOrEmpty(gs.user.Id))
		{
			return;
		}
		// An empty room Id defaults to the user's Id.
		if (string.IsNullOrEmpty(roomId))
		{
			roomId = gs.user.Id;
		}
		var ss = gs.fact.GetInstance<IScreenService>();
		if (gs.world == null || gs.world.Id != worldId)
		{
			ss.RemoveAllScreens(gs, true);
			ss.ShowScreen(gs, "MainMenu", true);
			gs.Message("The world was not loaded?");
			return;
		}
        // Outside world-gen test mode the height map size is fixed at 513; in test mode it comes
        // from UnityZoneGenData, and without one the method returns with no message.
        if(gs.zone != null && !UnityZoneGenService.WorldGenTest)
        {
            gs.zone.HeightMapSize = 513;
        }
        else if (gs.zone != null)
        {
            var uzd = gs.zd as UnityZoneGenData;
            if (uzd == null)
                return;
            gs.zone.HeightMapSize = uzd.GetHeightmapSize(gs);
        }
		var zd = gs.zone;
		// The zone must match both the requested zone Id and the loaded world; otherwise the
		// player is sent back to the main menu.
		if (zd == null || gs.zone.Id != zoneId || gs.zone.WorldId != gs.world.Id)
		{
			ss.RemoveAllScreens(gs, true);
			ss.ShowScreen(gs, "MainMenu", true);
			gs.Message("That zone doesn't exist!");
			return;
		}
		gs.zone = zd;
		var zgs = gs.fact.GetInstance<IZoneGenService>();
		zgs.InstantiateZone(gs, worldId, zoneId, charid);
		var connector = gs.fact.GetInstance<IClientConnectorService>();
		if (connector != null)
		{
            if(UsingRemoteServer)
			    connector.ConnectToZone(gs, worldId, zoneId, roomId, entrance);
		    else
                connector.LocalConnectToZone(gs, worldId, zoneId, roomId, entrance);
		}
	}

	public override void ThreeMoveClientToZone(GameState gs, string entranceIn = "")
	{
		if (gs == null || gs.zone == null || gs.world == null || gs.room == null)
		{
			return;
		}
		var zs = gs.fact.GetInstance<IZoneService>();
		// The move-to-zone data is prepared on the room before AddPlayerToZone is sent with the
		// same entrance.
		var mtzd = gs.room.SetupNewMoveToZoneData(gs, gs.ch as RpgCharacter, entranceIn);
		Command comm = new Command();
        comm.Name = "AddPlayerToZone";
        comm.SetVar("entrance", entranceIn);
		RealtimeClient.SendCommand(comm);
	}
}
