using Domain.Vhorse;

namespace Domain.Pelnevik
{
	/// <summary>
	/// This version's appearance row; its members are those of VhorseCharacterAppearance.
	/// </summary>
	public class PelnevikCharacterAppearance : VhorseCharacterAppearance
	{
	}
}
