/*
 * Declares the full animal data contract as abstract members for a subclass to implement. One
 * concrete helper is shared: ConvertAnimalToAnimalFull wraps an Animal in an AnimalFull.
 */
using System.Collections.Generic;
using Domain.Vhorse;
using Common;
using Domain;

namespace Services.Vhorse
{
	public abstract class BaseAnimalDataService : IAnimalDataService
	{
		protected BaseAnimalDataService()
		{
		}
		
		public abstract IList<Animal> GlobalSearch(GameState gs,IList<QueryParams> parameters);
		public abstract IList<Animal> LoadUserAnimals(GameState gs,long OwnerId,string ChId);
		public abstract Animal LoadSimple(GameState gs,long animalId);
		public abstract AnimalFull LoadFull(GameState gs,long AnimalId);
		public abstract bool Save(GameState gs,Animal animal);
		public abstract bool SaveWithExtraRestrictions(GameState gs,Animal animal,List<QueryParams> extraParamsToCheck);
		public abstract IList<Animal> LoadChildren(GameState gs,long animalId);
		public abstract IList<Animal> LoadeligibleEventAnimals(GameState gs,IList<AnimalFull> list, long eventId);
		public abstract IList<Animal> LoadFromList(GameState gs,IList<long> animalIds);
		public abstract bool SetValue(GameState gs,long animalId,string fieldName,string val);
		public abstract bool AddAmount(GameState gs,long animalId,string fieldName,double val);
		public abstract VhorseCharacterPublicView LoadViewingChar(GameState gs,long DataBaseUserId,string chId);
	
		public AnimalFull ConvertAnimalToAnimalFull(Animal animal)
		{
			if (animal == null)
			{
				return null;
			}
			// Only Data is set. Events and AnimalBids are left unset, unlike in a full load. A
			// null animal gives null rather than an empty wrapper.
			AnimalFull result = new AnimalFull();
			result.Data = animal;
			return result;
		}
	}
}
