namespace Domain
{
	/// <summary>
	/// A look for one slot of the avatar ("eye", "skin", "gender", "head", "haircolor").
	/// </summary>
	public class SkinType
	{
		public int Id { get; set; }
		public string NameId { get; set; }
		public string Slot { get; set; }
		public float color_r { get; set; }
		public float color_g { get; set; }
		public float color_b { get; set; }
	}
}
