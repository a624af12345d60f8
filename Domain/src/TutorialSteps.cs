namespace Domain
{
	/// <summary>
	/// Step ids the game code checks for.
	/// </summary>
	public static class TutorialSteps
	{
		public const int FeedingYourAnimal = 3;
	}
}
