using System.Collections.Generic;

namespace Domain.Vhorse
{
	/// <summary>
	/// A kind of event, with what counts toward its score: stats, suitabilities, breed and class.
	/// </summary>
	public class EventType : IName, IId
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public IList<EventScoreStatScaling> StatBonuses { get; set; }
		public IList<EventScoreSuitScaling> SuitBonuses { get; set; }
		public IList<EventScoreBreedScaling> BreedBonuses { get; set; }
		public IList<EventScoreClassScaling> ClassBonuses { get; set; }

		public EventType()
		{
			StatBonuses = new List<EventScoreStatScaling>();
			SuitBonuses = new List<EventScoreSuitScaling>();
			BreedBonuses = new List<EventScoreBreedScaling>();
			ClassBonuses = new List<EventScoreClassScaling>();
		}
	}
}
