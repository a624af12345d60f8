/*
 * Loads, caches and saves worlds of type W through the repository factory, and answers commands
 * that fetch a world alone, a world with its zone list, or a world with one zone and its maps.
 * GetWorld sits in front of LoadWorld: it tries the game state's current world first, then a cache
 * entry no older than WorldReloadMinutes, and only then storage. Zone bounds and zone locations
 * travel as newline-separated text whose first line is the world id. Client zone moves are staged,
 * and OneMoveClientToZone starts them by sending LoadWorldAndZone.
 */
using Domain;
using Domain.Rpg;
using Services.Pelnevik;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Services.Rpg
{
    /// <summary>
    /// W is the concrete world type kept in the repository; LoadWorld and SaveWorld read and write
    /// W, while the public methods hand out the base World.
    /// </summary>
    public class BaseWorldService<W> : IWorldService
        where W : World
    {
        /// <summary>
        /// Cached worlds (world id, world)
        /// </summary>
        protected IDictionary<int, WorldContainer> _cachedWorlds;
        /// <summary>
        /// Guards every read and write of _cachedWorlds, including the lazy creation in GetWorld
        /// and the reset in ClearWorlds.
        /// </summary>
        protected object WorldCacheLock = new object();
        /// <summary>
        /// Age limit for a cache entry: a world whose LastLoadTime is 14 minutes old is served from
        /// the cache, and one that is 16 minutes old is dropped and read again.
        /// </summary>
        public const float WorldReloadMinutes = 15;

        /// <summary>
        /// Does nothing here; derived classes may override it.
        /// </summary>
        public virtual void Update(GameState gs, int worldId)
        {
        }

        public void ClearWorlds(GameState gs)
        {
            lock (WorldCacheLock)
            {
                // Dropping the whole dictionary makes the next GetWorld create a new one and read
                // every world from storage again.
                _cachedWorlds = null;
            }
        }

        public World GetWorld(GameState gs, int worldId)
        {
            // A missing part of the game state, or a world id below 1, yields null before the
            // cache is touched.
            if (gs == null || gs.repoFact == null
                || gs.fact == null || gs.settings == null || worldId < 1)
            {
                return null;
            }
            // The world already held by this game state is returned without taking the lock and
            // without any age check.
            if (gs.world != null && gs.world.Id == worldId)
            {
                return gs.world;
            }
            WorldContainer cont = null;
            // The storage read below also happens inside this lock, so concurrent callers wait for
            // a single load instead of loading the same world twice.
            lock (WorldCacheLock)
            {
                if (_cachedWorlds == null)
                    _cachedWorlds = new Dictionary<int, WorldContainer>();

                if (_cachedWorlds.ContainsKey(worldId))
                {
                    cont = _cachedWorlds[worldId];
                    // An entry is fresh when it holds a world and its LastLoadTime lies no more
                    // than WorldReloadMinutes in the past; anything else is removed and loaded
                    // again below.
                    if (cont.world != null && cont.LastLoadTime >= DateTime.UtcNow.AddMinutes(-WorldReloadMinutes))
                    {
                        return cont.world;
                    }
                    else
                    {
                        _cachedWorlds.Remove(worldId);
                    }
                }
                cont = new WorldContainer();
                cont.world = this.LoadWorld(gs, worldId);
                // A failed load is not cached, so the next call for this id tries storage again.
                if (cont.world == null)
                {
                    return null;
                }
                else
                {
                    _cachedWorlds[worldId] = cont;
                }
                return cont.world;
            }
        }

        /// <summary>
        /// Reads storage directly and bypasses the cache; the key is "World" followed by the id, so
        /// world 3 is read as "World3", and a stored object that is not a W comes back as null.
        /// </summary>
        public World LoadWorld(GameState gs, int worldId)
        {
            if (gs == null || gs.repoFact == null || worldId < 1)
            {
                return null;
            }
            IRepository<W> repo = gs.repoFact.SpecificFind<W>(RepositoryCategory.Optional);
            W world = repo.Load("World" + worldId) as W;

            return world;
        }

        public bool SaveWorld(GameState gs, World w)
        {
            if (gs == null || gs.repoFact == null || w == null)
            {
                return false;
            }
            IRepository<W> repo = gs.repoFact.SpecificFind<W>(RepositoryCategory.Optional);
            // Only a W can be saved; a World of another runtime type returns false without
            // writing.
            W world = w as W;
            if (world == null)
            {
                return false;
            }
            // The save time is stamped before writing so the stored copy carries it, and the key
            // matches the one LoadWorld reads.
            world.LastSaveTime = DateTime.UtcNow;
            return repo.Save(world, "World" + w.Id);
        }

        /// <summary>
        /// The zone id and room id are not looked up here; they are only echoed in Msg with a space
        /// between them, so zone 12 and room "S" give "12 S".
        /// </summary>
        public Result LoadWorldComm(GameState gs, Command comm)
        {
            if (Common.Params.Bad(gs, comm))
            {
                return Common.Params.Failure(gs, comm);
            }
            int worldId = comm.GetInt("worldid");
            int zoneId = comm.GetInt("zoneid");
            string roomId = comm.GetVar("roomid");
            var world = GetWorld(gs, worldId);
            if (world == null)
            {
                return new Result() { Ok = false };
            }
            return new Result()
            {
                Ok = true,
                Msg = zoneId.ToString() + " " + roomId,
                Data = world
            };
        }

        /// <summary>
        /// Derived services override this so LoadWorldAndZoneComm fills and returns their own data
        /// type.
        /// </summary>
        public virtual WorldAndZoneData CreateWorldAndZoneData()
        {
            return new WorldAndZoneData();
        }

        /// <summary>
        /// Returns the world together with its whole zone list, and fails when the zone service
        /// finds no zones, even if the world itself exists.
        /// </summary>
        public virtual Result LoadFullWorldComm(GameState gs, Command comm)
        {
            if (gs == null || gs.fact == null || comm == null)
            {
                return new Result("Can't load full world", false);
            }
            int worldId = comm.GetInt("worldid");
            var world = GetWorld(gs, worldId);
            if (world == null)
            {
                return new Result("Couldn't find world: " + comm.GetVar("worldid"), false);
            }
            var zoneService = gs.fact.GetInstance<IZoneService>();
            var zones = zoneService.LoadZoneList(gs, worldId);
            if (zones == null || zones.Data == null || zones.Data.Count < 1)
            {
                return new Result("World didn't have any zones", false);
            }

            foreach (var zone in zones.Data)
            {
                // Only logs zones whose bounds span some length on either axis; the zones are
                // passed on unchanged either way.
                if (zone.XMin < zone.XMax ||
                    zone.YMin < zone.YMax)
                {
                    gs.Log("Found filled zone");
                }
            }
            var data = new WorldFullData()
            {
                WorldData = world,
                Zones = zones,
            };
            return new Result()
            {
                Ok = true,
                Data = data
            };
        }

        /// <summary>
        /// Server side of OneMoveClientToZone, reading the same variable names that method sets.
        /// World and zone are both checked before any character field changes, so a bad id leaves
        /// the character's position untouched.
        /// </summary>
        public virtual Result LoadWorldAndZoneComm(GameState gs, Command comm)
        {
            if (gs == null || gs.fact == null || comm == null)
            {
                return new Result("Missing core data to load world", false);
            }
            int worldId = comm.GetInt("worldid");
            int zoneId = comm.GetInt("zoneid");
            string roomId = comm.GetVar("roomid");
            string entrance = comm.GetVar("entrance");
            string enterZoneData = comm.GetVar("enterzonedata");
            string mapIds = comm.GetVar("mapids");
            // In case the client has retrieved a new char id
            // (This is how they set themselves as prime)
            string charid = comm.GetVar("charid");
            var world = GetWorld(gs, worldId);
            if (world == null)
            {
                return new Result()
                {
                    Ok = false,
                    Msg = "Couldn't find world."
                };
            }
            // An empty map list falls back to one default map id, so the map-loading branch below
            // always runs.
            if (string.IsNullOrEmpty(mapIds))
            {
                mapIds = "TestMap";
            }
            var zoneService = gs.fact.GetInstance<IZoneService>();
            var zone = zoneService.GetZone(gs, worldId, zoneId);
            if (zone == null)
            {
                return new Result()
                {
                    Ok = false,
                    Msg = "Couldn't find zone in this world."
                };
            }

            // Use a derived class to be able to return any child class
            WorldAndZoneData data = CreateWorldAndZoneData();
            if (string.IsNullOrEmpty(roomId))
            {
                roomId = "S"; // south, the default entrance for zones
            }
            data.WorldData = world;
            data.ZoneData = zone;
            data.RoomId = roomId;
            data.Entrance = entrance;
            data.EnterZoneData = enterZoneData;
            data.charid = charid;
            if (!string.IsNullOrEmpty(mapIds))
            {
                var mapService = gs.fact.GetInstance<MapService>();
                // Map ids are separated by spaces, so "A B" loads two maps; an id whose load
                // returns null is skipped instead of failing the result.
                var mapIdList = mapIds.Split(' ');
                if (data.Maps == null)
                    data.Maps = new List<Map>();
                foreach (var mid in mapIdList)
                {
                    // For performance sake, might be better to send a single map.
                    var map = mapService.Load(gs, mid);
                    if (map != null)
                    {
                        data.Maps.Add(map);
                    }
                }
            }
            var chRpg = gs.ch as RpgCharacter;
            // Only an RpgCharacter gets its position recorded and saved; any other character still
            // receives the data.
            if (chRpg != null)
            {
                chRpg.WorldId = worldId;
                chRpg.ZoneId = zoneId;
                // Zones numbered 2000 and up leave RegularZoneId alone, so entering zone 2005 from
                // zone 12 keeps 12 as the regular zone.
                if (zoneId < 2000)
                {
                    chRpg.RegularZoneId = zoneId;
                }
                chRpg.ZoneEntrance = entrance;
                chRpg.EnterZoneData = enterZoneData;
                var charService = gs.fact.GetInstance<PelnevikCharacterService>();
                if (charService != null)
                {
                    // SaveCharacterAppearance takes only the game state, so the updated character
                    // must sit in gs.ch when it runs.
                    gs.ch = chRpg;
                    charService.SaveCharacterAppearance(gs);
                }
            }

            return new Result()
            {
                Ok = true,
                Name = "LoadWorldAndZone",
                Data = data
            };

        }

        /// <summary>
        /// Copies every public property of the stub's runtime type onto the world by property name,
        /// reading and writing through ReflectionService.
        /// </summary>
        public void CopyDataFromStubtoWorld(GameState gs, WorldStub ws, World w)
        {
            if (gs == null || gs.fact == null ||
                ws == null || w == null)
            {
                return;
            }
            var reflection = gs.fact.GetInstance<ReflectionService>();
            var t = ws.GetType();
            foreach (var prop in t.GetProperties())
            {
                reflection.SetObjectValue(w, prop.Name, reflection.GetObjectValue(ws, prop.Name));
            }
        }

        /// <summary>
        /// First stage of a client zone move, skipped entirely on a server. When the client already
        /// holds this world and zone it goes straight to the second stage; otherwise it records the
        /// target on the character, sends LoadWorldAndZone and shows the loading screen.
        /// </summary>
        public virtual void OneMoveClientToZone(GameState gs,
             int worldId, int zoneId, string roomId = "", string entrance = "",
             string enterZoneData = "", string charid = "")
        {
            if (gs == null || gs.fact == null || gs.IsServer)
            {
                return;
            }
            if (string.IsNullOrEmpty(roomId))
            {
                // An empty room id becomes "Zone" plus the zone id, so zone 7 gives "Zone7".
                roomId = "Zone" + zoneId;
            }

            // Already in this world and zone
            if (gs.world != null && gs.world.Id == worldId &&
                 gs.zone != null && gs.zone.Id == zoneId &&
                 gs.zone.WorldId == worldId)
            {
                // On this path the enterZoneData argument is not forwarded; an empty string and no
                // preloaded data are passed instead.
                TwoMoveClientToZone(gs, worldId, zoneId, roomId, entrance,
                  "", null, charid);
                return;
            }

            string mapIds = "";
            var cmdService = gs.fact.GetInstance<ClientCommandService>();
            var cmd = new Command();
            cmd.Name = "LoadWorldAndZone";
            var chRpg = gs.ch as RpgCharacter;
            // Same position bookkeeping as LoadWorldAndZoneComm, including the 2000 rule for
            // RegularZoneId, so the local character matches what the server stores.
            if (chRpg != null)
            {
                chRpg.WorldId = worldId;
                chRpg.ZoneId = zoneId;
                if (zoneId < 2000)
                {
                    chRpg.RegularZoneId = zoneId;
                }
                chRpg.ZoneEntrance = entrance;
                chRpg.EnterZoneData = enterZoneData;
            }
            // Map ids are sent only when the room id equals the user's id, and then it is the
            // character's current map id; otherwise the list stays empty and the server uses its
            // default map.
            if (roomId == gs.user.Id)
            {
                if (gs.ch != null && gs.ch.Maps != null)
                {
                    mapIds = gs.ch.Maps.CurrId;
                }
            }
            cmd.SetVar("worldid", worldId.ToString());
            cmd.SetVar("zoneid", zoneId.ToString());
            cmd.SetVar("roomid", roomId);
            cmd.SetVar("entrance", entrance.ToString());
            cmd.SetVar("enterzonedata", enterZoneData);
            cmd.SetVar("mapids", mapIds);
            // In case the client has retrieved a new char id
            // (This is how they set themselves as prime)
            cmd.SetVar("charid", charid);
            // Instead of loading the world and info by using a message,
            // we could batch the client commands and instead use
            // gs.rs.Add
            cmdService.GetData(gs, cmd, false);
            // Every open screen is removed and the loading screen shown right after the request is
            // sent.
            var screenService = gs.fact.GetInstance<IScreenService>();
            screenService.RemoveAllScreens(gs, true);
            screenService.ShowScreen(gs, "Loading", true);
        }

        // This is called after you've done 1 move client, then 2 move client.
        // Can't be in here because it refers to objects in the core
        // namespace
        public virtual void TwoMoveClientToZone(GameState gs,
            int worldId, int zoneId, string roomId = "", string entrance = "",
            string enterZoneData = "", WorldAndZoneData wdata = null,
            string charid = "")
        {
        }

        // This is called after you've done 2 move client to zone 
        public virtual void ThreeMoveClientToZone(GameState gs,
            string entrance = "")
        {
        }

        // This is called after you've loaded the zone
        public virtual void ClientGetZoneState(GameState gs)
        {
        }

        /// <summary>
        /// Does nothing here; derived classes may override it to act on the WorldFullData that
        /// LoadFullWorldComm returns.
        /// </summary>
        public virtual void MoveClientToWorld(GameState gs, WorldFullData data)
        {
        }

        /// <summary>
        /// Applies uploaded bounds text, in the format GetBoundsStringFromWorld writes, to the
        /// stored world's zone stubs, copies those bounds onto the matching zones in the zone list,
        /// and then saves both.
        /// </summary>
        public Result UpdateZoneBoundsComm(GameState gs, Command comm)
        {
            if (gs == null || gs.ch == null || gs.user == null || comm.Data == null)
            {
                return new Result("Missing needed data", false);
            }
            // The world is read fresh from storage rather than taken from the cache, so the parsed
            // bounds land on that copy only.
            World world = GetZoneBoundsFromString(gs, comm.Data.ToString());
            if (world == null)
            {
                return new Result("No world was uploaded", false);
            }
            IZoneService zoneService = gs.fact.GetInstance<IZoneService>();
            var zones = zoneService.LoadZoneList(gs, world.Id);
            if (zones != null && zones.Data != null &&
                world.Zones != null)
            {
                foreach (var stub in world.Zones)
                {
                    // Stubs whose zone id has no match in the list are ignored.
                    var zone = zones.Data.FirstOrDefault(x => x.Id == stub.ZoneId);
                    if (zone != null)
                    {
                        zone.XMin = stub.XMin;
                        zone.YMin = stub.YMin;
                        zone.XMax = stub.XMax;
                        zone.YMax = stub.YMax;
                    }
                }
            }
            // Game data is fully refreshed before saving, and refreshed again only when a save
            // fails.
            var gameDataService = gs.fact.GetInstance<IGameDataService>();
            gameDataService.FullRefreshGameData(gs);
            // The zone list is saved only when the world save succeeds, because && stops at the
            // first false.
            if (SaveWorld(gs, world) &&
                zoneService.SaveZoneList(gs, zones))
            {
                return new Result() { Ok = true };
            }
            gameDataService.FullRefreshGameData(gs);
            return new Result("Failed to save world and/or zone list", false);
        }

        /// <summary>
        /// Replaces every zone's locations with the uploaded text, in the format
        /// GetZoneLocationsFromString reads, and saves the zone list, refreshing game data both
        /// before and after the save whatever its outcome.
        /// </summary>
        public Result UpdateZoneLocationsComm(GameState gs, Command comm)
        {
            if (gs == null || gs.ch == null || gs.user == null || comm.Data == null)
            {
                return new Result("Missing needed data", false);
            }
            var zones = GetZoneLocationsFromString(gs, comm.Data.ToString());
            if (zones == null || zones.Data == null)
            {
                return new Result("No locations were uploaded", false);
            }
            var gameDataService = gs.fact.GetInstance<IGameDataService>();
            gameDataService.FullRefreshGameData(gs);
            var zoneService = gs.fact.GetInstance<IZoneService>();
            var rv = zoneService.SaveZoneList(gs, zones);
            gameDataService.FullRefreshGameData(gs);
            if (rv)
            {
                return new Result() { Ok = true };
            }
            return new Result("Failed to save world and/or zone list", false);
        }

        /// <summary>
        /// Writes the world id on the first line, then one "zoneId xMin yMin xMax yMax" line for
        /// each zone stub with positive width and height, such as "4 0 0 10 20".
        /// </summary>
        public string GetBoundsStringFromWorld(GameState gs, World world)
        {
            if (gs == null || world == null)
            {
                return "";
            }
            StringBuilder sb = new StringBuilder();
            sb.Append(world.Id + "\n");
            if (world.Zones != null)
            {
                foreach (var zs in world.Zones)
                {
                    if (zs.XMin < zs.XMax && zs.YMin < zs.YMax)
                    {
                        sb.Append(zs.ZoneId + " " + zs.XMin + " " + zs.YMin + " " +
                          zs.XMax + " " + zs.YMax + "\n");
                    }
                    // Besides building the text, this copies every stub's bounds, empty ones
                    // included, onto the matching zone in gs.zoneList.
                    if (gs.zoneList != null && gs.zoneList.Data != null)
                    {
                        var zone = gs.zoneList.Data.FirstOrDefault(x => x.Id == zs.ZoneId);
                        if (zone != null)
                        {
                            zone.XMin = zs.XMin;
                            zone.XMax = zs.XMax;
                            zone.YMin = zs.YMin;
                            zone.YMax = zs.YMax;
                        }
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Reverse of GetBoundsStringFromWorld: the first line picks the world, which is read from
        /// storage, and each later line with at least five space-separated values sets that zone
        /// stub's bounds.
        /// </summary>
        public World GetZoneBoundsFromString(GameState gs, string s)
        {
            if (gs == null || s == null)
            {
                return null;
            }

            int worldId = -1;
            string[] lines = s.Split('\n');
            if (lines.Length < 1)
            {
                return null;
            }
            // An unparsable first line leaves worldId at 0, which LoadWorld rejects, so the method
            // returns null.
            int.TryParse(lines[0], out worldId);
            World world = LoadWorld(gs, worldId);
            if (world == null)
            {
                return null;
            }
            // A world with no zone stubs is returned unchanged, and the remaining lines are
            // ignored.
            if (world.Zones == null)
            {
                return world;
            }
            for (int i = 1; i < lines.Length; i++)
            {
                var line = lines[i];
                string[] vals = line.Split(' ');
                if (vals.Length < 5)
                    continue;
                int zoneId = -1;
                int xMin = 0;
                int yMin = 0;
                int xMax = 0;
                int yMax = 0;
                // A value that fails to parse becomes 0, so the line "4 x 0 10 20" sets xMin to 0.
                int.TryParse(vals[0], out zoneId);
                int.TryParse(vals[1], out xMin);
                int.TryParse(vals[2], out yMin);
                int.TryParse(vals[3], out xMax);
                int.TryParse(vals[4], out yMax);
                var zone = world.GetZoneStub(zoneId);
                if (zone == null)
                {
                    continue;
                }
                // Lines that give no area are skipped; "4 10 0 10 20" keeps the old bounds because
                // xMin equals xMax, and lines naming an unknown zone are skipped as well.
                if (xMin >= xMax || yMin >= yMax)
                {
                    continue;
                }
                zone.XMin = xMin;
                zone.YMin = yMin;
                zone.XMax = xMax;
                zone.YMax = yMax;
            }
            return world;
        }

        /// <summary>
        /// Writes the current world id, then one "zoneId locId centerX centerY xSize ySize" line
        /// per location of every zone in gs.zoneList; zones with an id below 2 or with no location
        /// list are left out.
        /// </summary>
        public string GeLocationsStringFromWorld(GameState gs)
        {
            if (gs == null || gs.zoneList == null || gs.zoneList.Data == null ||
                gs.world == null)
            {
                return "";
            }
            var w = gs.world;
            var zones = gs.zoneList.Data;
            StringBuilder sb = new StringBuilder();
            sb.Append(w.Id + "\n");
            foreach (var z in zones)
            {
                if (z.Locations == null || z.Id < 2)
                {
                    continue;
                }
                foreach (var loc in z.Locations)
                {
                    sb.Append(z.Id + " " + loc.Id + " " + loc.CenterX + " " + loc.CenterY + " " +
                      loc.XSize + " " + loc.YSize + "\n");
                }
            }
            return sb.ToString();
        }

        // First line is the world id
        // Other lines: zone id, loc id, center x, center y, x size, y size
        public ZoneList GetZoneLocationsFromString(GameState gs, string s)
        {
            if (gs == null || s == null)
            {
                return null;
            }

            int worldId = -1;
            string[] lines = s.Split('\n');
            // At least two lines are needed, so text holding only a world id returns null instead
            // of clearing every location.
            if (lines.Length < 2)
            {
                return null;
            }
            int.TryParse(lines[0], out worldId);
            // The world is read only to confirm that the id exists; the zone list is then loaded
            // by that world's id.
            World world = LoadWorld(gs, worldId);
            if (world == null)
            {
                return null;
            }
            var zoneService = gs.fact.GetInstance<IZoneService>();
            var zones = zoneService.LoadZoneList(gs, world.Id);
            if (zones == null || zones.Data == null)
            {
                return null;
            }
            // Need to erase existing
            foreach (var z in zones.Data)
            {
                z.Locations = new List<Location>();
            }
            for (int i = 1; i < lines.Length; i++)
            {
                var line = lines[i];
                string[] vals = line.Split(' ');
                if (vals.Length < 6)
                    continue;
                int zoneId = -1;
                int locId = -1;
                int centerX = 0;
                int centerY = 0;
                int xSize = 0;
                int ySize = 0;
                // A failed parse sets the value to 0, not the -1 it started with, so a bad zone id
                // looks for zone 0.
                int.TryParse(vals[0], out zoneId);
                int.TryParse(vals[1], out locId);
                int.TryParse(vals[2], out centerX);
                int.TryParse(vals[3], out centerY);
                int.TryParse(vals[4], out xSize);
                int.TryParse(vals[5], out ySize);
                var zone = zones.Data.FirstOrDefault(x => x.Id == zoneId);
                if (zone == null)
                {
                    continue;
                }
                if (zone.Locations == null)
                {
                    zone.Locations = new List<Location>();
                }
                // When a location id repeats within one zone, only the last line for it survives,
                // because the earlier entry is removed before the new one is added.
                var loc = zone.Locations.FirstOrDefault(x => x.Id == locId);
                if (loc != null)
                {
                    zone.Locations.Remove(loc);
                }
                Location newLoc = new Location();
                newLoc.Id = locId;
                newLoc.ZoneId = zoneId;
                newLoc.CenterX = centerX;
                newLoc.CenterY = centerY;
                newLoc.XSize = xSize;
                newLoc.YSize = ySize;
                zone.Locations.Add(newLoc);
            }
            return zones;
        }
    }
}
