namespace Domain
{
	/// <summary>
	/// A class collected into a dictionary by ReflectionService.SetupDictionary, under GetKey().
	/// </summary>
	public interface ISetupDictionary
	{
		object GetKey();
	}
}
