// Stand-in for the MiniJSON plug-in's Json (not available here): the same answers as MiniJSON (objects as
// Dictionary<string,object>, arrays as List<object>, integers as long, numbers with a '.' as double, bool,
// string, null; null for text that is not JSON), with the reading and writing done by System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		static readonly JsonReaderOptions lectura = new JsonReaderOptions
		{
			AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip, AllowMultipleValues = true
		};

		/// <summary>The value of the first JSON value in the text (what follows it is ignored), or null.</summary>
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				Utf8JsonReader lector = new Utf8JsonReader(Encoding.UTF8.GetBytes(json), lectura);
				using (JsonDocument doc = JsonDocument.ParseValue(ref lector)) return Valor(doc.RootElement);
			}
			catch (JsonException) { return null; }
		}

		static object Valor(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> d = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = Valor(p.Value);
					return d;
				case JsonValueKind.Array:
					List<object> l = new List<object>();
					foreach (JsonElement x in e.EnumerateArray()) l.Add(Valor(x));
					return l;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				case JsonValueKind.Number:
					// As MiniJSON: a number without '.' is read as a long (0 when it does not fit one), else a double.
					string n = e.GetRawText();
					if (n.IndexOf('.') == -1) { long.TryParse(n, NumberStyles.Integer, CultureInfo.InvariantCulture, out long entero); return entero; }
					return double.Parse(n, CultureInfo.InvariantCulture);
				default: return null;
			}
		}

		/// <summary>JSON text of dictionaries, lists, strings, numbers, bools and null; any other value is written as its ToString().</summary>
		public static string Serialize(object obj)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, SkipValidation = true }))
					Escribir(w, obj);
				return Encoding.UTF8.GetString(ms.ToArray());
			}
		}

		static void Escribir(Utf8JsonWriter w, object v)
		{
			switch (v)
			{
				case null: w.WriteNullValue(); break;
				case string s: w.WriteStringValue(s); break;
				case bool b: w.WriteBooleanValue(b); break;
				case IList lista:
					w.WriteStartArray();
					foreach (object x in lista) Escribir(w, x);
					w.WriteEndArray();
					break;
				case IDictionary dic:
					w.WriteStartObject();
					foreach (DictionaryEntry de in dic) { w.WritePropertyName(de.Key.ToString()); Escribir(w, de.Value); }
					w.WriteEndObject();
					break;
				case char c: w.WriteStringValue(c.ToString()); break;
				case float f:
					if (float.IsFinite(f)) w.WriteNumberValue(f);
					else w.WriteRawValue(f.ToString("R", CultureInfo.InvariantCulture), true);
					break;
				case double or decimal:
					double db = Convert.ToDouble(v, CultureInfo.InvariantCulture);
					if (double.IsFinite(db)) w.WriteNumberValue(db);
					else w.WriteRawValue(db.ToString("R", CultureInfo.InvariantCulture), true);
					break;
				case ulong ul: w.WriteNumberValue(ul); break;
				case int or uint or long or sbyte or byte or short or ushort: w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture)); break;
				default: w.WriteStringValue(v.ToString()); break;
			}
		}
	}
}
