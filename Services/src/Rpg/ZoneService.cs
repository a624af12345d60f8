using System;
using System.Collections.Generic;
using Domain;
using Domain.Rpg;

namespace Services.Rpg
{
	/// <summary>
	/// Keeps each world's zones as one ZoneList saved under "ZoneList" + world id, and places
	/// players at the zone entrances ("n", "s", "e", "w"; anything else is the centre).
	/// </summary>
	public class ZoneService : IZoneService, IService
	{
		/// <summary>
		/// Entrances lie this fraction of the zone size inside the wall they belong to.
		/// </summary>
		public const float EntranceInsetPercent = 0.1f;

		public static string GetZoneListId(int worldId)
		{
			return "ZoneList" + worldId;
		}

		public virtual ZoneList LoadZoneList(GameState gs, int worldId)
		{
			if (gs == null || gs.repoFact == null || worldId < 1)
			{
				return null;
			}
			IRepository<ZoneList> repo = gs.repoFact.SpecificFind<ZoneList>(RepositoryCategory.Optional);
			return repo.Load(GetZoneListId(worldId));
		}

		public virtual bool SaveZoneList(GameState gs, ZoneList list)
		{
			if (gs == null || gs.repoFact == null || list == null || list.WorldId < 1)
			{
				return false;
			}
			IRepository<ZoneList> repo = gs.repoFact.SpecificFind<ZoneList>(RepositoryCategory.Optional);
			list.LastSaveTime = DateTime.UtcNow;
			return repo.Save(list, GetZoneListId(list.WorldId));
		}

		/// <summary>
		/// The state's zone when it is that one, else the zone from the state's zone list when it
		/// holds this world, else from the stored list.
		/// </summary>
		public virtual Zone GetZone(GameState gs, int worldId, int zoneId)
		{
			if (gs == null || worldId < 1)
			{
				return null;
			}
			if (gs.zone != null && gs.zone.WorldId == worldId && gs.zone.Id == zoneId)
			{
				return gs.zone;
			}
			if (gs.zoneList != null && gs.zoneList.WorldId == worldId)
			{
				Zone z = gs.zoneList.GetZone(zoneId);
				if (z != null)
				{
					return z;
				}
			}
			ZoneList list = LoadZoneList(gs, worldId);
			if (list == null)
			{
				return null;
			}
			return list.GetZone(zoneId);
		}

		/// <summary>
		/// Puts the mover into the state's zone; the client subclass also builds its avatar.
		/// </summary>
		public virtual bool AddPlayerToZone(GameState gs, MoveToZoneData mtz)
		{
			if (gs == null || mtz == null || mtz.ch == null || gs.world == null || gs.zone == null)
			{
				return false;
			}
			if (mtz.WorldStub == null)
			{
				MyPointF pos = GetEntranceLocation(gs, gs.world.Id, gs.zone.Id, mtz.entrance);
				if (pos == null)
				{
					return false;
				}
				mtz.WorldStub = new StubWorldObject()
				{
					X = pos.X,
					Z = pos.Z,
					StartX = pos.X,
					StartZ = pos.Z,
					Rot = GetEntranceRotation(mtz.entrance),
				};
			}
			return true;
		}

		public virtual void ExitZone(GameState gs)
		{
			if (gs == null)
			{
				return;
			}
			gs.zone = null;
			gs.zd = new ZoneGenData();
		}

		/// <summary>
		/// Where a player coming in through the entrance stands, in zone units (X across, Z up the
		/// map, Y the ground height when the heights are known). An exit on that wall gives the
		/// position along the wall; otherwise it is the middle of the wall.
		/// </summary>
		public virtual MyPointF GetEntranceLocation(GameState gs, int worldId, int zoneId, string entrance)
		{
			if (gs == null)
			{
				return null;
			}
			float sx = 0;
			float sz = 0;
			if (gs.zd != null && gs.zd.size != null && gs.zd.size.X > 0)
			{
				sx = gs.zd.size.X;
				sz = gs.zd.size.Z > 0 ? gs.zd.size.Z : sx;
			}
			else
			{
				IZoneGenService zgs = gs.fact != null ? gs.fact.GetInstance<IZoneGenService>() : null;
				sx = zgs != null ? zgs.GetZoneSize(gs) : ZoneGenService.DefaultZoneSize;
				sz = sx;
			}

			string wall = string.IsNullOrEmpty(entrance) ? "" : entrance.ToLower();
			float xpct = 0.5f;
			float zpct = 0.5f;
			Zone zone = GetZone(gs, worldId, zoneId);
			ZoneExit exit = null;
			if (zone != null && zone.ZoneExits != null)
			{
				foreach (ZoneExit ze in zone.ZoneExits)
				{
					if (ze != null && ze.ExitWall != null && ze.ExitWall.ToLower() == wall)
					{
						exit = ze;
						break;
					}
				}
			}
			if (exit != null)
			{
				xpct = exit.XPct;
				zpct = exit.YPct;
			}
			float inset = EntranceInsetPercent;
			switch (wall)
			{
				case "n": zpct = 1 - inset; break;
				case "s": zpct = inset; break;
				case "e": xpct = 1 - inset; break;
				case "w": xpct = inset; break;
				default:
					if (exit == null)
					{
						xpct = 0.5f;
						zpct = 0.5f;
					}
					break;
			}
			xpct = MathUtils.Clamp(inset, xpct, 1 - inset);
			zpct = MathUtils.Clamp(inset, zpct, 1 - inset);
			float x = sx * xpct;
			float z = sz * zpct;
			float y = gs.zd != null ? gs.zd.SampleHeight(x, 0, z) : 0;
			return new MyPointF(x, y, z);
		}

		/// <summary>
		/// Heading in degrees (0 faces up the map) of a player coming in through the entrance: into
		/// the zone, away from the wall.
		/// </summary>
		public virtual float GetEntranceRotation(string entrance)
		{
			string wall = string.IsNullOrEmpty(entrance) ? "" : entrance.ToLower();
			switch (wall)
			{
				case "n": return 180;
				case "e": return 270;
				case "w": return 90;
			}
			return 0;
		}
	}
}
