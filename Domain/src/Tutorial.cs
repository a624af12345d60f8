/*
 * A named tutorial and its steps in list order, with an empty list at the start.
 */
using System.Collections.Generic;

namespace Domain
{
	public class Tutorial
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public List<TutorialStep> Steps { get; set; }

		public Tutorial()
		{
			Steps = new List<TutorialStep>();
		}

		/// <summary>
		/// The step with this id, or null.
		/// </summary>
		public TutorialStep GetStep(int stepId)
		{
			if (Steps == null)
			{
				return null;
			}
			// If ids repeat, the first match wins; null entries are skipped.
			foreach (TutorialStep step in Steps)
			{
				if (step != null && step.Id == stepId)
				{
					return step;
				}
			}
			return null;
		}
	}
}
