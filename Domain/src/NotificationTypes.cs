namespace Domain
{
	/// <summary>
	/// Ids of notification types the code sends by id rather than by name.
	/// </summary>
	public static class NotificationTypes
	{
		public const int AnimalBid = 5;
		public const int AnimalBidAccepted = 6;
	}
}
