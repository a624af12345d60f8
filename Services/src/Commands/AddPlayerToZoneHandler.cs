using Domain;
using Domain.Rpg;

namespace Services.Commands
{
	/// <summary>
	/// A player enters the zone (Data: MoveToZoneData): the zone service places its avatar, the
	/// state's own player as well as the others in the room.
	/// </summary>
	public class AddPlayerToZoneHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "AddPlayerToZone";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			MoveToZoneData mtz = res != null ? res.Data as MoveToZoneData : null;
			if (gs == null || gs.fact == null || mtz == null || !res.Ok)
			{
				if (gs != null && res != null && !string.IsNullOrEmpty(res.Msg))
				{
					gs.Message(res.Msg);
				}
				return false;
			}
			return gs.fact.GetInstance<IZoneService>().AddPlayerToZone(gs, mtz);
		}
	}
}
