// Stands in for the Unity engine API: Application, Time, Screen and the platform enums; paths come from settings.
using System;
using System.IO;
using StandIn;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish,
		French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian,
		Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian,
		Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public static class Application
	{
		public static string persistentDataPath => Directory.CreateDirectory(Path.Combine(Settings.Home, "persistent")).FullName;
		public static string streamingAssetsPath => Settings.Get("GAME_STREAMING_ASSETS", Path.Combine(AppContext.BaseDirectory, "StreamingAssets"));
		public static string dataPath => AppContext.BaseDirectory.TrimEnd('/', '\\');
		public static SystemLanguage systemLanguage => Enum.TryParse(Settings.Get("GAME_LANGUAGE", "English"), out SystemLanguage l) ? l : SystemLanguage.Unknown;
		public static RuntimePlatform platform => RuntimePlatform.Android;
		public static bool isEditor => false;
		public static string loadedLevelName => Engine.level;
		public static int loadedLevel => Engine.sceneOrder.IndexOf(Engine.level);
		public static void LoadLevel(string name) => Engine.RequestLoad(name, false);
		public static void LoadLevel(int index) => Engine.RequestLoad(index >= 0 && index < Engine.sceneOrder.Count ? Engine.sceneOrder[index] : "#" + index, false);
		public static AsyncOperation LoadLevelAsync(string name) => Engine.RequestLoad(name, true);
		public static void Quit() { Debug.Log("Application.Quit"); Engine.QuitRequested = true; }
		public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float time => (float)Engine.time;
		public static float deltaTime => Engine.FrameStep * timeScale;
		public static float fixedDeltaTime => Engine.FrameStep;
		public static float unscaledTime => (float)Engine.realTime;
		public static float unscaledDeltaTime => Engine.FrameStep;
		public static float realtimeSinceStartup => (float)Engine.realTime;
		public static float timeSinceLevelLoad => (float)(Engine.time - Engine.levelTime);
		public static int frameCount => Engine.frame;
	}

	public static class Screen
	{
		public static int width => 2048;
		public static int height => 1536;
	}
}

namespace StandIn
{
	static class Settings
	{
		internal static string Get(string name, string fallback) => Environment.GetEnvironmentVariable(name) is string s && s != "" ? s : fallback;
		internal static string Home => Settings.Get("GAME_HOME", Path.Combine(Directory.GetCurrentDirectory(), ".run"));
	}
}
