using System;
using System.Collections.Generic;
using Domain;
using Domain.Rpg;

namespace Services.Rpg
{
	/// <summary>
	/// Lays out a world from its stub: a square grid of zones, ZoneBlockSize terrain blocks each,
	/// with exits between neighbours, plus any extra zones the game adds. Grid zone ids start at 2
	/// (0 and 1 are extra zones). The world and its zone list are saved.
	/// </summary>
	public class WorldGenService : IWorldGenService, IService
	{
		public const int DefaultTerrainBlockCount = 8;
		public const int DefaultZoneBlockSize = 2;
		public const int FirstZoneId = 2;
		/// <summary>
		/// Half size, in heightmap cells, of the plot at the centre of each zone.
		/// </summary>
		public const int CenterPlotSize = 20;

		public virtual World GenerateWorld(GameState gs, WorldStub stub)
		{
			if (gs == null || gs.fact == null || stub == null || stub.Id < 1)
			{
				return null;
			}
			World world = new World();
			world.Id = stub.Id;
			world.Name = stub.Name;
			world.Seed = stub.Seed;
			world.TerrainBlockCount = stub.TerrainBlockCount > 0 ? stub.TerrainBlockCount : DefaultTerrainBlockCount;
			world.ZoneBlockSize = Math.Min(DefaultZoneBlockSize, world.TerrainBlockCount);

			MyRandom worldRand = new MyRandom(world.Seed);
			RpgGameData data = gs.data as RpgGameData;
			ZoneList zones = new ZoneList();
			zones.WorldId = world.Id;

			int perSide = Math.Max(1, world.TerrainBlockCount / world.ZoneBlockSize);
			int zoneCells = world.ZoneBlockSize * World.TerrainBlockCells;
			Zone[,] grid = new Zone[perSide, perSide];
			for (int gy = 0; gy < perSide; gy++)
			{
				for (int gx = 0; gx < perSide; gx++)
				{
					ZoneType ztype = PickZoneType(data, worldRand);
					Zone zone = CreateZone(world, FirstZoneId + gy * perSide + gx,
						ztype, world.Seed + worldRand.Next() % 100000000,
						gx * zoneCells, gy * zoneCells, zoneCells);
					SetLocationType(data, zone.Locations[0], worldRand);
					grid[gx, gy] = zone;
					zones.Data.Add(zone);
				}
			}
			AddExits(grid, perSide, worldRand);

			List<ExtraZoneGenData> extras = new List<ExtraZoneGenData>();
			AddExtraZonesToZoneGenList(gs, world, extras, worldRand);
			foreach (ExtraZoneGenData extra in extras)
			{
				if (extra == null || zones.GetZone(extra.ZoneId) != null)
				{
					continue;
				}
				ZoneType ztype = gs.data != null ? gs.data.Get<ZoneType>(extra.ZoneTypeId) : null;
				Zone zone = CreateZone(world, extra.ZoneId, ztype, world.Seed + extra.ExtraSeed,
					extra.X, extra.Y, zoneCells);
				zone.ZoneTypeId = extra.ZoneTypeId;
				zones.Data.Add(zone);
			}

			foreach (Zone zone in zones.Data)
			{
				world.Zones.Add(new ZoneStub()
				{
					ZoneId = zone.Id,
					Name = zone.Name,
					XMin = zone.XMin,
					YMin = zone.YMin,
					XMax = zone.XMax,
					YMax = zone.YMax,
				});
			}

			IWorldService ws = gs.fact.GetInstance<IWorldService>();
			IZoneService zs = gs.fact.GetInstance<IZoneService>();
			if (ws == null || zs == null || !ws.SaveWorld(gs, world) || !zs.SaveZoneList(gs, zones))
			{
				return null;
			}
			World prevWorld = gs.world;
			ZoneList prevZones = gs.zoneList;
			gs.world = world;
			gs.zoneList = zones;
			FixUpOtherData(gs);
			gs.world = prevWorld;
			gs.zoneList = prevZones;
			return world;
		}

		protected virtual ZoneType PickZoneType(RpgGameData data, MyRandom rand)
		{
			if (data == null || data.ZoneTypes == null || data.ZoneTypes.Count < 1)
			{
				return null;
			}
			return data.ZoneTypes[rand.Next() % data.ZoneTypes.Count];
		}

