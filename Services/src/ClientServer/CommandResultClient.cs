using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Domain;
using Domain.ClientServer;

namespace Services.ClientServer
{
	/// <summary>
	/// Client of a room on a remote server over TCP. Each line is one text: the first line sent is
	/// the connect command followed by " userid &lt;userId&gt;", then every batch of commands
	/// serialized on one line. Each line received goes to the text handler when there is one,
	/// else it is read into results for the result handler. "OkConnected" or "ErrorConnected" is
	/// handed to the text handler once the connection is made or has failed.
	/// </summary>
	public class CommandResultClient : ICommandResultClient, IBaseConnection
	{
		public const int ConnectTimeoutMs = 10000;
		public const string OkConnected = "OkConnected";
		public const string ErrorConnected = "ErrorConnected";

		public ResponseHandler Handler { get; set; }
		public StringBuilder readBuffer { get; private set; }

		private ResultResponseHandler _resultHandler;
		private TcpClient _client;
		private Stream _stream;
		private object _sendLock = new object();
		private bool _shutdown = true;

		public CommandResultClient()
		{
			readBuffer = new StringBuilder();
		}

		public void StartCommandResponse(string host, int port, string userId, string firstCommand,
			ResultResponseHandler resultHandler, ResponseHandler textHandler)
		{
			_resultHandler = resultHandler;
			Handler = textHandler;
			try
			{
				_client = new TcpClient();
				if (!_client.ConnectAsync(host, port).Wait(ConnectTimeoutMs))
				{
					throw new IOException("Timed out connecting to " + host + ":" + port);
				}
				_stream = _client.GetStream();
				_shutdown = false;
			}
			catch (Exception e)
			{
				LocalTrace.TraceException(e, "Realtime connect");
				Close();
				Deliver(ErrorConnected);
				return;
			}

			Thread reader = new Thread(ReadLoop);
			reader.IsBackground = true;
			reader.Start();

			Deliver(OkConnected);
			if (!string.IsNullOrEmpty(firstCommand))
			{
				Send(firstCommand + " userid " + userId);
			}
		}

		public void SendCommands(IList<Command> commands)
		{
			if (commands == null || commands.Count < 1)
			{
				return;
			}
			CommandResultSerializer crs = new CommandResultSerializer();
			Send(crs.SerializeCommands(commands));
		}

		/// <summary>
		/// Writes one line to the server.
		/// </summary>
		public void Send(string txt)
		{
			if (_shutdown || txt == null)
			{
				return;
			}
			byte[] bytes = Encoding.UTF8.GetBytes(txt.Replace("\n", " ") + "\n");
			try
			{
				lock (_sendLock)
				{
					_stream.Write(bytes, 0, bytes.Length);
					_stream.Flush();
				}
			}
			catch (Exception e)
			{
				LocalTrace.TraceException(e, "Realtime send");
				Close();
			}
		}

		private void ReadLoop()
		{
			byte[] buffer = new byte[8192];
			char[] chars = new char[Encoding.UTF8.GetMaxCharCount(buffer.Length)];
			Decoder decoder = Encoding.UTF8.GetDecoder();
			try
			{
				while (!_shutdown)
				{
					int count = _stream.Read(buffer, 0, buffer.Length);
					if (count < 1)
					{
						break;
					}
					int numChars = decoder.GetChars(buffer, 0, count, chars, 0);
					List<string> lines = new List<string>();
					lock (readBuffer)
					{
						readBuffer.Append(chars, 0, numChars);
						string text = readBuffer.ToString();
						int end = text.LastIndexOf('\n');
						if (end >= 0)
						{
							lines.AddRange(text.Substring(0, end).Split('\n'));
							readBuffer.Remove(0, end + 1);
						}
					}
					foreach (string line in lines)
					{
						Deliver(line.TrimEnd('\r'));
					}
				}
			}
			catch (Exception e)
			{
				if (!_shutdown)
				{
					LocalTrace.TraceException(e, "Realtime read");
				}
			}
			Close();
		}

		private void Deliver(string txt)
		{
			if (string.IsNullOrEmpty(txt))
			{
				return;
			}
			ResponseHandler textHandler = Handler;
			if (textHandler != null)
			{
				textHandler(this, txt);
				return;
			}
			ResultResponseHandler resultHandler = _resultHandler;
			if (resultHandler == null || txt == OkConnected || txt == ErrorConnected)
			{
				return;
			}
			CommandResultSerializer crs = new CommandResultSerializer();
			IList<Result> results = crs.DeserializeResultsFromRealtimeServer(txt);
			if (results != null && results.Count > 0)
			{
				resultHandler(this, results);
			}
		}

		public void Close()
		{
			_shutdown = true;
			if (_client != null)
			{
				_client.Close();
			}
		}

		public bool IsLocal()
		{
			return false;
		}

		public bool HaveShutdown()
		{
			return _shutdown;
		}
	}
}
