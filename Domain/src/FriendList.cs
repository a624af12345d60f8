using System.Collections.Generic;

namespace Domain
{
	/// <summary>
	/// The player's friends, kept in GameState.friends.
	/// </summary>
	public class FriendList
	{
		public IList<Friend> Data { get; set; }

		public FriendList()
		{
			Data = new List<Friend>();
		}
	}
}