		protected virtual Zone CreateZone(World world, int zoneId, ZoneType ztype, int seed, int x, int y, int cells)
		{
			Zone zone = new Zone();
			zone.Id = zoneId;
			zone.WorldId = world.Id;
			zone.Seed = seed;
			zone.ZoneTypeId = ztype != null ? ztype.Id : 0;
			zone.Name = (ztype != null && !string.IsNullOrEmpty(ztype.Name) ? ztype.Name : "Zone") + " " + zoneId;
			zone.XMin = x;
			zone.YMin = y;
			zone.XMax = x + cells;
			zone.YMax = y + cells;
			if (ztype != null)
			{
				// The zone's own copies: the tree step rewrites the ids of its list.
				zone.TreeTypes = DomainSerializer.MakeCopy(ztype.TreeTypes) as List<ZoneTreeType>;
				zone.RockTypes = DomainSerializer.MakeCopy(ztype.RockTypes) as List<ZoneRockType>;
			}

			// A plot at the centre of the zone, in the zone's own heightmap cells.
			int center = ZoneGenService.DefaultZoneSize / 2;
			zone.Locations.Add(new Location()
			{
				Id = 1,
				ZoneId = zoneId,
				Name = zone.Name,
				Seed = (seed % 1000000) * 2,
				CenterX = center,
				CenterY = center,
				XSize = CenterPlotSize,
				YSize = CenterPlotSize,
			});
			return zone;
		}

		/// <summary>
		/// Makes the location one of the game's location types (a town, a camp), named after it
		/// and its zone.
		/// </summary>
		protected void SetLocationType(RpgGameData data, Location loc, MyRandom rand)
		{
			if (data == null || data.LocationTypes == null || data.LocationTypes.Count < 1)
			{
				return;
			}
			LocationType ltype = data.LocationTypes[rand.Next() % data.LocationTypes.Count];
			loc.LocationTypeId = ltype.Id;
			loc.Name = loc.Name + " " + ltype.Name;
		}

		/// <summary>
		/// Joins each zone to its neighbours: "e"/"w" along x, "n"/"s" along y. Both sides of a
		/// shared wall put the exit at the same point along it.
		/// </summary>
		protected void AddExits(Zone[,] grid, int perSide, MyRandom rand)
		{
			for (int gy = 0; gy < perSide; gy++)
			{
				for (int gx = 0; gx < perSide; gx++)
				{
					Zone zone = grid[gx, gy];
					if (gx + 1 < perSide)
					{
						Zone east = grid[gx + 1, gy];
						float along = MathUtils.FloatRange(0.3f, 0.7f, rand);
						zone.ZoneExits.Add(new ZoneExit() { ToZoneId = east.Id, ExitWall = "e", XPct = 1, YPct = along });
						east.ZoneExits.Add(new ZoneExit() { ToZoneId = zone.Id, ExitWall = "w", XPct = 0, YPct = along });
					}
					if (gy + 1 < perSide)
					{
						Zone north = grid[gx, gy + 1];
						float along = MathUtils.FloatRange(0.3f, 0.7f, rand);
						zone.ZoneExits.Add(new ZoneExit() { ToZoneId = north.Id, ExitWall = "n", XPct = along, YPct = 1 });
						north.ZoneExits.Add(new ZoneExit() { ToZoneId = zone.Id, ExitWall = "s", XPct = along, YPct = 0 });
					}
				}
			}
		}

		/// <summary>
		/// Zones a game adds outside the grid; here the ids below the grid's, which a new character
		/// can be sent to too.
		/// </summary>
		protected virtual void AddExtraZonesToZoneGenList(GameState gs, World world, List<ExtraZoneGenData> list, MyRandom worldRand)
		{
			for (int id = 0; id < FirstZoneId; id++)
			{
				ZoneType ztype = PickZoneType(gs.data as RpgGameData, worldRand);
				list.Add(new ExtraZoneGenData() { ZoneId = id, ZoneTypeId = ztype != null ? ztype.Id : 0, ExtraSeed = id + 1 });
			}
		}

		/// <summary>
		/// Lists the new world (gs.world) in the game data's world stubs when it is missing there.
		/// </summary>
		protected virtual void FixUpOtherData(GameState gs)
		{
			RpgGameData data = gs != null ? gs.data as RpgGameData : null;
			if (data == null || gs.world == null)
			{
				return;
			}
			if (data.WorldStubs == null)
			{
				data.WorldStubs = new List<WorldStub>();
			}
			foreach (WorldStub ws in data.WorldStubs)
			{
				if (ws != null && ws.Id == gs.world.Id)
				{
					return;
				}
			}
			data.WorldStubs.Add(new WorldStub()
			{
				Id = gs.world.Id,
				Name = gs.world.Name,
				Seed = gs.world.Seed,
				TerrainBlockCount = gs.world.TerrainBlockCount,
			});
		}
	}
}
