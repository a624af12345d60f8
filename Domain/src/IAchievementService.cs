namespace Domain
{
	public interface IAchievementService
	{
		/// <summary>
		/// True when the current character has earned the achievement.
		/// </summary>
		bool HasAchievement(GameState gs, int achievementId);
	}
}
