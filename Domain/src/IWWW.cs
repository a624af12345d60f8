namespace Domain
{
	/// <summary>
	/// One web request: posts postData to uri and passes the answer text to the callback.
	/// </summary>
	public interface IWWW
	{
		void GetData(GameState gs, string uri, string postData, ClientStringCallback callback);
	}
}
