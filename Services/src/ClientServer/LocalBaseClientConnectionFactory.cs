/*
 * Makes a new LocalBaseClientConnection only for ConnectionType.LocalClient and returns null for
 * any other type; connData is not read.
 */
using Domain.ClientServer;

namespace Services.ClientServer
{
	public class LocalBaseClientConnectionFactory : IBaseClientConnectionFactory
	{
		public IBaseConnection Create(ConnectionType connType, object connData)
		{
			if (connType == ConnectionType.LocalClient)
			{
				return new LocalBaseClientConnection();
			}
			return null;
		}
	}
}
