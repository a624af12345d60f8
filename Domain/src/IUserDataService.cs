/*
 * Loads a full user by database id, optionally naming a character id.
 */
namespace Domain
{
	public interface IUserDataService
	{
		DataUserFull LoadFullUser(GameState gs, long dbId, string charId = "");
	}
}
