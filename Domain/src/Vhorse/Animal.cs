using System.Collections.Generic;

namespace Domain.Vhorse
{
	/// <summary>
	/// One animal (horse) with its family, owner, coat layers, stats and event record. Flags holds
	/// the AnimalFlag bits.
	/// </summary>
	public class Animal : IName
	{
		public long Id { get; set; }
		public string Name { get; set; }
		public int SpeciesTypeId { get; set; }
		public int BreedTypeId { get; set; }
		public int AnimalSkinId { get; set; }
		public string ColorName { get; set; }

		public long OwnerId { get; set; }
		public string OwnerName { get; set; }
		public string ChId { get; set; }
		public long BreederId { get; set; }
		public long MotherId { get; set; }
		public string MotherName { get; set; }
		public long FatherId { get; set; }
		public string FatherName { get; set; }

		/// <summary>
		/// Age in turns (months); negative before birth.
		/// </summary>
		public int Age { get; set; }
		public short Energy { get; set; }
		public long Exp { get; set; }
		public int LevelPointsUsed { get; set; }

		/// <summary>
		/// Months of pregnancy left; 0 when not pregnant.
		/// </summary>
		public int BreedingVal { get; set; }
		public long Price { get; set; }
		public long Flags { get; set; }

		public long Earnings { get; set; }
		public int Entries { get; set; }
		public int Wins { get; set; }
		public int Places { get; set; }
		public int Shows { get; set; }

		public IList<AnimalLayer> AnimalLayers { get; set; }
		public IList<AnimalStat> Stats { get; set; }
		public IList<AnimalSuitability> AnimalSuitabilities { get; set; }

		/// <summary>
		/// The look of the owner's character, so a rider can be shown on the horse it rides.
		/// </summary>
		public VhorseCharacterPublicView PublicView { get; set; }

		public Animal()
		{
			AnimalLayers = new List<AnimalLayer>();
			Stats = new List<AnimalStat>();
			AnimalSuitabilities = new List<AnimalSuitability>();
		}

		public bool HasFlag(long flag)
		{
			return (Flags & flag) != 0;
		}

		public void AddFlags(long flags)
		{
			Flags |= flags;
		}

		public void RemoveFlags(long flags)
		{
			Flags &= ~flags;
		}

		/// <summary>
		/// The layer of that layer type; null when the animal has none.
		/// </summary>
		public AnimalLayer GetLayer(int animalLayerTypeId)
		{
			if (AnimalLayers == null)
			{
				return null;
			}
			foreach (AnimalLayer layer in AnimalLayers)
			{
				if (layer != null && layer.AnimalLayerTypeId == animalLayerTypeId)
				{
					return layer;
				}
			}
			return null;
		}

		/// <summary>
		/// The stat of that stat type; null when the animal has none.
		/// </summary>
		public AnimalStat GetStat(int animalStatTypeId)
		{
			if (Stats == null)
			{
				return null;
			}
			foreach (AnimalStat stat in Stats)
			{
				if (stat != null && stat.AnimalStatTypeId == animalStatTypeId)
				{
					return stat;
				}
			}
			return null;
		}

		/// <summary>
		/// The suitability for that event group; null when the animal has none.
		/// </summary>
		public AnimalSuitability GetSuit(int eventGroupTypeId)
		{
			if (AnimalSuitabilities == null)
			{
				return null;
			}
			foreach (AnimalSuitability suit in AnimalSuitabilities)
			{
				if (suit != null && suit.BreedEventSuitabilityId == eventGroupTypeId)
				{
					return suit;
				}
			}
			return null;
		}
	}
}
