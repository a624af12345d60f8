/*
 * Each action is applied to its zone's density, and the action is appended to that zone's list,
 * which is marked dirty. The lists are cached in gs.actions by world and zone key and loaded from
 * the repository the first time a zone is used. Actions for unknown zones or of other types change
 * nothing and are not recorded.
 */
using System;
using System.Collections.Generic;
using Domain;
using Domain.Rpg;

namespace Services.Rpg.WorldSim
{
	/// <summary>
	/// Applies logged player actions to the zones they happened in and keeps each zone's applied
	/// actions: kills thin out the zone's monsters, gathering and cutting thin out its bushes and
	/// trees.
	/// </summary>
	public class WorldSimActionService : IService
	{
		public const float KillDensityLoss = 0.01f;
		public const float GatherDensityLoss = 0.005f;
		public const float CutDensityLoss = 0.01f;
		public const float MinDensity = 0.1f;

		public void ProcessNewActions(WorldSimGameState gs, IList<WorldSimAction> actions)
		{
			if (gs == null || actions == null || gs.worlds == null)
			{
				return;
			}
			if (gs.actions == null)
			{
				gs.actions = new Dictionary<string, WorldSimActionList>();
			}
			foreach (WorldSimAction action in actions)
			{
				if (action == null)
				{
					continue;
				}
				Zone zone = FindZone(gs, action.WorldId, action.ZoneId);
				if (zone == null)
				{
					continue;
				}
				// A quantity of 0 or less counts as 1. Killing 3 monsters at density 0.5 gives 0.5
				// - 0.03 = 0.47, while 0.105 minus 0.01 is raised back to the floor of 0.1.
				int qty = Math.Max(1, action.Quantity);
				switch ((WorldSimActionType)action.ActionTypeId)
				{
					case WorldSimActionType.KillMonster:
						zone.MonsterDensity = Math.Max(MinDensity, zone.MonsterDensity - KillDensityLoss * qty);
						break;
					case WorldSimActionType.GatherPlant:
						zone.BushDensity = Math.Max(MinDensity, zone.BushDensity - GatherDensityLoss * qty);
						break;
					case WorldSimActionType.CutTree:
						zone.TreeDensity = Math.Max(MinDensity, zone.TreeDensity - CutDensityLoss * qty);
						break;
					default:
						// Other action types skip the recording below.
						continue;
				}
				WorldSimActionList list = GetActionList(gs, action.WorldId, action.ZoneId);
				list.Actions.Add(action);
				// IsDirty marks a list that has changed since it was loaded.
				list.IsDirty = true;
			}
		}

		public bool SaveCompletedActionsList(GameState gs, WorldSimActionList list)
		{
			if (gs == null || gs.repoFact == null || list == null || string.IsNullOrEmpty(list.Id))
			{
				return false;
			}
			IRepository<WorldSimActionList> repo = gs.repoFact.Find<WorldSimActionList>();
			return repo.Save(list, list.Id);
		}

		/// <summary>
		/// The zone's applied actions: from the state, else as stored, else a new list.
		/// </summary>
		protected WorldSimActionList GetActionList(WorldSimGameState gs, int worldId, int zoneId)
		{
			string key = WorldSimActionList.GetKey(worldId, zoneId);
			WorldSimActionList list;
			if (gs.actions.TryGetValue(key, out list) && list != null)
			{
				return list;
			}
			if (gs.repoFact != null)
			{
				list = gs.repoFact.Find<WorldSimActionList>().Load(key);
			}
			if (list == null)
			{
				list = new WorldSimActionList() { Id = key, WorldId = worldId, ZoneId = zoneId };
			}
			if (list.Actions == null)
			{
				list.Actions = new List<WorldSimAction>();
			}
			// Caching the list makes later actions on the same zone go to the same list.
			gs.actions[key] = list;
			return list;
		}

		protected Zone FindZone(WorldSimGameState gs, int worldId, int zoneId)
		{
			foreach (FullWorld fw in gs.worlds)
			{
				if (fw != null && fw.world != null && fw.world.Id == worldId && fw.zones != null)
				{
					// The first world with a matching id decides; if GetZone finds nothing there,
					// the action is skipped.
					return fw.zones.GetZone(zoneId);
				}
			}
			return null;
		}
	}
}
