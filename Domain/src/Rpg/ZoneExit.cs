namespace Domain.Rpg
{
	/// <summary>
	/// A way out of a zone through one of its walls ("n", "s", "e" or "w"), at a fraction along
	/// that wall, into another zone.
	/// </summary>
	public class ZoneExit
	{
		public int ToZoneId { get; set; }
		public string ExitWall { get; set; }
		public float XPct { get; set; }
		public float YPct { get; set; }

		/// <summary>
		/// The wall the player comes in through on the other side.
		/// </summary>
		public string GetOppExitWall()
		{
			if (string.IsNullOrEmpty(ExitWall))
			{
				return "";
			}
			switch (ExitWall.ToLower())
			{
				case "n": return "s";
				case "s": return "n";
				case "e": return "w";
				case "w": return "e";
			}
			return "";
		}
	}
}
