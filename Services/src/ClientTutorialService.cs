using System;
using System.Collections.Generic;
using System.Globalization;
using Domain;

namespace Services
{
	/// <summary>
	/// Tutorials on the client. While a step waits for buttons, only those buttons can be clicked,
	/// and clicking one finishes the step. Each step's message and arrows are shown when the step
	/// starts, and hidden when the tutorial ends. The platform draws them.
	/// </summary>
	public abstract class ClientTutorialService : TutorialService
	{
		/// <summary>
		/// Outside a tutorial, or in a step that waits for no button, every button can be clicked.
		/// A button action named "none" blocks every button.
		/// </summary>
		public override bool CanClickButton(GameState gs, string buttonName)
		{
			IList<TutorialStepAction> actions = GetCurrentActions(gs, TutorialStepActionTypes.Button);
			if (actions == null || actions.Count < 1)
			{
				return true;
			}
			foreach (TutorialStepAction action in actions)
			{
				if (action.Name == buttonName)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Clicking the button the current step waits for finishes the step.
		/// </summary>
		public override void OnClickButton(GameState gs, string buttonName)
		{
			IList<TutorialStepAction> actions = GetCurrentActions(gs, TutorialStepActionTypes.Button);
			if (actions == null)
			{
				return;
			}
			foreach (TutorialStepAction action in actions)
			{
				if (action.Name == buttonName)
				{
					FinishCurrentTutorialStep(gs);
					return;
				}
			}
		}

		/// <summary>
		/// Shows the message of the step now current, centred, and the arrows it names in place of
		/// the last step's.
		/// </summary>
		public override bool StartCurrentTutorialStep(GameState gs)
		{
			CharacterTutorial ct = GetCurrentTutorial(gs);
			TutorialStep step = GetCurrentStep(gs, ct);
			HideAllArrows(gs);
			ShowProgress(gs);
			if (step == null)
			{
				HideMessage(gs);
				return false;
			}
			ShowMessage(gs, step.Message, -1, -1);
			foreach (TutorialStepAction arrow in GetCurrentActions(gs, TutorialStepActionTypes.Arrow))
			{
				string[] xy = (arrow.Args ?? string.Empty).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				float x, y;
				if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) &&
					float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
				{
					ShowArrow(gs, arrow.Name, x, y);
				}
			}
			return true;
		}

		public override void OnFinishTutorial(GameState gs, Tutorial tut)
		{
			base.OnFinishTutorial(gs, tut);
			HideAllArrows(gs);
			HideMessage(gs);
			ShowProgress(gs);
		}

		/// <summary>
		/// The HUD and an open quest list show where the player now is.
		/// </summary>
		protected void ShowProgress(GameState gs)
		{
			gs.Dispatch("HUD");
			IScreenService ss = gs.fact.GetInstance<IScreenService>();
			if (ss != null && ss.IsOpen(gs, "Quests"))
			{
				ss.ShowScreenData(gs, "Quests", null);
			}
		}
	}
}
