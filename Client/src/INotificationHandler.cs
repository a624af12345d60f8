using Domain;

/// <summary>
/// A Notification handler is responsible for registering with the OS the game notifications
/// </summary>
public interface INotificationHandler : IService
{
    void Initialize();
}
