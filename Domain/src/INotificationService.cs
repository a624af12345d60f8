namespace Domain
{
	/// <summary>
	/// The service that keeps a character's notifications.
	/// </summary>
	public interface INotificationService : IService
	{
	}
}
