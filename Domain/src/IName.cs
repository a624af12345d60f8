namespace Domain
{
	/// <summary>
	/// A row with a name to list it by.
	/// </summary>
	public interface IName
	{
		string Name { get; }
	}
}
