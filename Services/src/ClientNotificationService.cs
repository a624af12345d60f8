using Domain;

namespace Services
{
	/// <summary>
	/// The client's notification service: the character's notifications are kept as everywhere.
	/// </summary>
	public class ClientNotificationService : NotificationService, INotificationService
	{
	}
}
