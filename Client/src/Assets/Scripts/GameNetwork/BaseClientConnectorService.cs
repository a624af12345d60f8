/*
 * Joins a game zone in one of two ways, and both need the GameState to be a UnityGameState.
 * LocalConnectToZone builds an in-process server with SetupLocalServer, gives it to
 * RealtimeClient, and sends LoadZoneData. ConnectToZone gives RealtimeClient a
 * CommandResultClient, builds a room id, and reads the host and port from settings. It then starts
 * a connection whose first command is a Connect string. The result and text handlers are static,
 * so they are cached once and shared by every instance.
 */
using System.Collections.Generic;
using Domain;
using Domain.ClientServer;

namespace Assets.Scripts.GameNetwork
{
    using System;

    public class BaseClientConnectorService<U, C, G, R> : IClientConnectorService
        where U: User, new() 
        where C: Character, new()
        where G : GameData, new()
        where R : ICommandResultRoom, new()
    {
        /// <summary>
        /// Set from RealtimeClient.OnGotResult on the first local connect and reused by all later
        /// ones.
        /// </summary>
        static ResultResponseHandler onGotResult;

        public virtual bool LocalConnectToZone(GameState gs, int worldId, int zoneId, string roomId, string entrance)
        {
            var ungameState = gs as UnityGameState;
            if (ungameState == null) return false;
            // Returns false with no side effects when the user, character or world is missing.
            if (gs.user == null || gs.ch == null || gs.world == null) return false;

            var sls = new SetupLocalServer();
            if (onGotResult == null) onGotResult = RealtimeClient.OnGotResult;
            var localZoneCommandClient = sls.Create<U, C, G, R>(ungameState, HashUtils.NewGuid(),
                new Dictionary<string, string>(), onGotResult, new UnityRepositoryFactory(), new UnityGameState(), worldId, zoneId, entrance);

            // The client must be registered before SendCommand so that LoadZoneData reaches the
            // local server just created.
            RealtimeClient.SetData(ungameState, localZoneCommandClient);

            var comm = new Command {Name = "LoadZoneData"};
            RealtimeClient.SendCommand(comm);
            return true;
        }



        static ResultResponseHandler onGotZoneResult;
        static ResponseHandler onGotText;

        public virtual bool ConnectToZone(GameState gs, int worldId, int zoneId, string roomId, string entrance)
        {
            if (gs == null) return false;
            // The "LocalUserId" user, a missing character and an empty room id all return false
            // with a message.
            if (gs.user == null || gs.user.Id == "LocalUserId" || String.IsNullOrEmpty(roomId) || gs.ch == null)
            {
                gs.Message("Local users cannot connect to remote servers.");
                return false;
            }

            var uggs = gs as UnityGameState;
            if (uggs == null) return false;
            var ccrc = new Services.ClientServer.CommandResultClient();

            RealtimeClient.SetData(uggs, ccrc);

            // For example, roomId "abc" with worldId 3 and zoneId 7 gives "abcw3z7".
            var fullRoomId = roomId + "w" + worldId + "z" + zoneId;
            gs.room = new R();
            gs.room.Id = fullRoomId;
            var firstCommand = "Connect " + gs.ch.Id + " " + fullRoomId + "  worldid "+ worldId + " zoneid "+ zoneId + " entrance " + entrance;

            // Settings keys are prefixed with the Env value, so Env "Dev" looks up
            // "DevRealtimeHost" and "DevRealtimePort".
            var environment = gs.settings.Find("Env");
            var host = gs.settings.Find(environment + "RealtimeHost");

            int port = 0;
            var hostPort = gs.settings.Find(environment + "RealtimePort");
            
            // A missing or non-numeric port leaves port at 0, which fails the check below.
            int.TryParse(hostPort, out port);

            if (String.IsNullOrEmpty(host) || port < 1)
            {
                gs.Message("The hostname or port couldn't be found  -- " + host + " -- " + port);
                return false;
            }

            // GameState.GS is set before the connection starts.
            GameState.GS = uggs;
            if (onGotZoneResult == null) onGotZoneResult = RealtimeClient.OnGotResult;
            if (onGotText == null) onGotText = RealtimeClient.TextHandler;
            ccrc.StartCommandResponse(host, port, gs.user.Id, firstCommand, onGotZoneResult, onGotText);

            return true;
        }

    }
}
