// Stands in for the Unity engine API: PlayerPrefs, written through to GAME_HOME/PlayerPrefs.json.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using StandIn;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string FilePath => Path.Combine(Settings.Home, "PlayerPrefs.json");

		static string readPath;
		static Dictionary<string, object> read;

		// The file is read once per GAME_HOME; every Set writes it through.
		internal static Dictionary<string, object> Read()
		{
			if (readPath == FilePath) return read;
			var d = read = new Dictionary<string, object>();
			readPath = FilePath;
			if (!File.Exists(FilePath)) return d;
			using var doc = JsonDocument.Parse(File.ReadAllText(FilePath));
			foreach (var p in doc.RootElement.EnumerateObject())
				d[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : (object)p.Value.GetInt32();
			return d;
		}

		static void Write(string key, object value)
		{
			var d = Read();
			d[key] = value;
			Directory.CreateDirectory(Settings.Home);
			using var s = File.Create(FilePath);
			using var w = new Utf8JsonWriter(s, new JsonWriterOptions { Indented = true });
			w.WriteStartObject();
			foreach (var p in d)
			{
				w.WritePropertyName(p.Key);
				if (p.Value is string str) w.WriteStringValue(str);
				else w.WriteNumberValue((int)p.Value);
			}
			w.WriteEndObject();
		}

		static T Get<T>(string key, T fallback) => Read().TryGetValue(key, out var v) && v is T t ? t : fallback;
		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
		public static void SetInt(string key, int value) => Write(key, value);
		public static void SetString(string key, string value) => Write(key, value ?? "");
		public static bool HasKey(string key) => Read().ContainsKey(key);
		/// <summary>
		/// Does nothing here, since every Set already writes the file, whereas Unity's Save is what
		/// flushes changes to disk.
		/// </summary>
		public static void Save() { }
	}
}
