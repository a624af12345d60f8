using System.Text;
using Domain.Vhorse;

namespace Domain
{
	/// <summary>
	/// Ages, feeds and otherwise updates one animal of one species for a turn, adding what happened
	/// to updateMessage.
	/// </summary>
	public interface IAnimalTurnUpdater
	{
		bool Update(GameState gs, SpeciesType species, BreedType breed, Animal animal, StringBuilder updateMessage);
	}
}
