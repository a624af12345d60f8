using System.Collections.Generic;
using Domain.Rpg;

namespace Domain.Vhorse
{
	/// <summary>
	/// Zone data plus the animals of the ranch being visited.
	/// </summary>
	public class VhorseWorldAndZoneData : WorldAndZoneData
	{
		public List<Animal> VisitingAnimals { get; set; }
	}
}
