// Stands in for the Unity engine API: Resources (text files from settings, host-built prefabs, blank art) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using StandIn;

namespace UnityEngine
{
	public class AssetBundle : Object { }

	public class TextAsset : Object
	{
		public byte[] bytes = new byte[0];
		public string text => new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF');
	}

	public static class Resources
	{
		static readonly Dictionary<(string, Type), Object> art = new Dictionary<(string, Type), Object>();

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path, Type type)
		{
			if (type.IsAssignableFrom(typeof(GameObject)) && Engine.Prefab(path) is GameObject g) return g;
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				var dir = Path.Combine(Settings.Get("GAME_RESOURCES", Path.Combine(AppContext.BaseDirectory, "Resources")), Path.GetDirectoryName(path));
				var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault() : null;
				return file == null ? null : new TextAsset { name = Path.GetFileName(path), bytes = File.ReadAllBytes(file) };
			}
			if (type.IsAbstract || type == typeof(GameObject) || type == typeof(Object)) return null;
			// Any path loaded as another concrete type yields a cached blank object, such as a 64
			// by 64 texture or sprite, where Unity returns null for an asset that doesn't exist.
			if (!art.TryGetValue((path, type), out var o) || o == null)
			{
				o = type == typeof(Sprite) ? Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f))
					: type == typeof(Texture) ? new Texture2D(64, 64) : (Object)Activator.CreateInstance(type);
				o.name = Path.GetFileName(path);
				art[(path, type)] = o;
			}
			return o;
		}
		public static void UnloadUnusedAssets() { }
	}
}
