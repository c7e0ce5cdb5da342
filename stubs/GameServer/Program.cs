// Stand-in for the game's server: the console program.
//   GameServer [port] [--appVer X.Y] [--appSeason N] [--resources DIR]
// port defaults to 8787 (the client's default GAME_SERVER_URL http://127.0.0.1:8787/vegas/). The users'
// state is kept in GAME_DATA_DIR (server_state.json) when that is set.
using System;
using System.Threading;

namespace GameServer
{
	static class Program
	{
		static int Main(string[] args)
		{
			var settings = new GameServerSettings { Log = true };
			int port = 8787;
			for (int i = 0; i < args.Length; i++)
			{
				string arg = args[i];
				string value = i + 1 < args.Length ? args[i + 1] : null;
				if (arg == "--appVer") { settings.AppVersion = value; i++; }
				else if (arg == "--appSeason") { settings.AppSeason = value; i++; }
				else if (arg == "--resources") { settings.ResourcesDir = value; i++; }
				else if (!int.TryParse(arg, out port))
				{
					Console.Error.WriteLine("usage: GameServer [port] [--appVer X.Y] [--appSeason N] [--resources DIR]");
					return 2;
				}
			}
			GameServerHost server = GameServerHost.Start(port, settings);
			Console.WriteLine("#GameServer listening on " + server.BaseUrl);
			var stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
			stop.WaitOne();
			server.Stop();
			return 0;
		}
	}
}
