using System.Collections;
using System.Collections.Generic;
using Domain;
using Domain.Rpg;

/// <summary>
/// The zone's room answers LoadZoneData with the monsters already there (Data: their
/// MonsterGenData), which are created here. Once the zone's terrain is built, the monsters are
/// set on the ground and the move's last step asks the room to add the player.
/// </summary>
public class LoadZoneDataHandler : IResultHandler, ISetupDictionary
{
	public object GetKey()
	{
		return "LoadZoneData";
	}

	public bool HandleResult(GameState gs, Result res)
	{
		UnityGameState ugs = gs as UnityGameState;
		if (ugs == null || ugs.fact == null || res == null || !res.Ok)
		{
			return false;
		}
		IMonsterGenService monsterService = gs.fact.GetInstance<IMonsterGenService>();
		IList<MonsterGenData> monsters = res.Data as IList<MonsterGenData>;
		if (monsters != null)
		{
			foreach (MonsterGenData md in monsters)
			{
				if (md != null)
				{
					monsterService.Create(gs, md, null);
				}
			}
		}
		ugs.StartCoroutine(EnterWhenBuilt(gs));
		return true;
	}

	private IEnumerator EnterWhenBuilt(GameState gs)
	{
		IZoneGenService zoneGen = gs.fact.GetInstance<IZoneGenService>();
		while (zoneGen.Generating(gs))
		{
			yield return 1;
		}
		gs.fact.GetInstance<IMonsterGenService>().ForcePlaceMonsters(gs, gs.room);
		RpgCharacter ch = gs.ch as RpgCharacter;
		gs.fact.GetInstance<IWorldService>().ThreeMoveClientToZone(gs, ch != null ? ch.ZoneEntrance : string.Empty);
	}
}
