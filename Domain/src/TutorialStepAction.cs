namespace Domain
{
	/// <summary>
	/// What a step waits for: a command or button by Name (Args narrows it), or "none". An Arrow
	/// action is no wait but an arrow the step shows: Name its direction, Args the point it points
	/// at as "x y" on the 1024 x 768 design screen.
	/// </summary>
	public class TutorialStepAction
	{
		public TutorialStepActionTypes ActionType { get; set; }
		public string Name { get; set; }
		public string Args { get; set; }
	}
}
