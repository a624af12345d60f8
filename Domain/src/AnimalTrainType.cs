using System.Collections.Generic;

namespace Domain
{
	public class AnimalTrainType : IName, IId
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string IconUrl { get; set; }
		public int SpeciesTypeId { get; set; }
		public int EnergyCost { get; set; }
		public IList<AnimalStatTrainAmount> StatTrainAmounts { get; set; }

		public AnimalTrainType()
		{
			StatTrainAmounts = new List<AnimalStatTrainAmount>();
		}

		/// <summary>
		/// What this training does to the stat; null when it does not train that stat.
		/// </summary>
		public AnimalStatTrainAmount GetTrainAmount(int animalStatTypeId)
		{
			if (StatTrainAmounts == null)
			{
				return null;
			}
			foreach (AnimalStatTrainAmount amt in StatTrainAmounts)
			{
				if (amt != null && amt.AnimalStatTypeId == animalStatTypeId)
				{
					return amt;
				}
			}
			return null;
		}
	}
}
