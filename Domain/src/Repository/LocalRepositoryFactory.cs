namespace Domain
{
	/// <summary>
	/// The client's repositories: every class is kept as JSON text in the string repository that
	/// the subclass supplies.
	/// </summary>
	public abstract class LocalRepositoryFactory : IRepositoryFactory
	{
		public abstract IStringRepository GetStringRepository();

		public IRepository<T> Find<T>()
		{
			return new LocalRepository<T>(GetStringRepository());
		}

		public IRepository<T> SpecificFind<T>(RepositoryCategory category)
		{
			return Find<T>();
		}
	}
}
