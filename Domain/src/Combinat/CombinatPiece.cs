namespace Domain.Combinat
{
	/// <summary>
	/// A piece of the board game: its health now, and how many times pieces were combined into it.
	/// </summary>
	public class CombinatPiece : BasePiece
	{
		public int CurrHealth { get; set; }
		public int Upgrades { get; set; }
	}
}
