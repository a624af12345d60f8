/*
 * Contract to look up a friend by user id and remove one.
 */
namespace Domain
{
	public interface IFriendService
	{
		Friend GetFriendByUserId(GameState gs, string userId);
		void RemoveFriend(GameState gs, Friend friend);
	}
}
