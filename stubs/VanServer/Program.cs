// Stand-in for the card network's (VAN's) server, which can't be had here: it listens on
// 127.0.0.1 and answers the dialog's card and cash-receipt requests by its own rules.
using System;

namespace VanServer
{
	/// <summary>
	/// Starts the stand-in VAN server: VanServer.exe [port], 9531 by default.
	/// </summary>
	public class Program
	{
		public static void Main(string[] args)
		{
			Server server = new Server((args.Length > 0) ? int.Parse(args[0]) : 9531);
			server.Start();
			Console.WriteLine("VAN stand-in listening on 127.0.0.1:{0}", server.Port);
			server.Serve();
		}
	}
}
