using System;

namespace Domain.Vhorse
{
	/// <summary>
	/// A bid on an animal; its amount is held from the bidder until the bid is removed or accepted.
	/// </summary>
	public class AnimalBids
	{
		public long Id { get; set; }
		public long AnimalId { get; set; }
		public long BidderId { get; set; }
		public string BidderName { get; set; }
		public long BidAmount { get; set; }
		public DateTime BidTime { get; set; }
	}
}
