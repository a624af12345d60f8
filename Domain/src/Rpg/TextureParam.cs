namespace Domain.Rpg
{
	/// <summary>
	/// A procedural texture parameter picked at random between MinVal and MaxVal.
	/// </summary>
	public class TextureParam
	{
		public string Name { get; set; }
		public bool IsInteger { get; set; }
		public float MinVal { get; set; }
		public float MaxVal { get; set; }
	}
}
