// Stand-in game server, console start: stands in for the game's web hosts and poll service.
using System;
using System.Threading;

static class Program
{
	static void Main()
	{
		string port = Environment.GetEnvironmentVariable("GAME_SERVER_PORT");
		using (StandInServer server = StandInServer.Start(string.IsNullOrEmpty(port) ? 5080 : int.Parse(port)))
		{
			Console.WriteLine("Stand-in server listening on " + server.Url);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
