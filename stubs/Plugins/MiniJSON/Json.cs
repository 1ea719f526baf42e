// Stand-in for the MiniJSON plug-in: its object model (Dictionary<string, object>, List<object>, string, long, double, bool, null), read and written by System.Text.Json.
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
		static readonly JsonWriterOptions s_writerOptions = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		// string, long, double, bool, null, List<object>, Dictionary<string, object>; null for text that is not JSON
		public static object Deserialize(string json)
		{
			if (json == null) {
				return null;
			}
			try {
				var reader = new Utf8JsonReader(Encoding.UTF8.GetBytes(json), new JsonReaderOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
				if (!reader.Read()) {
					return null;
				}
				return ReadValue(ref reader);
			} catch (JsonException) {
				return null;
			}
		}

		static object ReadValue(ref Utf8JsonReader reader)
		{
			switch (reader.TokenType) {
			case JsonTokenType.StartObject:
				var dict = new Dictionary<string, object>();
				while (reader.Read() && reader.TokenType != JsonTokenType.EndObject) {
					string key = reader.GetString();
					reader.Read();
					dict[key] = ReadValue(ref reader);
				}
				return dict;
			case JsonTokenType.StartArray:
				var list = new List<object>();
				while (reader.Read() && reader.TokenType != JsonTokenType.EndArray) {
					list.Add(ReadValue(ref reader));
				}
				return list;
			case JsonTokenType.String:
				return reader.GetString();
			case JsonTokenType.Number:
				long l;
				if (reader.TryGetInt64(out l)) {
					return l;
				}
				return reader.GetDouble();
			case JsonTokenType.True:
				return true;
			case JsonTokenType.False:
				return false;
			default:
				return null;
			}
		}

		public static string Serialize(object obj)
		{
			using (var stream = new MemoryStream()) {
				using (var writer = new Utf8JsonWriter(stream, s_writerOptions)) {
					WriteValue(writer, obj);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		static void WriteValue(Utf8JsonWriter writer, object value)
		{
			switch (value) {
			case null:
				writer.WriteNullValue();
				break;
			case string s:
				writer.WriteStringValue(s);
				break;
			case bool b:
				writer.WriteBooleanValue(b);
				break;
			case char c:
				writer.WriteStringValue(c.ToString());
				break;
			case IDictionary dict:
				writer.WriteStartObject();
				foreach (DictionaryEntry e in dict) {
					writer.WritePropertyName(e.Key.ToString());
					WriteValue(writer, e.Value);
				}
				writer.WriteEndObject();
				break;
			case IList list:
				writer.WriteStartArray();
				foreach (var v in list) {
					WriteValue(writer, v);
				}
				writer.WriteEndArray();
				break;
			case float f:
				writer.WriteRawValue(f.ToString("R", CultureInfo.InvariantCulture));
				break;
			case double d:
				writer.WriteRawValue(d.ToString("R", CultureInfo.InvariantCulture));
				break;
			case decimal m:
				// Decimals keep their exact digits here; MiniJSON converts them to double first.
				writer.WriteNumberValue(m);
				break;
			// Enums are written as their number; MiniJSON writes an enum's name as a string.
			case Enum en:
				writer.WriteNumberValue(Convert.ToInt64(en));
				break;
			case IConvertible n when n.GetTypeCode() >= TypeCode.SByte && n.GetTypeCode() <= TypeCode.UInt64:
				writer.WriteRawValue(n.ToString(CultureInfo.InvariantCulture));
				break;
			default:
				writer.WriteStringValue(value.ToString());
				break;
			}
		}
	}
}
