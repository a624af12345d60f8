namespace Domain
{
	/// <summary>
	/// What a step waits for: a command or button by Name (Args narrows it), or "none".
	/// </summary>
	public class TutorialStepAction
	{
		public TutorialStepActionTypes ActionType { get; set; }
		public string Name { get; set; }
		public string Args { get; set; }
	}
}
