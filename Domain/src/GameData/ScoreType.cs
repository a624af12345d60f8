namespace Domain
{
	/// <summary>
	/// A score the game keeps per character; achievements track one by Name.
	/// </summary>
	public class ScoreType
	{
		public int Id { get; set; }
		public string Name { get; set; }
		/// <summary>
		/// The currency whose quantity is the score; 0 when it counts none.
		/// </summary>
		public int CurrencyTypeId { get; set; }
	}
}
