/*
 * Kinds of action a tutorial step can hold, with None as 0.
 */
namespace Domain
{
	public enum TutorialStepActionTypes
	{
		None = 0,
		Command = 1,
		Button = 2,
		CombatMove = 3,
		CombatMoveBlock = 4,
		Arrow = 5,
	}
}
