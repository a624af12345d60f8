using System.Text;

namespace Domain.ClientServer
{
	/// <summary>
	/// One client's connection as the room sees it. Text the client sends goes to Handler; Send
	/// delivers text to the client.
	/// </summary>
	public interface IBaseConnection
	{
		StringBuilder readBuffer { get; }

		ResponseHandler Handler { get; set; }

		void Send(string txt);

		void Close();
	}
}
