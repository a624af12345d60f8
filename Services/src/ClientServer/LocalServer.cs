using System.Collections.Generic;
using Domain.ClientServer;

namespace Services.ClientServer
{
	/// <summary>
	/// The in-process server end for local clients: it holds the connections the room manager opens
	/// and closes them when the manager shuts down.
	/// </summary>
	public class LocalServer
	{
		private List<IBaseConnection> _connections = new List<IBaseConnection>();

		public void AddConnection(IBaseConnection conn)
		{
			if (conn == null)
			{
				return;
			}
			lock (_connections)
			{
				_connections.Add(conn);
			}
		}

		public void CloseAll()
		{
			List<IBaseConnection> list;
			lock (_connections)
			{
				list = new List<IBaseConnection>(_connections);
				_connections.Clear();
			}
			foreach (IBaseConnection conn in list)
			{
				conn.Close();
			}
		}
	}
}
