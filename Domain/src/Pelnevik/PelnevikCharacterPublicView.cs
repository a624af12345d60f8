using Domain.Vhorse;

namespace Domain.Pelnevik
{
	/// <summary>
	/// This version's public view; it is a VhorseCharacterPublicView, so it can be shown on the
	/// animals and characters of the game.
	/// </summary>
	public class PelnevikCharacterPublicView : VhorseCharacterPublicView
	{
	}
}
