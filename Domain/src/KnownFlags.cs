namespace Domain
{
	/// <summary>
	/// Bits of User.Flags.
	/// </summary>
	public static class KnownFlags
	{
		public const int NoIrcConnections = 1;
	}
}
