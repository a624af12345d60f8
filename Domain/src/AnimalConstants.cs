namespace Domain
{
	public static class AnimalConstants
	{
		/// <summary>
		/// Owner of released animals, which belong to no player: the system owner (3) that holds
		/// retired and core animals, whose animals any user's save may write.
		/// </summary>
		public const long CommunityOwnerId = 3;

		/// <summary>
		/// Age in turns (months) from which an animal can be ridden.
		/// </summary>
		public const int MinRidingAge = 24;

		/// <summary>
		/// Breed height (hands) from which an animal can be ridden.
		/// </summary>
		public const float MinRidingHeight = 10.0f;
	}
}
