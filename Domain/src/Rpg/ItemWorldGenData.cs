namespace Domain.Rpg
{
	/// <summary>
	/// An item put down in a zone: the item itself (its Id names the item in the world too) and
	/// where it lies (X, Z) and its heading (Rot, degrees).
	/// </summary>
	public class ItemWorldGenData
	{
		public Item Item { get; set; }
		public float X { get; set; }
		public float Z { get; set; }
		public float Rot { get; set; }
	}
}
