using System.Collections.Generic;
using Domain.Vhorse;

namespace Domain
{
	/// <summary>
	/// Loads and saves animals: the server works on the repository, the client asks the server.
	/// </summary>
	public interface IAnimalDataService
	{
		IList<Animal> GlobalSearch(GameState gs, IList<QueryParams> parameters);
		IList<Animal> LoadUserAnimals(GameState gs, long OwnerId, string ChId);
		Animal LoadSimple(GameState gs, long animalId);
		AnimalFull LoadFull(GameState gs, long AnimalId);
		IList<Animal> LoadChildren(GameState gs, long animalId);
		bool Save(GameState gs, Animal animal);
		bool SaveWithExtraRestrictions(GameState gs, Animal animal, List<QueryParams> extraParamsToCheck);
		bool AddAmount(GameState gs, long animalId, string fieldName, double val);
		VhorseCharacterPublicView LoadViewingChar(GameState gs, long DataBaseUserId, string chId);
	}
}
