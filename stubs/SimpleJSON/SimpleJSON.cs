// Stands in for the SimpleJSON library: read-only JSON nodes over System.Text.Json.
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text) { return JSONNode.Parse(text); }
	}

	// A missing key or position gives a node that equals null yet can still be indexed and converted.
	public class JSONNode
	{
		protected JsonElement e;

		public static JSONNode Parse(string text)
		{
			if (string.IsNullOrWhiteSpace(text)) return null;
			using (var doc = JsonDocument.Parse(text, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
				return Wrap(doc.RootElement.Clone());
		}

		static JSONNode Wrap(JsonElement e) { return e.ValueKind == JsonValueKind.Array ? new JSONArray { e = e } : new JSONNode { e = e }; }

		/// <summary>
		/// Indexers here only read; SimpleJSON also lets a value be assigned through them to add or
		/// replace it, which this stub cannot do.
		/// </summary>
		public JSONNode this[string key]
		{
			get { JsonElement v; return Wrap(e.ValueKind == JsonValueKind.Object && e.TryGetProperty(key, out v) ? v : default); }
		}

		public JSONNode this[int index]
		{
			get { return Wrap(e.ValueKind == JsonValueKind.Array && index >= 0 && index < e.GetArrayLength() ? e[index] : default); }
		}

		public string Value
		{
			get
			{
				switch (e.ValueKind)
				{
					case JsonValueKind.String: return e.GetString();
					case JsonValueKind.Undefined: case JsonValueKind.Null: return null;
					default: return e.GetRawText();
				}
			}
		}

		public int AsInt { get { double d; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0; } }
		/// <summary>
		/// Only these three texts count as true; SimpleJSON also treats any other non-empty value,
		/// such as "yes", as true.
		/// </summary>
		public bool AsBool { get { return Value is "true" or "True" or "1"; } }

		public static implicit operator string(JSONNode n) { return n is null ? null : n.Value; }

		public static bool operator ==(JSONNode a, object b)
		{
			if (b == null) return a is null || a.e.ValueKind is JsonValueKind.Undefined or JsonValueKind.Null;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object obj) { return this == obj; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return e.ValueKind == JsonValueKind.Undefined ? "" : e.GetRawText(); }
	}

	public class JSONArray : JSONNode
	{
		public int Count { get { return e.GetArrayLength(); } }
	}
}
