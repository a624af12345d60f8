namespace Domain
{
	/// <summary>
	/// A bet by one user on one animal entered in an event.
	/// </summary>
	public class EventBet
	{
		public long Id { get; set; }
		public long EventId { get; set; }
		public long AnimalId { get; set; }
		public long OwnerId { get; set; }
		public long BettorId { get; set; }
		public long Amount { get; set; }
		public bool Paid { get; set; }

		/// <summary>
		/// Bets on the first five places pay by the same fractions as the places themselves.
		/// </summary>
		public static float[] GetPayoutPercents()
		{
			return EventEntry.GetPayoutPercents();
		}
	}
}
