// Stands in for the Unity engine API: Application, Time, Screen and SystemLanguage; paths come from settings.
using System;
using System.IO;
using StandIn;

namespace UnityEngine
{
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
		public static SystemLanguage systemLanguage => Enum.TryParse(Settings.Get("GAME_LANGUAGE", "English"), out SystemLanguage l) ? l : SystemLanguage.Unknown;
		public static string loadedLevelName => Engine.level;
		public static void LoadLevel(string name) => Engine.RequestLoad(name, false);
		public static AsyncOperation LoadLevelAsync(string name) => Engine.RequestLoad(name, true);
		public static void Quit() { Debug.Log("Application.Quit"); Engine.QuitRequested = true; }
		/// <summary>
		/// Only logs the link; Unity opens it in the device's browser.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
	}

	public static class Time
	{
		public static float time => (float)Engine.time;
		public static float deltaTime => Engine.FrameStep;
		public static float timeSinceLevelLoad => (float)(Engine.time - Engine.levelTime);
		public static int frameCount => Engine.frame;
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 2048 by 1536, whatever the window; Unity reports the real screen size.
		/// </summary>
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
