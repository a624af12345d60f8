using System.Collections.Generic;

namespace Domain.ClientServer
{
	/// <summary>
	/// The client end of a room connection: sends commands, receives results.
	/// </summary>
	public interface ICommandResultClient
	{
		void SendCommands(IList<Command> commands);

		void Close();

		bool IsLocal();

		bool HaveShutdown();
	}
}
