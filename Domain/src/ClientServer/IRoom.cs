using System;
using System.Collections.Generic;

namespace Domain.ClientServer
{
	/// <summary>
	/// A room on the server: its clients, the commands queued for it, and the loop step that runs
	/// them. The room manager creates rooms, hands them clients and calls ProcessRoom regularly.
	/// </summary>
	public interface IRoom
	{
		string Id { get; set; }

		/// <summary>
		/// Called by the room manager for the save and load requests the room raises.
		/// </summary>
		Action<ILoadSaveObject> LoadSaveHandler { get; set; }

		void AddClient(GameState gs, string clientId, IBaseConnection conn, Dictionary<string, string> args, GameState currState);

		void AddCommand(GameState gs, string clientId, Command comm, int delayMs);

		void ProcessRoom();

		int NumClients();

		void Shutdown();

		bool HaveShutdown();
	}
}
