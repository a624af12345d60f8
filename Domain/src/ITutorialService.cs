/*
 * Contract for tutorial flow: current tutorial and step, checks on commands, buttons and moving
 * pieces, and starting or finishing tutorials.
 */
namespace Domain
{
	public interface ITutorialService
	{
		CharacterTutorial GetCurrentTutorial(GameState gs);
		TutorialStep GetCurrentStep(GameState gs, CharacterTutorial ct);
		bool HaveTutorialCommand(GameState gs);
		bool CanPerformTutorialCommand(GameState gs, Command comm);
		bool CanClickButton(GameState gs, string buttonName);
		void OnClickButton(GameState gs, string buttonName);
		bool CanMovePiece(GameState gs, int pieceId);
		bool FinishCurrentTutorialStep(GameState gs);
		/// <summary>
		/// allowRestart defaults to false; starting and finishing report a Result rather than a
		/// bool.
		/// </summary>
		Result StartTutorial(GameState gs, string name, bool allowRestart = false);
		Result FinishTutorial(GameState gs, int tid);
		void HideAllArrows(GameState gs);
		void HideMessage(GameState gs);
	}
}
