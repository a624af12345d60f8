using System.Text;
using Domain.ClientServer;

namespace Services.ClientServer
{
	/// <summary>
	/// An in-process pipe between a local client and its room. ClientSend hands the client's text to
	/// Handler (the room); Send hands the room's text to ClientHandler (the client).
	/// </summary>
	public class LocalBaseClientConnection : IBaseConnection
	{
		public ResponseHandler Handler { get; set; }
		public ResponseHandler ClientHandler { get; set; }

		/// <summary>
		/// The text last delivered to the client.
		/// </summary>
		public StringBuilder readBuffer { get; private set; }

		private bool _closed;

		public LocalBaseClientConnection()
		{
			readBuffer = new StringBuilder();
		}

		public void Send(string txt)
		{
			ResponseHandler handler = ClientHandler;
			if (_closed || handler == null || string.IsNullOrEmpty(txt))
			{
				return;
			}
			lock (readBuffer)
			{
				readBuffer.Clear();
				readBuffer.Append(txt);
			}
			handler(this, txt);
		}

		public void ClientSend(string txt)
		{
			ResponseHandler handler = Handler;
			if (_closed || handler == null || string.IsNullOrEmpty(txt))
			{
				return;
			}
			handler(this, txt);
		}

		public void Close()
		{
			_closed = true;
			Handler = null;
			ClientHandler = null;
		}
	}
}
