namespace Domain
{
	/// <summary>
	/// An entry in the player log; what the action ids mean depends on the notification type.
	/// </summary>
	public class CharacterNotification
	{
		public long Id { get; set; }
		public int NotificationTypeId { get; set; }
		public long ActionId1 { get; set; }
		public long ActionId2 { get; set; }
		public string Amount { get; set; }
	}
}
