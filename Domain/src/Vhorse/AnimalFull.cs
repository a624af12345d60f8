using System.Collections.Generic;

namespace Domain.Vhorse
{
	/// <summary>
	/// An animal with its event entries and the bids on it.
	/// </summary>
	public class AnimalFull
	{
		public Animal Data { get; set; }
		public IList<EventEntry> Events { get; set; }
		public IList<AnimalBids> AnimalBids { get; set; }
	}
}
