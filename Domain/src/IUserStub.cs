namespace Domain
{
	/// <summary>
	/// The least that identifies a user: the account id.
	/// </summary>
	public interface IUserStub
	{
		string Id { get; }
	}
}
