using Domain.Pelnevik;

namespace Domain.Vhorse
{
	/// <summary>
	/// The game data the horse game loads; its members are those of PelnevikGameData.
	/// </summary>
	public class VhorseGameData : PelnevikGameData
	{
	}
}
