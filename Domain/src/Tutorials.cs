namespace Domain
{
	/// <summary>
	/// Tutorial ids the game code checks for.
	/// </summary>
	public static class Tutorials
	{
		public const int LearningToTame = 2;
	}
}
