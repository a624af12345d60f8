using Domain.Rpg;

namespace Domain.Vhorse
{
	/// <summary>
	/// Moving to a zone also carries the animal the player arrives on.
	/// </summary>
	public class VhorseMoveToZoneData : MoveToZoneData
	{
		public Animal Animal { get; set; }
	}
}
