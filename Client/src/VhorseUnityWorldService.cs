/*
 * Moves the client into a world and then a zone in steps. MoveClientToWorld picks the character's
 * zone, or the first zone, and instantiates it. TwoMoveClientToZone checks that the loaded world
 * and zone match the request, sets visiting animals and the heightmap size, instantiates the zone,
 * and connects to the zone server. The static UsingRemoteServer flag chooses between a remote and
 * a local connection. ThreeMoveClientToZone needs a room already set and sends AddPlayerToZone
 * over the realtime client. On failure these steps return to the main menu with a message, or they
 * simply return.
 */
using Services.Vhorse;
using Domain;
using Services;
using Domain.Rpg;
using System;
using Domain.Vhorse;


	public class VhorseUnityWorldService: VhorseWorldService
	{
		/// <summary>
		/// Shared by every instance; while true, TwoMoveClientToZone uses ConnectToZone rather than
		/// LocalConnectToZone.
		/// </summary>
		public static bool UsingRemoteServer = true;
		public VhorseUnityWorldService():base()
		{
		}

		public override void Update(GameState gs, int worldId)
		{

		}

		public override void ClientGetZoneState(GameState gs)
		{

			if (gs == null || gs.fact == null || gs.ch == null || gs.user == null)
			{
				return;
			}

		    // The command carries no variables; the server has to know the player from the
		    // connection.
		    Command comm = new Command();
			comm.Name = "LoadZoneData";
			RealtimeClient.SendCommand(comm);
		}

		public override void MoveClientToWorld(GameState gs, WorldFullData data)
		{

			if (gs == null || gs.fact == null || gs.user == null || String.IsNullOrEmpty(gs.user.Id))
			{
				return;
			}

			IScreenService screenService = gs.fact.GetInstance<IScreenService>();

			// A missing world or an empty zone list clears all screens and shows the main menu
			// with a message instead of moving.
			if (gs.world ==null || gs.zoneList==null 
			    || gs.zoneList.Data == null || gs.zoneList.Data.Count<1)
			{
				screenService.RemoveAllScreens(gs,true);
				screenService.ShowScreen(gs,"MainMenu",true);
				gs.Message("The world was not loaded?");
				return;
			}

			IZoneGenService zserv = gs.fact.GetInstance<IZoneGenService>();


			RpgCharacter rch = gs.ch as RpgCharacter;

			if (rch == null)
			{
				return;
			}

			Zone z = null;

			foreach (Zone zone in gs.zoneList.Data) 
			{
				if (zone.Id==rch.ZoneId)
				{
					z = zone;
					break;
				}
			}



			// If the character's zone id is not in the list, the first zone is used and written
			// back. For example, ZoneId 5 with zones [3, 8] becomes 3.
			if (z==null)
			{


				z = gs.zoneList.Data[0];
				rch.ZoneId = z.Id;
			}

			gs.zone = z;

			zserv.InstantiateZone(gs,gs.world.Id,rch.ZoneId);



		}

		public override void TwoMoveClientToZone(GameState gs, int worldId,int zoneId, string roomId="", string entrance="", string enterZoneData="", Domain.Rpg.WorldAndZoneData wdata = null, string charid = "")
		{

			if (gs == null || gs.fact == null || gs.user == null || String.IsNullOrEmpty(gs.user.Id))
			{
				return;
			}


			// With no room id, the user's own id is used as the room.
			if (string.IsNullOrEmpty(roomId))
			{
				roomId = gs.user.Id;
			}

			IScreenService screenService = gs.fact.GetInstance<IScreenService>();

			if (gs.world ==null || gs.world.Id != worldId)
			{
				screenService.RemoveAllScreens(gs,true);
				screenService.ShowScreen(gs,"MainMenu",true);
				gs.Message("The world was not loaded?");
				return;
			}
			  
			// Cleared first so animals from the last zone don't remain when wdata is null or not
			// Vhorse data.
			gs.visitingAnimals = null;
			VhorseWorldAndZoneData vwdata;
			if (wdata!=null)
			{
			    vwdata= wdata as VhorseWorldAndZoneData;
				if (vwdata!=null)
				{
					gs.visitingAnimals=vwdata.VisitingAnimals;
				}
			}

		
			// Outside the world generation test the heightmap is fixed at 513. Otherwise the size
			// comes from the zone gen data, and if that data is not UnityZoneGenData the move
			// stops here without connecting.
			if (gs.zone != null && !UnityZoneGenService.WorldGenTest)
			{
				gs.zone.HeightMapSize = 513;
				
			}
			else if (gs.zone != null)
			{
				UnityZoneGenData ugzd = gs.zd as UnityZoneGenData;
				if (ugzd == null)
				{
					return;
				}
				gs.zone.HeightMapSize = ugzd.GetHeightmapSize(gs);

			}


			Zone z = gs.zone;

			// gs.zone must already be the requested zone of the loaded world; this method checks
			// it but does not look it up.
			if (z == null || gs.zone.Id != zoneId || gs.zone.WorldId != gs.world.Id)
			{
				screenService.RemoveAllScreens(gs,true);
				screenService.ShowScreen(gs,"MainMenu",true);
				gs.Message("That zone doesn't exist!");
				return;
			}

		

			gs.zone = z;
			IZoneGenService zserv = gs.fact.GetInstance<IZoneGenService>();

			zserv.InstantiateZone(gs,worldId,zoneId, charid);

			//we've got everything, now connect to the SERVER
			IClientConnectorService clientConn = gs.fact.GetInstance<IClientConnectorService>();
			if (clientConn != null)
			{
				
				if (UsingRemoteServer)
				{
					clientConn.ConnectToZone(gs,worldId,zoneId,roomId,entrance);
				}
				else
				{
					clientConn.LocalConnectToZone(gs,worldId,zoneId,roomId,entrance);
				}

				
			}


		}

		public override  void ThreeMoveClientToZone(GameState gs, string entranceIn = "")
		{
		   // gs.room is not set in this class, so this step only does anything once a room has
		   // been set on the game state.
		   if (gs == null || gs.zone == null || gs.world == null || gs.room == null)
			{
				return;
			}

		   Command comm = new Command();
		   comm.Name = "AddPlayerToZone";

			// An empty entrance is sent as it is.
			comm.SetVar("entrance",entranceIn);
			


			RealtimeClient.SendCommand(comm);

		}
	}
