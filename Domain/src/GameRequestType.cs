namespace Domain
{
	/// <summary>
	/// How a board game was made and who plays it: Local is several players at one device (hotseat),
	/// Ai is the player against the computer, Random and Friend are online games against a player
	/// found by the server or a friend who accepted a request.
	/// </summary>
	public enum GameRequestType
	{
		Local = 0,
		Ai = 1,
		Random = 2,
		Friend = 3,
		AsyncWithFriends = 4,
		TimedWithFriends = 5,
		Campaign = 6,
	}
}
