using System.Collections.Generic;
using System.Linq;

namespace Domain.Vhorse
{
	/// <summary>
	/// A breed: its species and class, look (colour, skins, body shapes, scale), starting stats,
	/// event suitabilities and where and how often it is found wild.
	/// </summary>
	public class BreedType : IName, IId
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public int SpeciesTypeId { get; set; }
		public int VhorseClassTypeId { get; set; }
		public int AnimalColorTypeId { get; set; }

		/// <summary>
		/// Height in hands.
		/// </summary>
		public float Height { get; set; }
		public float ArtScale { get; set; }
		public string HornNameId { get; set; }

		/// <summary>
		/// The user a private breed belongs to; 0 for a public breed.
		/// </summary>
		public long PBOwnerId { get; set; }

		/// <summary>
		/// Zone type where the breed is found wild, with its weight among the wild breeds there.
		/// </summary>
		public int ZoneTypeId { get; set; }
		public float WildCatchChance { get; set; }

		public IList<BreedStat> Stats { get; set; }
		public IList<BreedSkin> SkinTypes { get; set; }
		public IList<BreedMesh> Meshes { get; set; }
		public IList<BreedEventSuitability> Suitabilities { get; set; }

		public BreedType()
		{
			ArtScale = 1.0f;
			Stats = new List<BreedStat>();
			SkinTypes = new List<BreedSkin>();
			Meshes = new List<BreedMesh>();
			Suitabilities = new List<BreedEventSuitability>();
		}

		/// <summary>
		/// The breed's entry for the stat; null when it has none.
		/// </summary>
		public BreedStat GetStat(int animalStatTypeId)
		{
			return Stats?.FirstOrDefault(stat => stat != null && stat.AnimalStatTypeId == animalStatTypeId);
		}

		/// <summary>
		/// The breed's body shape of that mesh type; null when it has none.
		/// </summary>
		public BreedMesh GetMesh(int animalMeshTypeId)
		{
			return Meshes?.FirstOrDefault(mesh => mesh != null && mesh.AnimalMeshTypeId == animalMeshTypeId);
		}

		/// <summary>
		/// The breed's suitability for that event group; null when it has none.
		/// </summary>
		public BreedEventSuitability GetSuitability(int eventGroupTypeId)
		{
			return Suitabilities?.FirstOrDefault(suit => suit != null && suit.EventGroupTypeId == eventGroupTypeId);
		}
	}
}
