using System;
using System.Collections.Generic;
using Domain;
using Domain.Rpg;

namespace Services.Rpg
{
	/// <summary>
	/// Zone generation without a scene: sets up the zone generation data (world, zone, zone type
	/// and sizes), keeps the heights and splats handed to it and answers location queries. The
	/// client subclass builds the terrain and places the objects.
	/// </summary>
	public class ZoneGenService : IZoneGenService, IService
	{
		/// <summary>
		/// Heightmap samples per zone side when the zone does not give its own size.
		/// </summary>
		public const int DefaultZoneSize = 513;

		/// <summary>
		/// Terrain patches per side of the largest world, which is also the number of object
		/// cells per side of one patch (128 samples apart). The streaming managers scan this many.
		/// </summary>
		public static int GridSize = 128;

		public virtual bool Generating(GameState gs)
		{
			return false;
		}

		public virtual void InstantiateZone(GameState gs, int worldId, int zoneId, string charid = "")
		{
			if (gs == null)
			{
				return;
			}
			ZoneGenData zd = new ZoneGenData();
			zd.worldId = worldId;
			zd.zoneId = zoneId;
			zd.world = gs.world;
			zd.zone = gs.zone;
			if (zd.world == null || zd.world.Id != worldId)
			{
				ShowGenError(gs, "No world found");
				return;
			}
			if (zd.zone == null || zd.zone.Id != zoneId)
			{
				ShowGenError(gs, "No zone found");
				return;
			}
			if (gs.data != null)
			{
				zd.zoneType = gs.data.Get<ZoneType>(zd.zone.ZoneTypeId);
				if (zd.zone.CurrentZoneTypeId > 0)
				{
					zd.currentZoneType = gs.data.Get<ZoneType>(zd.zone.CurrentZoneTypeId);
				}
			}
			if (zd.currentZoneType == null)
			{
				zd.currentZoneType = zd.zoneType;
			}
			gs.zd = zd;
			int size = (int)GetZoneSize(gs);
			zd.hwid = size;
			zd.hhgt = size;
			zd.awid = size;
			zd.ahgt = size;
			zd.dwid = size;
			zd.dhgt = size;
			zd.TerrainGridSize = (size - 1) / World.TerrainBlockCells;
			zd.size = new MyPointF(size, 0, size);
			if (zd.zone.Locations != null)
			{
				foreach (Location loc in zd.zone.Locations)
				{
					zd.AddWorldLocation(gs, loc);
				}
			}
		}

		public virtual void ShowGenError(GameState gs, string msg)
		{
			if (gs == null)
			{
				return;
			}
			gs.Log("Zone generation failed: " + msg);
			gs.Dispatch("ShowError", new EventData("text", msg));
		}

		/// <summary>
		/// Heightmap samples on one side of the current zone (513 unless the zone says otherwise).
		/// </summary>
		public virtual float GetZoneSize(GameState gs)
		{
			if (gs != null && gs.zone != null && gs.zone.HeightMapSize > 0)
			{
				return gs.zone.HeightMapSize;
			}
			return DefaultZoneSize;
		}

		/// <summary>
		/// Width in heightmap cells of the hills raised along zone walls: a sixteenth of the zone.
		/// </summary>
		public virtual int GetWallHillWidth(GameState gs)
		{
			return (int)(GetZoneSize(gs) / 16);
		}

		/// <summary>
		/// The bridge used in the zone, picked from the game's bridge types by the zone seed, so
		/// a zone always gets the same one.
		/// </summary>
		public virtual BridgeType GetBridgeType(GameState gs, Zone zone)
		{
			if (gs == null || zone == null)
			{
				return null;
			}
			RpgGameData data = gs.data as RpgGameData;
			if (data == null || data.BridgeTypes == null || data.BridgeTypes.Count < 1)
			{
				return null;
			}
			int idx = (int)((uint)zone.Seed % (uint)data.BridgeTypes.Count);
			return data.BridgeTypes[idx];
		}

		/// <summary>
		/// The first location of the zone being generated that reaches to within radius cells of
		/// (x, y).
		/// </summary>
		public virtual Location FindWorldLocation(GameState gs, int x, int y, int radius)
		{
			if (gs == null || gs.zd == null)
			{
				return null;
			}
			return FindLocationNear(gs.zd.locations, x, y, radius);
		}

		public virtual Location FindNearbyLocation(GameState gs, Zone zone, int x, int y, int radius)
		{
			if (zone == null)
			{
				return null;
			}
			return FindLocationNear(zone.Locations, x, y, radius);
		}

		protected Location FindLocationNear(IList<Location> list, int x, int y, int radius)
		{
			if (list == null)
			{
				return null;
			}
			foreach (Location loc in list)
			{
				if (loc == null)
				{
					continue;
				}
				if (Math.Abs(x - loc.CenterX) <= loc.XSize + radius &&
					Math.Abs(y - loc.CenterY) <= loc.YSize + radius)
				{
					return loc;
				}
			}
			return null;
		}

		// Placing objects and triggers needs a scene, which only the client has.
		public virtual void AddStaticWorldObject(GameState gs, StaticWorldObjectStub stub)
		{
		}

		public virtual void ReplaceShader(GameState gs, StaticWorldObjectStub stub, object placedObj, string shaderName)
		{
		}

		public virtual void AddExitTrigger(GameState gs, ZoneExit exit)
		{
		}

		public virtual void AddLocationTrigger(GameState gs, MyPointF pos, MyPointF size, Location loc)
		{
		}

		public virtual void AddPool(GameState gs, float cx, float cz, float rad)
		{
		}

		public virtual void SetAllAlphamaps(GameState gs, float[,,] alphaMaps)
		{
			if (gs == null || gs.zd == null || alphaMaps == null)
			{
				return;
			}
			gs.zd.alphas = alphaMaps;
			gs.zd.HaveSetAlphaSplats = true;
		}

		public virtual void SetAllHeightmaps(GameState gs, float[,] heights)
		{
			if (gs == null || gs.zd == null || heights == null)
			{
				return;
			}
			gs.zd.heights = heights;
			gs.zd.HaveSetHeights = true;
		}
	}
}
