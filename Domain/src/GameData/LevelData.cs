namespace Domain
{
	/// <summary>
	/// The experience for reaching the level in Id: CurrExp within that level, TotalExp in all.
	/// </summary>
	public class LevelData
	{
		public int Id { get; set; }
		public long CurrExp { get; set; }
		public long TotalExp { get; set; }
	}
}
