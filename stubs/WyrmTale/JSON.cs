// Stands in for the WyrmTale JSON class: a keyed object of plain values, written and read with System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

namespace WyrmTale
{
	public class JSON
	{
		Dictionary<string, object> fields = new Dictionary<string, object>();

		public object this[string key]
		{
			get { object v; return fields.TryGetValue(key, out v) ? v : null; }
			set { fields[key] = value; }
		}

		public string serialized
		{
			get
			{
				var ms = new MemoryStream();
				using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping })) Write(w, this);
				return Encoding.UTF8.GetString(ms.ToArray());
			}
			set
			{
				using (var doc = JsonDocument.Parse(value, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
					fields = ((JSON)Read(doc.RootElement)).fields;
			}
		}

		public string ToString(string key) { return Str(this[key]); }
		public int ToInt(string key) { return (int)Num(this[key]); }
		public float ToFloat(string key) { return (float)Num(this[key]); }
		public bool ToBoolean(string key) { return Bool(this[key]); }
		public JSON ToJSON(string key) { return this[key] as JSON; }

		public T[] ToArray<T>(string key)
		{
			var list = this[key] as IEnumerable;
			if (list == null || list is string) return new T[0];
			return list.Cast<object>().Select(e => (T)Conv(e, typeof(T))).ToArray();
		}

		public static explicit operator Vector2(JSON j) { return new Vector2(j.ToFloat("x"), j.ToFloat("y")); }
		public static explicit operator JSON(Vector2 v) { return new JSON { ["x"] = v.x, ["y"] = v.y }; }

		static object Conv(object e, Type t)
		{
			if (e != null && t.IsInstanceOfType(e)) return e;
			if (t == typeof(int)) return (int)Num(e);
			if (t == typeof(float)) return (float)Num(e);
			if (t == typeof(bool)) return Bool(e);
			if (t == typeof(string)) return Str(e);
			return null;
		}

		static string Str(object v)
		{
			if (v is JSON) return ((JSON)v).serialized;
			if (v is bool) return (bool)v ? "true" : "false";
			return v == null ? null : Convert.ToString(v, CultureInfo.InvariantCulture);
		}

		static double Num(object v)
		{
			double d;
			if (v is string) return double.TryParse((string)v, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
			if (v is bool) return (bool)v ? 1 : 0;
			return v is IConvertible ? Convert.ToDouble(v, CultureInfo.InvariantCulture) : 0;
		}

		static bool Bool(object v)
		{
			if (v is bool) return (bool)v;
			return v is string ? ((string)v).ToLowerInvariant() is "true" or "1" : Num(v) != 0;
		}

		static void Write(Utf8JsonWriter w, object v)
		{
			switch (v)
			{
				case null: w.WriteNullValue(); break;
				case string s: w.WriteStringValue(s); break;
				case bool b: w.WriteBooleanValue(b); break;
				case float f: w.WriteNumberValue(f); break;
				case double d: w.WriteNumberValue(d); break;
				case int or long or short or byte: w.WriteNumberValue(Convert.ToInt64(v)); break;
				case JSON j:
					w.WriteStartObject();
					foreach (var kv in j.fields) { w.WritePropertyName(kv.Key); Write(w, kv.Value); }
					w.WriteEndObject();
					break;
				case IEnumerable list:
					w.WriteStartArray();
					foreach (var e in list) Write(w, e);
					w.WriteEndArray();
					break;
				default: w.WriteStringValue(Convert.ToString(v, CultureInfo.InvariantCulture)); break;
			}
		}

		// Objects come back as JSON, arrays of objects as JSON[], other arrays as object[].
		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var j = new JSON();
					foreach (var p in e.EnumerateObject()) j.fields[p.Name] = Read(p.Value);
					return j;
				case JsonValueKind.Array:
					var items = e.EnumerateArray().Select(Read).ToArray();
					return items.All(i => i is JSON) ? items.Cast<JSON>().ToArray() : items;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				case JsonValueKind.Number:
					int i32; long i64;
					if (e.TryGetInt32(out i32)) return i32;
					if (e.TryGetInt64(out i64)) return i64;
					return e.GetDouble();
				default: return null;
			}
		}
	}
}
