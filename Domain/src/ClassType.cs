using System.Collections.Generic;
using System.Linq;

namespace Domain
{
	/// <summary>
	/// A class of breeds (for horses: riding types such as ponies or drafts), with stat modifiers
	/// added to those of the breed.
	/// </summary>
	public class ClassType : IName, IId
	{
		public int Id { get; set; }
		public string Name { get; set; }

		/// <summary>
		/// The breed a foal of two different breeds of this class gets.
		/// </summary>
		public int DefaultBreedId { get; set; }

		public IList<BreedStat> Stats { get; set; }

		public ClassType()
		{
			Stats = new List<BreedStat>();
		}

		/// <summary>
		/// The class modifier for the stat; null when the class has none.
		/// </summary>
		public BreedStat GetStat(int animalStatTypeId)
		{
			return Stats?.FirstOrDefault(stat => stat != null && stat.AnimalStatTypeId == animalStatTypeId);
		}
	}
}
