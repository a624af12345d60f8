using System;

namespace Domain.Vhorse
{
	/// <summary>
	/// A show or race hosted by a player. The filter of an event search is also sent as an Event.
	/// </summary>
	public class Event
	{
		public long Id { get; set; }
		public string Name { get; set; }
		public long HostId { get; set; }
		public string HostName { get; set; }
		public int EventTypeId { get; set; }
		public int SpeciesTypeId { get; set; }
		public int ClassTypeId { get; set; }
		public int BreedTypeId { get; set; }
		public int MinLevel { get; set; }
		public int MaxLevel { get; set; }
		public long Purse { get; set; }
		public int EntryFee { get; set; }

		/// <summary>
		/// Number of entries.
		/// </summary>
		public int Entries { get; set; }
		public bool Completed { get; set; }
		public DateTime CreateTime { get; set; }
		public DateTime FinishTime { get; set; }

		/// <summary>
		/// Places share three times the purse.
		/// </summary>
		public const int PurseMultiplier = 3;

		public string ShowCompletedStatus()
		{
			if (Completed)
			{
				return "Completed";
			}
			TimeSpan left = FinishTime - DateTime.UtcNow;
			if (left <= TimeSpan.Zero)
			{
				return "Finished, awaiting results";
			}
			return "Ends in " + (int)left.TotalHours + "h " + left.Minutes + "m";
		}

		public string ShowPurseStatus()
		{
			return "Purse: " + (Purse * PurseMultiplier) + "  Entry Fee: " + EntryFee;
		}

		public string ShowLevelStatus()
		{
			if (MinLevel <= 0 && MaxLevel <= 0)
			{
				return "All Levels";
			}
			if (MaxLevel <= 0)
			{
				return "Level " + MinLevel + " and up";
			}
			return "Levels " + MinLevel + " - " + MaxLevel;
		}
	}
}
