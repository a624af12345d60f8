namespace Domain.ClientServer
{
	public enum ConnectionType
	{
		LocalClient,
		/// <summary>
		/// A client on another machine, reached over a socket.
		/// </summary>
		RemoteClient,
	}
}
