namespace Domain
{
	public enum AnimalState
	{
		/// <summary>
		/// A retired animal no longer takes part in events.
		/// </summary>
		Inactive = AnimalFlags.Retired,
	}
}
