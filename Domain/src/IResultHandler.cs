namespace Domain
{
	/// <summary>
	/// Shows one kind of result on the client; the key is the result (command) name.
	/// </summary>
	public interface IResultHandler : ISetupDictionary
	{
		bool HandleResult(GameState gs, Result res);
	}
}
