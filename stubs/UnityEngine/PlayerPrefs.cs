// Stands in for the Unity engine: PlayerPrefs, kept in a JSON file under EngineHost.DataRoot.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{

	public static class PlayerPrefs
	{
		static readonly object gate = new object();
		static Dictionary<string, string[]> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(EngineHost.DataRoot, "PlayerPrefs.json"); } }

		static Dictionary<string, string[]> Values
		{
			get
			{
				string path = FilePath;
				if (values == null || loadedFrom != path)
				{
					values = new Dictionary<string, string[]>();
					if (File.Exists(path))
					{
						try { values = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path)) ?? values; }
						catch (Exception e) { Debug.LogWarning("PlayerPrefs file unreadable: " + e.Message); }
					}
					loadedFrom = path;
				}
				return values;
			}
		}

		static void Put(string key, string type, string value)
		{
			lock (gate)
			{
				Values[key] = new[] { type, value };
				// Every set writes the whole file at once; Unity keeps changes in memory until
				// Save is called or the application quits normally.
				Write();
			}
		}
		static string Get(string key, string type)
		{
			lock (gate)
			{
				string[] v;
				if (Values.TryGetValue(key, out v) && v.Length == 2 && v[0] == type) return v[1];
				return null;
			}
		}
		static void Write() { File.WriteAllText(FilePath, JsonSerializer.Serialize(values)); }

		public static void SetInt(string key, int value) { Put(key, "i", value.ToString(CultureInfo.InvariantCulture)); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { var s = Get(key, "i"); return s == null ? defaultValue : int.Parse(s, CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Put(key, "f", value.ToString("R", CultureInfo.InvariantCulture)); }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { var s = Get(key, "f"); return s == null ? defaultValue : float.Parse(s, CultureInfo.InvariantCulture); }
		public static void SetString(string key, string value) { Put(key, "s", value ?? ""); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, "s") ?? defaultValue; }
		public static bool HasKey(string key) { lock (gate) return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { lock (gate) { if (Values.Remove(key)) Write(); } }
		public static void DeleteAll() { lock (gate) { Values.Clear(); Write(); } }
		public static void Save() { lock (gate) { Values.GetHashCode(); Write(); } }
	}
}
