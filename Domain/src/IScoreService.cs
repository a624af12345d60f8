namespace Domain
{
	/// <summary>
	/// The scores the game keeps for the current character, by score type.
	/// </summary>
	public interface IScoreService
	{
		long GetScore(GameState gs, int scoreTypeId);
	}
}
