using Domain;
using Domain.Rpg;

namespace Services.Commands
{
	/// <summary>
	/// Another player in the zone moved (Msg: its id, Data: its StubWorldObject): its avatar
	/// follows.
	/// </summary>
	public class UpdatePlayerPositionHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "UpdatePlayerPosition";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			StubWorldObject pos = res != null ? res.Data as StubWorldObject : null;
			if (gs == null || gs.fact == null || pos == null || !res.Ok || string.IsNullOrEmpty(res.Msg))
			{
				return false;
			}
			IMonsterGenService monsterService = gs.fact.GetInstance<IMonsterGenService>();
			IWorldMonster wm = monsterService.FindMonster(gs, res.Msg);
			if (wm == null)
			{
				return false;
			}
			monsterService.UpdateWorldObject(gs, wm, pos);
			return true;
		}
	}
}
