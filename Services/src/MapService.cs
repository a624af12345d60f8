using System;
using System.Collections.Generic;
using Domain;
using Domain.Rpg;

namespace Services
{
	/// <summary>
	/// Loads and saves the maps players lay out in their zones, through the repository under the
	/// map id. The client subclass places the tiles in the scene and sends its saves as SaveMap.
	/// </summary>
	public class MapService : IService
	{
		public virtual Map Load(GameState gs, string id)
		{
			if (gs == null || gs.repoFact == null || string.IsNullOrEmpty(id))
			{
				return null;
			}
			return gs.repoFact.Find<Map>().Load(id);
		}

		public virtual bool Save(GameState gs, Map map)
		{
			return SaveToRepository(gs, map);
		}

		/// <summary>
		/// The repository save itself. SaveMapComm calls this, not Save, because the client's Save
		/// sends SaveMap, which may run right here again.
		/// </summary>
		protected bool SaveToRepository(GameState gs, Map map)
		{
			if (gs == null || gs.repoFact == null || map == null || string.IsNullOrEmpty(map.Id))
			{
				return false;
			}
			if (map.Tiles == null)
			{
				map.Tiles = new List<Tile>();
			}
			return gs.repoFact.Find<Map>().Save(map, map.Id);
		}

		/// <summary>
		/// Keeps the zone's maps in the state; placing their tiles needs a scene.
		/// </summary>
		public virtual void Setup(GameState gs, List<Map> mapList)
		{
			if (gs == null || mapList == null)
			{
				return;
			}
			gs.mapList = mapList;
		}

		/// <summary>
		/// Saves the map in comm.Data. Only maps of the character (the ids in its Maps.CurrId) may
		/// be written, so nobody overwrites another player's map or the shared default one.
		/// </summary>
		public Result SaveMapComm(GameState gs, Command comm)
		{
			if (Common.Params.Bad(gs, comm))
			{
				return Common.Params.Failure(gs, comm);
			}
			Map map = comm.Data as Map;
			if (map == null || string.IsNullOrEmpty(map.Id))
			{
				return new Result("No map to save", false);
			}
			if (!IsCharacterMap(gs, map.Id))
			{
				return new Result("That map is not yours", false);
			}
			if (!SaveToRepository(gs, map))
			{
				return new Result("Failed to save the map", false);
			}
			return new Result() { Ok = true };
		}

		protected bool IsCharacterMap(GameState gs, string mapId)
		{
			if (gs.ch == null || gs.ch.Maps == null || string.IsNullOrEmpty(gs.ch.Maps.CurrId))
			{
				return false;
			}
			foreach (string id in gs.ch.Maps.CurrId.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (id == mapId)
				{
					return true;
				}
			}
			return false;
		}
	}
}
