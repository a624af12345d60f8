using Domain.Rpg;

namespace Domain.ClientServer
{
	/// <summary>
	/// A room that exchanges commands and results with its clients and moves players into its zone.
	/// </summary>
	public interface ICommandResultRoom : IRoom
	{
		MoveToZoneData SetupNewMoveToZoneData(GameState gs, RpgCharacter ch, string entrance);
	}
}
