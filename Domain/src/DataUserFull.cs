namespace Domain
{
	/// <summary>
	/// A user's public data as shown to other players.
	/// </summary>
	public class DataUserFull
	{
		public DataUser Data { get; set; }
	}
}
