// The start: registers the scenes and prefabs, loads the first scene, then plays the player's typed commands.
using System;
using System.IO;
using StandIn;

static class Program
{
	static int Main(string[] args)
	{
		Engine.Log += Console.WriteLine;
		Session session = Session.Start();
		TextReader input = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
		string line;
		while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
		{
			if (line.Trim() == "quit")
				break;
			Console.Write(session.Do(line));
		}
		return 0;
	}
}
