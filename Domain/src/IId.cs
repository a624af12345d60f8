namespace Domain
{
	/// <summary>
	/// A row with an int id, e.g. an entry in a selection list.
	/// </summary>
	public interface IId
	{
		int Id { get; set; }
	}
}
