using Domain.Vhorse;

namespace Domain.Pelnevik
{
	/// <summary>
	/// This version's guild animal row (table PelnevikGuildAnimals); it is a VhorseGuildAnimal.
	/// </summary>
	public class PelnevikGuildAnimal : VhorseGuildAnimal
	{
	}
}
