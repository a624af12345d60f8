using System.Collections.Generic;

namespace Domain
{
	/// <summary>
	/// One step of a tutorial; NextId names the step that follows, and a missing next step ends the
	/// tutorial.
	/// </summary>
	public class TutorialStep
	{
		public int Id { get; set; }
		public int NextId { get; set; }
		public string Message { get; set; }
		public string Description { get; set; }
		public long ExpReward { get; set; }
		public List<TutorialStepAction> Actions { get; set; }
		public List<TutorialRewards> Rewards { get; set; }

		public TutorialStep()
		{
			Actions = new List<TutorialStepAction>();
			Rewards = new List<TutorialRewards>();
		}
	}
}
