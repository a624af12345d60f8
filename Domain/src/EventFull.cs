using System.Collections.Generic;
using Domain.Vhorse;

namespace Domain
{
	/// <summary>
	/// An event with its entries and bets.
	/// </summary>
	public class EventFull
	{
		public Event Data { get; set; }
		public IList<EventEntry> Entries { get; set; }
		public IList<EventBet> Bets { get; set; }

		public EventFull()
		{
			Entries = new List<EventEntry>();
			Bets = new List<EventBet>();
		}
	}
}
