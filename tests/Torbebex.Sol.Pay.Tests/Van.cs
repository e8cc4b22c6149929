using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using VanServer;

namespace Torbebex.Sol.Pay.Tests
{
	/// <summary>
	/// The stand-in VAN server on 127.0.0.1 and a free port, for one test.
	/// </summary>
	internal class Van : IDisposable
	{
		private Server _server = new Server(0);

		public Van()
		{
			this._server.Start();
			Thread thread = new Thread(new ThreadStart(this._server.Serve));
			thread.IsBackground = true;
			thread.Start();
		}

		public int Port
		{
			get{return this._server.Port;}
		}

		public void Dispose()
		{
			this._server.Stop();
		}

		/// <summary>
		/// A port on 127.0.0.1 that nothing listens on.
		/// </summary>
		public static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>
		/// A port on 127.0.0.1 where a server takes one request and hangs up without a reply.
		/// </summary>
		public static int HangingUpPort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Thread thread = new Thread(delegate()
			{
				TcpClient client = listener.AcceptTcpClient();
				NetworkStream stream = client.GetStream();
				int last = 0;
				int b;
				while((b = stream.ReadByte()) >= 0 && !(last == 0x03 && b == 0x0D))
				{
					last = b;
				}
				client.Close();
				listener.Stop();
			});
			thread.IsBackground = true;
			thread.Start();
			return ((IPEndPoint)listener.LocalEndpoint).Port;
		}
	}
}
