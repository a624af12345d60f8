/*
 * Notification kind with an integer Id, a NameId and a Description.
 */
namespace Domain
{
	public class NotificationType
	{
		public int Id { get; set; }
		public string NameId { get; set; }
		public string Description { get; set; }
	}
}
