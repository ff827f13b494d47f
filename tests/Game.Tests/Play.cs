// Runs each test body as a fresh start of the game: its own load of the game's assemblies (fresh statics),
// a fresh GAME_HOME, and the stand-in server shared by the whole test run.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	static StandInServer server;
	static readonly string[] Isolated = { "Game", "Stubs", "Host", "Game.Tests", "LitJson", "ICSharpCode.SharpZipLib" };

	/// <summary>A fresh, empty GAME_HOME folder.</summary>
	public static string NewHome()
	{
		string home = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(home);
		return home;
	}

	/// <summary>Runs body (a lambda that captures nothing) in a fresh start of the game, with the server up unless serverUp is false.</summary>
	public static void Run(Action body, string home = null, bool serverUp = true, string language = null)
	{
		server ??= StandInServer.Start();
		Environment.SetEnvironmentVariable("GAME_HOME", home ?? NewHome());
		Environment.SetEnvironmentVariable("GAME_SERVER", serverUp ? server.Url : null);
		Environment.SetEnvironmentVariable("GAME_LANGUAGE", language);
		string dir = AppContext.BaseDirectory;
		AssemblyLoadContext alc = new GameContext(dir);
		Assembly tests = alc.LoadFromAssemblyPath(Path.Combine(dir, "Game.Tests.dll"));
		MethodBase m = tests.ManifestModule.ResolveMethod(body.Method.MetadataToken);
		object target = m.IsStatic ? null : RuntimeHelpers.GetUninitializedObject(m.DeclaringType);
		try
		{
			m.Invoke(target, null);
		}
		catch (TargetInvocationException e)
		{
			System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}

	class GameContext : AssemblyLoadContext
	{
		readonly string dir;
		public GameContext(string dir) { this.dir = dir; }
		protected override Assembly Load(AssemblyName name)
		{
			return Array.IndexOf(Isolated, name.Name) >= 0 ? LoadFromAssemblyPath(Path.Combine(dir, name.Name + ".dll")) : null;
		}
	}
}
