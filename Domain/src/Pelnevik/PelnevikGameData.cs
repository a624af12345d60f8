using System.Collections.Generic;
using Domain.Rpg;
using Domain.Vhorse;

namespace Domain.Pelnevik
{
	/// <summary>
	/// Game data of the animal game: species, breeds, coat and stat types, training, events, the
	/// core animals and the tuning values. VhorseGameData is the class the game loads.
	/// </summary>
	public class PelnevikGameData : RpgGameData
	{
		public IList<SpeciesType> SpeciesTypes { get; set; }
		public IList<BreedType> BreedTypes { get; set; }
		public IList<AnimalStatType> AnimalStatTypes { get; set; }
		public IList<AnimalTrainType> AnimalTrainTypes { get; set; }
		public IList<AnimalMeshType> AnimalMeshTypes { get; set; }
		public IList<AnimalLayerType> AnimalLayerTypes { get; set; }
		public IList<AnimalColorType> AnimalColorTypes { get; set; }
		public IList<AnimalSkinType> AnimalSkinTypes { get; set; }
		public IList<AnimalTexture> AnimalTextures { get; set; }
		public IList<EventGroupType> EventGroupTypes { get; set; }
		public IList<EventType> EventTypes { get; set; }

		/// <summary>
		/// Animals every game needs, such as the wild parents of caught animals; loaded at setup.
		/// </summary>
		public List<Animal> CoreAnimalList { get; set; }

		public int TurnsPerYear { get; set; }
		public short EnergyRegenPerTurn { get; set; }
		public short MaxAnimalEnergy { get; set; }
		public int MaxFreeAnimals { get; set; }
		public int TrainsPerDay { get; set; }
		public float BaseTrainAmount { get; set; }

		public float BreedingMaleChance { get; set; }
		public float BreedingFoundationStatBonusPercent { get; set; }
		public float BreedingParentOnlyStatChance { get; set; }
		public float BreedingParentOnlyStatOtherParentContribution { get; set; }
		public float RandomBreedingSkinChance { get; set; }

		public int SubscriberExtraTrains { get; set; }
		public float SubscriberTrainBonusPercent { get; set; }
		public int SubscriberTrainingEnergyCostReduction { get; set; }

		public PelnevikGameData()
		{
			SpeciesTypes = new List<SpeciesType>();
			BreedTypes = new List<BreedType>();
			AnimalStatTypes = new List<AnimalStatType>();
			AnimalTrainTypes = new List<AnimalTrainType>();
			AnimalMeshTypes = new List<AnimalMeshType>();
			AnimalLayerTypes = new List<AnimalLayerType>();
			AnimalColorTypes = new List<AnimalColorType>();
			AnimalSkinTypes = new List<AnimalSkinType>();
			AnimalTextures = new List<AnimalTexture>();
			EventGroupTypes = new List<EventGroupType>();
			EventTypes = new List<EventType>();
			CoreAnimalList = new List<Animal>();

			// Defaults for data files that leave the tuning out.
			TurnsPerYear = 12;
			EnergyRegenPerTurn = 10;
			MaxAnimalEnergy = 100;
			MaxFreeAnimals = 10;
			TrainsPerDay = 1;
			BaseTrainAmount = 1.0f;
			BreedingMaleChance = 0.5f;
			BreedingFoundationStatBonusPercent = 0.1f;
			BreedingParentOnlyStatChance = 0.5f;
			BreedingParentOnlyStatOtherParentContribution = 0.5f;
			RandomBreedingSkinChance = 0.1f;
			SubscriberExtraTrains = 1;
			SubscriberTrainBonusPercent = 0.25f;
			SubscriberTrainingEnergyCostReduction = 1;
		}
	}
}
