namespace Domain.Rpg
{
	/// <summary>
	/// A place an item is worn: the bone it hangs on with its offset, rotation and scale, and
	/// where it shows on the paper doll. SlotType 1 is an avatar look, 2 equipment.
	/// </summary>
	public class EquipSlot
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public int SlotType { get; set; }
		public bool IsStatic { get; set; }
		public string BoneName { get; set; }
		public float BonePosX { get; set; }
		public float BonePosY { get; set; }
		public float BonePosZ { get; set; }
		public float RotateX { get; set; }
		public float RotateY { get; set; }
		public float RotateZ { get; set; }
		public float Scale { get; set; }
		public float ItemStatScaling { get; set; }
		public float PaperDollX { get; set; }
		public float PaperDollY { get; set; }
	}
}
