namespace Domain
{
	public static class AnimalConstants
	{
		/// <summary>
		/// Owner of released animals, which belong to no player.
		/// </summary>
		public const long CommunityOwnerId = 2;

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
