namespace Domain
{
	/// <summary>
	/// A character's progress in one tutorial.
	/// </summary>
	public class CharacterTutorial
	{
		public int TutorialId { get; set; }
		public int CurrentTutorialStepId { get; set; }
		public bool Completed { get; set; }
	}
}
