using System;

namespace Domain
{
	/// <summary>
	/// One animal entered in an event, with the score it got on entry.
	/// </summary>
	public class EventEntry : IName
	{
		public long Id { get; set; }
		public long EventId { get; set; }
		public long AnimalId { get; set; }
		public long OwnerId { get; set; }
		public string Name { get; set; }
		public string OwnerName { get; set; }
		public string EventName { get; set; }
		public int Score { get; set; }
		public DateTime ScoreTime { get; set; }
		public int Place { get; set; }
		public long Prize { get; set; }

		/// <summary>
		/// The payout fraction of each of the first five places, first place first.
		/// </summary>
		public static float[] GetPayoutPercents()
		{
			return new float[] { 1.0f, 0.8f, 0.6f, 0.4f, 0.2f };
		}
	}
}
