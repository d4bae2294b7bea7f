/*
 * Converts between JSON text and loose .NET objects on top of System.Text.Json. Decoding copies a
 * parsed JsonDocument into Hashtables, ArrayLists and primitives. Encoding walks any such tree,
 * and any JsonInterface object, into a Utf8JsonWriter. jsonDecode and Decode handle reading;
 * jsonEncode and Encode handle writing, each recursing through nested values.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public static class MiniJSON
{
	// Objects decode to Hashtable, arrays to ArrayList, integers to int (long when too big), other
	// numbers to double. Text that is not JSON gives null.
	public static object jsonDecode(string json)
	{
		if (json == null) return null;
		try
		{
			// The document can be disposed as soon as Decode returns, because Decode copies every
			// value into new collections and strings.
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				return Decode(doc.RootElement);
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	public static string jsonEncode(object json)
	{
		using (MemoryStream stream = new MemoryStream())
		{
			// The relaxed encoder leaves non-ASCII and HTML-sensitive characters unescaped;
			// disposing the writer flushes it, so the stream is complete before ToArray.
			using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				Encode(writer, json);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	private static object Decode(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Object:
				Hashtable table = new Hashtable();
				// If a name repeats, the indexer overwrites the earlier entry, so the last value
				// wins.
				foreach (JsonProperty p in e.EnumerateObject()) table[p.Name] = Decode(p.Value);
				return table;
			case JsonValueKind.Array:
				ArrayList list = new ArrayList();
				foreach (JsonElement item in e.EnumerateArray()) list.Add(Decode(item));
				return list;
			case JsonValueKind.String:
				return e.GetString();
			case JsonValueKind.Number:
				int i;
				long l;
				// Example: 5 decodes to int 5, 3000000000 is too big for int and becomes long, and
				// 2.5 fails both integer reads and becomes double.
				if (e.TryGetInt32(out i)) return i;
				if (e.TryGetInt64(out l)) return l;
				return e.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				// JSON null ends up here and decodes to null.
				return null;
		}
	}

	private static void Encode(Utf8JsonWriter w, object value)
	{
		if (value == null) { w.WriteNullValue(); return; }
		if (value is string) { w.WriteStringValue((string)value); return; }
		if (value is bool) { w.WriteBooleanValue((bool)value); return; }
		// Enums are written by member name, so decoding gives back a string, not a number.
		if (value is Enum) { w.WriteStringValue(value.ToString()); return; }
		// A JsonInterface is first turned into a Hashtable through ToJsonObject and then written
		// by the dictionary branch below.
		if (value is JsonInterface)
		{
			Hashtable table = new Hashtable();
			((JsonInterface)value).ToJsonObject(table);
			value = table;
		}
		// Dictionaries are checked before IEnumerable because they are enumerable too; each key is
		// turned into a string with the invariant culture.
		if (value is IDictionary)
		{
			w.WriteStartObject();
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				w.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
				Encode(w, entry.Value);
			}
			w.WriteEndObject();
			return;
		}
		// Strings were handled above, so although they are enumerable they never reach this array
		// branch.
		if (value is IEnumerable)
		{
			w.WriteStartArray();
			foreach (object item in (IEnumerable)value) Encode(w, item);
			w.WriteEndArray();
			return;
		}
		// Integer types other than UInt64 widen to long. Anything left over, such as char or
		// DateTime, is written as its invariant-culture string.
		switch (Type.GetTypeCode(value.GetType()))
		{
			case TypeCode.Single: w.WriteNumberValue((float)value); break;
			case TypeCode.Double: w.WriteNumberValue((double)value); break;
			case TypeCode.Decimal: w.WriteNumberValue((decimal)value); break;
			case TypeCode.UInt64: w.WriteNumberValue((ulong)value); break;
			case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
			case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64:
				w.WriteNumberValue(Convert.ToInt64(value)); break;
			default: w.WriteStringValue(Convert.ToString(value, CultureInfo.InvariantCulture)); break;
		}
	}
}
