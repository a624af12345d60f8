namespace Domain.Rpg
{
	/// <summary>
	/// How LineGenService draws a wobbly, variable-width line (roads, walls, ramps) or a circle
	/// made of such lines. The defaults give a straight line one cell wide.
	/// </summary>
	public class LineGenParameters
	{
		public int Seed { get; set; }
		public int WidthSize { get; set; }
		public int MinWidthSize { get; set; }
		public int MaxWidthSize { get; set; }
		public int WidthSizeChangeAmount { get; set; }
		public float WidthSizeChangeChance { get; set; }
		public float MaxWidthPosDrift { get; set; }
		public float WidthPosShiftChance { get; set; }
		public int WidthPosShiftSize { get; set; }
		public int InitialNoPosShiftLength { get; set; }
		public float LinePathNoiseScale { get; set; }
		public float XRadius { get; set; }
		public float YRadius { get; set; }

		public LineGenParameters()
		{
			WidthSize = 1;
			MinWidthSize = 1;
			MaxWidthSize = 1;
		}
	}
}
