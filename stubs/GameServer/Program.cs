// Stand-in for the game's server: serves data/ on http://127.0.0.1:PORT/ (PORT from GAME_SERVER_PORT, default 8085).
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
	static class Program
	{
		static void Main()
		{
			string port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
			int number = string.IsNullOrEmpty(port) ? 8085 : int.Parse(port);
			GameServerHost.Start(number, Path.Combine(AppContext.BaseDirectory, "data"));
			Console.WriteLine("[Server] listening on http://127.0.0.1:" + number + "/");
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
