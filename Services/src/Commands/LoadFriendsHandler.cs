using Domain;

namespace Services.Commands
{
	/// <summary>
	/// The friend list becomes gs.friends; an open Friends screen shows it again.
	/// </summary>
	public class LoadFriendsHandler : IResultHandler, ISetupDictionary
	{
		public object GetKey()
		{
			return "LoadFriends";
		}

		public bool HandleResult(GameState gs, Result res)
		{
			if (gs == null || gs.fact == null || res == null || !res.Ok)
			{
				return false;
			}
			FriendList friends = res.Data as FriendList;
			if (friends == null)
			{
				return false;
			}
			gs.friends = friends;
			IScreenService ss = gs.fact.GetInstance<IScreenService>();
			if (ss != null && ss.IsOpen(gs, "Friends"))
			{
				ss.ShowScreenData(gs, "Friends", null);
			}
			return true;
		}
	}
}
