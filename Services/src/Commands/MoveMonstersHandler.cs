using System.Collections.Generic;
using Domain;
using Domain.Rpg;

namespace Services.Commands
{
	/// <summary>
	/// Where the zone's monsters stand now (Data: monster id to position), sent by the room every
	/// so often: each known monster follows, and those the client marked to show come into view.
	/// </summary>
	public class MoveMonstersHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "MoveMonsters";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			IDictionary<string, StubWorldObject> positions = res != null ? res.Data as IDictionary<string, StubWorldObject> : null;
			if (gs == null || gs.fact == null || positions == null || !res.Ok)
			{
				return false;
			}
			IMonsterGenService monsterService = gs.fact.GetInstance<IMonsterGenService>();
			foreach (KeyValuePair<string, StubWorldObject> pair in positions)
			{
				IWorldMonster wm = monsterService.FindMonster(gs, pair.Key);
				if (wm != null && pair.Value != null)
				{
					monsterService.UpdateWorldObject(gs, wm, pair.Value);
				}
			}
			return true;
		}
	}
}
