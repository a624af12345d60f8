// Stands in for the IRC asset's SOCKS5 helper (IrcClasses.Proxy): opens a TCP connection to a host through a SOCKS5 proxy without authentication.
using System;
using System.Net.Sockets;
using System.Text;

namespace IrcClasses
{
	public static class Proxy
	{
		public static TcpClient Socks5Connect(string proxyHost, int proxyPort, string host, int port)
		{
			TcpClient client = new TcpClient(proxyHost, proxyPort);
			NetworkStream s = client.GetStream();
			s.Write(new byte[] { 5, 1, 0 }, 0, 3);
			byte[] reply = ReadExactly(s, 2);
			if (reply[0] != 5 || reply[1] != 0)
			{
				client.Close();
				throw new Exception("SOCKS5 proxy refused the connection method");
			}
			byte[] hostBytes = Encoding.ASCII.GetBytes(host);
			byte[] request = new byte[7 + hostBytes.Length];
			request[0] = 5;
			request[1] = 1;
			request[2] = 0;
			request[3] = 3;
			request[4] = (byte)hostBytes.Length;
			Array.Copy(hostBytes, 0, request, 5, hostBytes.Length);
			request[5 + hostBytes.Length] = (byte)(port >> 8);
			request[6 + hostBytes.Length] = (byte)port;
			s.Write(request, 0, request.Length);
			byte[] head = ReadExactly(s, 4);
			if (head[1] != 0)
			{
				client.Close();
				throw new Exception("SOCKS5 proxy could not connect to " + host + ":" + port + " (code " + head[1] + ")");
			}
			int addrLen = head[3] == 1 ? 4 : head[3] == 4 ? 16 : ReadExactly(s, 1)[0];
			ReadExactly(s, addrLen + 2);
			return client;
		}

		private static byte[] ReadExactly(NetworkStream s, int count)
		{
			byte[] buffer = new byte[count];
			int got = 0;
			while (got < count)
			{
				int n = s.Read(buffer, got, count - got);
				if (n <= 0)
				{
					throw new Exception("SOCKS5 proxy closed the connection");
				}
				got += n;
			}
			return buffer;
		}
	}
}
