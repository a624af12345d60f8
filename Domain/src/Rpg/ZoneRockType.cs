/*
 * Rock type id with chance and size scales, each starting at 1.
 */
namespace Domain.Rpg
{
	public class ZoneRockType
	{
		public int RockTypeId { get; set; }
		public float ChanceScale { get; set; }
		public float MinSizeScale { get; set; }
		public float MaxSizeScale { get; set; }

		public ZoneRockType()
		{
			ChanceScale = 1;
			MinSizeScale = 1;
			MaxSizeScale = 1;
		}
	}
}
