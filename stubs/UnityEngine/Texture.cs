// Stands in for the Unity engine API: Texture2D (real pixels, PNG encode/decode), Sprite, Material, Font.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color32[] pixels;
		public TextureFormat format { get; private set; }
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width; this.height = height; this.format = format;
			pixels = new Color32[width * height];
		}

		public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
		public Color[] GetPixels() => Array.ConvertAll(pixels, p => (Color)p);
		/// <summary>
		/// The array replaces the pixels whatever its length, whereas Unity rejects an array whose
		/// length isn't width × height.
		/// </summary>
		public void SetPixels(Color[] colors) => pixels = Array.ConvertAll(colors, c => (Color32)c);
		/// <summary>
		/// There is no GPU copy, so Apply does nothing, and pixels set earlier are already the ones
		/// read and encoded.
		/// </summary>
		public void Apply() { }

		public byte[] EncodeToPNG()
		{
			int bpp = format == TextureFormat.RGB24 ? 3 : 4;
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
			{
				var row = new byte[width * bpp + 1];
				for (int y = height - 1; y >= 0; y--)
				{
					for (int x = 0; x < width; x++)
					{
						var p = pixels[y * width + x];
						int i = 1 + x * bpp;
						row[i] = p.r; row[i + 1] = p.g; row[i + 2] = p.b;
						if (bpp == 4) row[i + 3] = p.a;
					}
					z.Write(row, 0, row.Length);
				}
			}
			var ihdr = new byte[13];
			BinaryPrimitives.WriteInt32BigEndian(ihdr, width);
			BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(4), height);
			ihdr[8] = 8; ihdr[9] = (byte)(bpp == 4 ? 6 : 2);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(png, "IHDR", ihdr);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			var td = new byte[data.Length + 4];
			Encoding.ASCII.GetBytes(type, 0, 4, td, 0);
			data.CopyTo(td, 4);
			var n = new byte[4];
			BinaryPrimitives.WriteInt32BigEndian(n, data.Length);
			s.Write(n);
			s.Write(td);
			uint c = 0xFFFFFFFF;
			foreach (var b in td) { c ^= b; for (int k = 0; k < 8; k++) c = (c >> 1) ^ (0xEDB88320 & (0 - (c & 1))); }
			BinaryPrimitives.WriteUInt32BigEndian(n, ~c);
			s.Write(n);
		}

		/// <summary>
		/// Only 8-bit, non-interlaced RGB or RGBA PNGs decode here; others, such as palette,
		/// grayscale, 16-bit or JPEG images, return false, although Unity loads them.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			try
			{
				if (data == null || data.Length < 8 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
				int w = 0, h = 0, depth = 0, type = 0, lace = 0, pos = 8;
				var idat = new MemoryStream();
				while (pos + 8 <= data.Length)
				{
					int len = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(pos));
					string t = Encoding.ASCII.GetString(data, pos + 4, 4);
					if (t == "IHDR")
					{
						w = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(pos + 8));
						h = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(pos + 12));
						depth = data[pos + 16]; type = data[pos + 17]; lace = data[pos + 20];
					}
					else if (t == "IDAT") idat.Write(data, pos + 8, len);
					else if (t == "IEND") break;
					pos += 12 + len;
				}
				if (depth != 8 || (type != 2 && type != 6) || lace != 0) return false;
				int bpp = type == 6 ? 4 : 3, stride = w * bpp;
				idat.Position = 0;
				var raw = new MemoryStream();
				using (var z = new ZLibStream(idat, CompressionMode.Decompress)) z.CopyTo(raw);
				var r = raw.GetBuffer();
				var px = new Color32[w * h];
				byte[] prev = new byte[stride], cur = new byte[stride];
				for (int y = 0; y < h; y++)
				{
					int off = y * (stride + 1), f = r[off++];
					for (int i = 0; i < stride; i++)
					{
						int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0, v = r[off + i];
						int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
						cur[i] = (byte)(f == 1 ? v + a : f == 2 ? v + b : f == 3 ? v + (a + b) / 2 : f == 4 ? v + (pa <= pb && pa <= pc ? a : pb <= pc ? b : c) : v);
					}
					for (int x = 0; x < w; x++)
						px[(h - 1 - y) * w + x] = new Color32(cur[x * bpp], cur[x * bpp + 1], cur[x * bpp + 2], bpp == 4 ? cur[x * bpp + 3] : (byte)255);
					(prev, cur) = (cur, prev);
				}
				width = w; height = h; pixels = px;
				format = bpp == 4 ? TextureFormat.RGBA32 : TextureFormat.RGB24;
				return true;
			}
			catch (Exception) { return false; }
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect => rect;
		public Vector4 border;
		/// <summary>
		/// The pivot and pixelsPerUnit are ignored and not stored, whereas a Unity sprite keeps
		/// both.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100) =>
			new Sprite { texture = texture, rect = rect, name = texture?.name ?? "" };
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Texture mainTexture { get => props.TryGetValue("_MainTex", out var t) ? (Texture)t : null; set => SetTexture("_MainTex", value); }
		public Color GetColor(string name) => props.TryGetValue(name, out var c) ? (Color)c : Color.white;
		public void SetColor(string name, Color value) => props[name] = value;
		public void SetTexture(string name, Texture value) => props[name] = value;
	}

	public class Font : Object { }
}
