namespace Domain
{
	/// <summary>
	/// Hands out the repository that keeps objects of one class. Every repository it returns is also
	/// an IQueryRepository of the same class.
	/// </summary>
	public interface IRepositoryFactory
	{
		IRepository<T> Find<T>();
		IRepository<T> SpecificFind<T>(RepositoryCategory category);
	}
}
