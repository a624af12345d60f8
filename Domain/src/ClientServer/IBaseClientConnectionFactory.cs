namespace Domain.ClientServer
{
	/// <summary>
	/// Makes the connection the room manager hands to a room for a new client. connData is what the
	/// server knows of the client's transport (nothing for a local client).
	/// </summary>
	public interface IBaseClientConnectionFactory
	{
		IBaseConnection Create(ConnectionType connType, object connData);
	}
}
