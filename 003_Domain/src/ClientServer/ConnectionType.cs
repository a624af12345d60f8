namespace Domain.ClientServer
{
	public enum ConnectionType
	{
		LocalClient,
	}
}
