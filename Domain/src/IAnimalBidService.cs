namespace Domain
{
	/// <summary>
	/// The service that holds the bid commands on animals.
	/// </summary>
	public interface IAnimalBidService : IService
	{
	}
}
