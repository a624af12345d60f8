using Domain;
using Domain.Rpg;

namespace Services.Commands
{
	/// <summary>
	/// A monster the room placed or moved (Data: its MonsterGenData): created here when it is new,
	/// else moved to its new spot.
	/// </summary>
	public class MoveMonsterHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "MoveMonster";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			MonsterGenData md = res != null ? res.Data as MonsterGenData : null;
			if (gs == null || gs.fact == null || md == null || !res.Ok)
			{
				return false;
			}
			gs.fact.GetInstance<IMonsterGenService>().Create(gs, md, null);
			return true;
		}
	}
}
