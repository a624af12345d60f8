namespace Domain.ClientServer
{
	/// <summary>
	/// A request from a room to its manager to store an object.
	/// </summary>
	public interface ILoadSaveObject
	{
		LoadSaveAction Action { get; }

		object GetData();
	}
}
