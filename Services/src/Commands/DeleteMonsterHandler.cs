using Domain;
using Domain.Rpg;

namespace Services.Commands
{
	/// <summary>
	/// A monster or player left the zone (Data: its id): its object goes.
	/// </summary>
	public class DeleteMonsterHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "DeleteMonster";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			string id = res != null && res.Data != null ? res.Data.ToString() : null;
			if (gs == null || gs.fact == null || string.IsNullOrEmpty(id) || !res.Ok)
			{
				return false;
			}
			IMonsterGenService monsterService = gs.fact.GetInstance<IMonsterGenService>();
			IWorldMonster wm = monsterService.FindMonster(gs, id);
			if (wm == null)
			{
				return false;
			}
			monsterService.Destroy(gs, wm);
			return true;
		}
	}
}
