namespace Domain
{
	/// <summary>
	/// Which store SpecificFind picks. Optional data (such as generated worlds) may live in a store
	/// of its own; the factories here keep it with the rest.
	/// </summary>
	public enum RepositoryCategory
	{
		Default = 0,
		Optional = 1,
	}
}
