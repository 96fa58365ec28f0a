// Stand-in for the game's server: the console start, `GameServer PORT` (default 5080).
using System;
using System.Threading;

namespace Vellatix.GameServerStub
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 5080;
			var server = Server.Start(port);
			Console.WriteLine($"Game server stand-in on http://127.0.0.1:{port}/ (realtime ws://127.0.0.1:{port}/realtime?v=1)");
			using var stop = new ManualResetEventSlim();
			Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.Set(); };
			stop.Wait();
			server.Stop();
		}
	}
}
