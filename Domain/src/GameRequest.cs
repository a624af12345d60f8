using System.Collections.Generic;

namespace Domain
{
	/// <summary>
	/// A request to start an online game: sent by SenderId to the other players, or, for a Random
	/// request, waiting for the server to find an opponent.
	/// </summary>
	public class GameRequest
	{
		public string Id { get; set; }
		public string SenderId { get; set; }
		public GameRequestType RequestType { get; set; }
		public List<GameRequestPlayer> Players { get; set; }

		public GameRequest()
		{
			Players = new List<GameRequestPlayer>();
		}
	}
}
