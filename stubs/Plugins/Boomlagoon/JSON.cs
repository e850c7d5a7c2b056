// Stand-in for the Boomlagoon.JSON plug-in (JSONObject, JSONArray, JSONValue): builds, reads and writes JSON through System.Text.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Boomlagoon.JSON
{
	/// <summary>
	/// Wraps JSON data as JSONValue, a value tagged with one of these six types; strings, numbers,
	/// booleans, objects and arrays convert to it implicitly, and a null string, object or array
	/// becomes Null. JSONObject keeps its keys in insertion order, and adding a key that is already
	/// present replaces its value in place. Parsing runs JsonDocument and converts each element
	/// recursively through the From methods. Writing runs each type's Write on a Utf8JsonWriter
	/// with relaxed escaping and decodes the UTF-8 bytes. A whole number below 9.2e18 in magnitude
	/// is written as an integer, so 1500.0 gives 1500.
	/// </summary>
	public enum JSONValueType
	{
		String,
		Number,
		Object,
		Array,
		Boolean,
		Null
	}

	public class JSONValue
	{
		public JSONValueType Type { get; private set; }
		public string Str { get; private set; }
		public double Number { get; private set; }
		public JSONObject Obj { get; private set; }
		public JSONArray Array { get; private set; }
		public bool Boolean { get; private set; }

		public JSONValue(JSONValueType type)
		{
			Type = type;
		}

		public JSONValue(string str)
		{
			Type = str == null ? JSONValueType.Null : JSONValueType.String;
			Str = str;
		}

		public JSONValue(double number)
		{
			Type = JSONValueType.Number;
			Number = number;
		}

		public JSONValue(bool boolean)
		{
			Type = JSONValueType.Boolean;
			Boolean = boolean;
		}

		public JSONValue(JSONObject obj)
		{
			Type = obj == null ? JSONValueType.Null : JSONValueType.Object;
			Obj = obj;
		}

		public JSONValue(JSONArray array)
		{
			Type = array == null ? JSONValueType.Null : JSONValueType.Array;
			Array = array;
		}

		public static implicit operator JSONValue(string str) { return new JSONValue(str); }
		public static implicit operator JSONValue(double number) { return new JSONValue(number); }
		public static implicit operator JSONValue(bool boolean) { return new JSONValue(boolean); }
		public static implicit operator JSONValue(JSONObject obj) { return new JSONValue(obj); }
		public static implicit operator JSONValue(JSONArray array) { return new JSONValue(array); }

		/// <summary>The value as JSON text; a number is written plainly, e.g. 1500.</summary>
		public override string ToString()
		{
			return JSONWriting.Write(w => Write(w));
		}

		internal void Write(Utf8JsonWriter w)
		{
			switch (Type)
			{
			case JSONValueType.String: w.WriteStringValue(Str); break;
			case JSONValueType.Number:
				if (Number == Math.Floor(Number) && Math.Abs(Number) < 9.2e18)
				{
					w.WriteNumberValue((long)Number);
				}
				else
				{
					w.WriteNumberValue(Number);
				}
				break;
			case JSONValueType.Object: Obj.Write(w); break;
			case JSONValueType.Array: Array.Write(w); break;
			case JSONValueType.Boolean: w.WriteBooleanValue(Boolean); break;
			default: w.WriteNullValue(); break;
			}
		}

		internal static JSONValue From(JsonElement e)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object: return new JSONValue(JSONObject.From(e));
			case JsonValueKind.Array: return new JSONValue(JSONArray.From(e));
			case JsonValueKind.String: return new JSONValue(e.GetString());
			case JsonValueKind.Number: return new JSONValue(e.GetDouble());
			case JsonValueKind.True: return new JSONValue(true);
			case JsonValueKind.False: return new JSONValue(false);
			default: return new JSONValue(JSONValueType.Null);
			}
		}
	}

	public class JSONObject
	{
		readonly List<KeyValuePair<string, JSONValue>> values = new List<KeyValuePair<string, JSONValue>>();

		/// <summary>Adds or replaces a key; a null value is written as JSON null.</summary>
		public void Add(string key, JSONValue value)
		{
			int i = IndexOf(key);
			var pair = new KeyValuePair<string, JSONValue>(key, value ?? new JSONValue(JSONValueType.Null));
			if (i >= 0)
			{
				values[i] = pair;
			}
			else
			{
				values.Add(pair);
			}
		}

		public bool ContainsKey(string key)
		{
			return IndexOf(key) >= 0;
		}

		/// <summary>The value under key, or null when the key is absent.</summary>
		public JSONValue this[string key]
		{
			get
			{
				int i = IndexOf(key);
				return i >= 0 ? values[i].Value : null;
			}
		}

		/// <summary>The number under key; 0 when the key is absent or holds no number.</summary>
		public double GetNumber(string key)
		{
			JSONValue v = this[key];
			return v != null && v.Type == JSONValueType.Number ? v.Number : 0;
		}

		/// <summary>The boolean under key; false when the key is absent or holds no boolean.</summary>
		public bool GetBoolean(string key)
		{
			JSONValue v = this[key];
			return v != null && v.Type == JSONValueType.Boolean && v.Boolean;
		}

		/// <summary>The array under key, or null.</summary>
		public JSONArray GetArray(string key)
		{
			JSONValue v = this[key];
			return v != null ? v.Array : null;
		}

		/// <summary>Parses a JSON object; null for null text, bad JSON or a value that is no object.</summary>
		public static JSONObject Parse(string json)
		{
			if (json == null)
			{
				return null;
			}
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
				{
					return doc.RootElement.ValueKind == JsonValueKind.Object ? From(doc.RootElement) : null;
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		public override string ToString()
		{
			return JSONWriting.Write(w => Write(w));
		}

		int IndexOf(string key)
		{
			for (int i = 0; i < values.Count; i++)
			{
				if (values[i].Key == key)
				{
					return i;
				}
			}
			return -1;
		}

		internal void Write(Utf8JsonWriter w)
		{
			w.WriteStartObject();
			foreach (var pair in values)
			{
				w.WritePropertyName(pair.Key);
				pair.Value.Write(w);
			}
			w.WriteEndObject();
		}

		internal static JSONObject From(JsonElement e)
		{
			var obj = new JSONObject();
			foreach (JsonProperty p in e.EnumerateObject())
			{
				obj.Add(p.Name, JSONValue.From(p.Value));
			}
			return obj;
		}
	}

	public class JSONArray
	{
		readonly List<JSONValue> values = new List<JSONValue>();

		public void Add(JSONValue value)
		{
			values.Add(value ?? new JSONValue(JSONValueType.Null));
		}

		public JSONValue this[int index]
		{
			get { return values[index]; }
		}

		public override string ToString()
		{
			return JSONWriting.Write(w => Write(w));
		}

		internal void Write(Utf8JsonWriter w)
		{
			w.WriteStartArray();
			foreach (JSONValue v in values)
			{
				v.Write(w);
			}
			w.WriteEndArray();
		}

		internal static JSONArray From(JsonElement e)
		{
			var array = new JSONArray();
			foreach (JsonElement item in e.EnumerateArray())
			{
				array.Add(JSONValue.From(item));
			}
			return array;
		}
	}

	static class JSONWriting
	{
		static readonly JsonWriterOptions options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		internal static string Write(Action<Utf8JsonWriter> write)
		{
			using (var stream = new MemoryStream())
			{
				using (var w = new Utf8JsonWriter(stream, options))
				{
					write(w);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}
	}
}
