// Stands in for the game's server: the program's start, `dotnet run --project stubs/GameServer -- [--port N]`.
using System;
using System.Threading;

namespace GameServer
{
	internal static class Program
	{
		private static int Main(string[] args)
		{
			int port = 0;
			
			for (int i = 0; i < args.Length; i++)
			{
				if (args[i] == "--port" && i + 1 < args.Length)
				{
					port = int.Parse(args[++i]);
				}
			}
			
			Server server = new Server();
			server.Start(port != 0 ? port : Server.PortFromGameSetting());
			Console.WriteLine("GameServer listening on " + server.baseUrl);
			
			ManualResetEventSlim done = new ManualResetEventSlim();
			Console.CancelKeyPress += (o, e) => { e.Cancel = true; done.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (o, e) => done.Set();
			done.Wait();
			server.Stop();
			return 0;
		}
	}
}
