using Domain.Rpg;

namespace Domain.Vhorse
{
	/// <summary>
	/// A world monster that is an animal: the animal shown (and ridden) at that spot.
	/// </summary>
	public class VhorseMonsterGenData : MonsterGenData
	{
		public Animal Animal { get; set; }
	}
}
