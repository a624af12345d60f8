/*
 * Tutorial ids; the only one named is 1.
 */
namespace Domain
{
	public enum TutorialId
	{
		GettingStarted = 1,
	}
}
