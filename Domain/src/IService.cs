namespace Domain
{
	/// <summary>
	/// Marks a service class; the command dispatcher looks for XxxComm methods on registered services.
	/// </summary>
	public interface IService
	{
	}
}
