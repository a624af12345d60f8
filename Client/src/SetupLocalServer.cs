/*
 * Builds an in-process game server and a client connected to it, for play without a network.
 * Create checks the client state gs and fills gs2 as the server's state from
 * DomainSerializer.MakeCopy results and new services. It then starts a UnityRoomManager over a
 * LocalServer and adds the player's character to a room. The returned
 * UnityLocalCommandResultClient is linked both ways: its Room and Conn point at the server side,
 * and the connection's ClientHandler delivers server responses to it. A null return means required
 * state was missing.
 */
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;
using Domain.Rpg;
using Domain;
using Domain.ClientServer;
using Common;
using Services;
using Services.ClientServer;

// Only handles one client/serve game 
public class SetupLocalServer
{
    public SetupLocalServer()
    {
    }

    public ICommandResultClient Create<U, C, G, R>(UnityGameState gs, string roomId, Dictionary<string, string> args
        , ResultResponseHandler handlerIn, IRepositoryFactory repoFactIn,
        UnityGameState gs2, int worldId, int zoneId, string entrance = "")
        where U : User, new()
        where C : Character, new()
        where G : GameData, new()
        where R : ICommandResultRoom, new()
    {
        // Missing core client state or handler returns null with no message; the world and zone
        // checks below report through gs.Message.
        if (gs == null || gs2 == null || gs.user == null || gs.ch == null || gs.settings == null
            || gs.fact == null || handlerIn == null)
            return null;

        // With no room id given, a new GUID is used, so the room created below always has an id.
        if (string.IsNullOrEmpty(roomId))
        {
            roomId = HashUtils.NewGuid();
        }

        if (gs.world == null)
        {
            gs.Message("No world so couldn't load zone!");
            return null;
        }

        if (gs.zone == null)
        {
            gs.Message("Invalid zone!");
            return null;
        }

        if (args == null)
        {
            args = new Dictionary<string, string>();
        }

        // World and zone ids replace any entries with the same keys that the caller passed in
        // args.
        args["worldid"] = gs.world.Id.ToString();
        args["zoneid"] = gs.zone.Id.ToString();

        string gamePrefix = gs.settings.Find("GamePrefix");
        string env = gs.settings.Find("Env");

        UnityLocalCommandResultClient crc = new UnityLocalCommandResultClient();

        crc.StartCommandResponse(string.Empty, 0, gs.user.Id, string.Empty, handlerIn, null);

        IStatService statService = gs.fact.GetInstance<IStatService>();
        // Stats are calculated before gs.ch is copied into gs2 below, so the server's character is
        // made from the updated stats.
        statService.CalcStats(gs, gs.ch as IMonster, true);

        // Cleared before the copy, so the server's character has no update commands from the
        // client.
        gs.ch.UpdateCommands = null;

        // The client state gets a new room of type R with the chosen id; the manager below is
        // asked for the room with that id.
        gs.room = new R();
        gs.room.Id = roomId;

        SetupService setup = new SetupService();

        gs2.data = DomainSerializer.MakeCopy(gs.data) as GameData;
        gs2.fact = new ObjectFactory();
        gs2.settings = new GameSettings();
        gs2.rs = new ResultSet();
        gs2.IsServer = true;
        gs2.repoFact = repoFactIn;

        gs2.user = DomainSerializer.MakeCopy(gs.user) as User;
        gs2.ch = DomainSerializer.MakeCopy(gs.ch) as Character;
        gs2.world = DomainSerializer.MakeCopy(gs.world) as World;
        gs2.zone = DomainSerializer.MakeCopy(gs.zone) as Zone;

        // Optional lists are copied only when present; otherwise gs2 keeps what it already had.
        if (gs.animals != null)
        {
            gs2.animals = DomainSerializer.MakeCopy(gs.animals) as IList<Domain.Vhorse.Animal>;
        }

        if (gs.fullAnimals != null)
        {
            gs2.fullAnimals = DomainSerializer.MakeCopy(gs.fullAnimals) as IList<Domain.Vhorse.AnimalFull>;
        }

        if (gs.visitingAnimals != null)
        {
            gs2.visitingAnimals = DomainSerializer.MakeCopy(gs.visitingAnimals) as List<Domain.Vhorse.Animal>;
        }

        if (gs.quests != null)
        {
            gs2.quests = DomainSerializer.MakeCopy(gs.quests) as CompletedQuestList;
        }

        // Server services are set up with the client's GamePrefix and Env settings.
        setup.SetupGame(gs2.fact, gs2.repoFact, gs2.settings, gamePrefix, env);
        gs2.SetInitObject(gs.GetInitObject());

        LocalBaseClientConnectionFactory lfact = new LocalBaseClientConnectionFactory();

        UnityRoomManager<R> rm = new UnityRoomManager<R>(lfact,gs);
        rm.Start(gs2, new LocalServer(), 100000, 1);
        // The player's character id joins roomId as a local client, with args carrying the world
        // and zone ids.
        IBaseConnection conn = rm.AddClient(gs.ch.Id, roomId, ConnectionType.LocalClient, args, null, "Connect", gs2);
        crc.Room = rm.GetRoom(roomId);
        crc._gs = gs;
        LocalBaseClientConnection lconn = conn as LocalBaseClientConnection;
        // If the connection is not a LocalBaseClientConnection, no handler is linked and Conn is
        // set to null.
        if (lconn != null)
        {
            lconn.ClientHandler = crc.HandleServerResponses;
        }

        crc.Conn = lconn;

        return crc;
    }
}
