// Stand-in for the game's server: the console program, `GameServer [--port N] [--data DIR]`; DIR defaults to the
// data/ holding settings.json in the program's folder or the nearest one above it (the repo's), else ./data, the
// port to the one of DIR/settings.json's "server".
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
	public class Program
	{
		public static int Main(string[] args)
		{
			int port = -1;
			string dir = null;
			for (int i = 0; i < args.Length; i += 2)
			{
				if (i + 1 < args.Length && args[i] == "--port")
				{
					port = int.Parse(args[i + 1]);
				}
				else if (i + 1 < args.Length && args[i] == "--data")
				{
					dir = args[i + 1];
				}
				else
				{
					Console.Error.WriteLine("usage: GameServer [--port N] [--data DIR]");
					return 2;
				}
			}
			dir = Path.GetFullPath(dir ?? FindDataDir());
			if (port < 0)
			{
				string server = Json.Str(Json.Parse(File.ReadAllText(Path.Combine(dir, "settings.json"))), "server");
				port = new Uri(server).Port;
			}
			Server s = Server.Start(port, dir);
			s.Log = Console.Out;
			Console.WriteLine("game server stand-in on " + s.Url + " serving " + dir);
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}

		static string FindDataDir()
		{
			for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
			{
				string data = Path.Combine(d.FullName, "data");
				if (File.Exists(Path.Combine(data, "settings.json")))
				{
					return data;
				}
			}
			return Path.Combine(Environment.CurrentDirectory, "data");
		}
	}
}
