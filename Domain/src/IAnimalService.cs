/*
 * Service contract giving an animal's level for the current game state.
 */
using Domain.Vhorse;

namespace Domain
{
	public interface IAnimalService
	{
		int GetLevel(GameState gs, Animal a);
	}
}
