// Stand-in for the PreviewLabs.PlayerPrefs plug-in (the battle resume store): keys held in memory and flushed to files under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		const string FileName = "BattleResume.v2.json";
		const string LastVersionFileName = "BattleResume.v1.json";
		const string StealFileName = "BattleResumeSteal.json";

		static readonly Dictionary<string, string> values = new Dictionary<string, string>();

		static string PathOf(string fileName)
		{
			return Path.Combine(UnityEngine.Application.persistentDataPath, fileName);
		}

		/// <summary>True when the current-format file is on disk.</summary>
		public static bool IsExists
		{
			get { return File.Exists(PathOf(FileName)); }
		}

		/// <summary>True when a file of the previous format is on disk.</summary>
		public static bool IsExistsLastVersion
		{
			get { return File.Exists(PathOf(LastVersionFileName)); }
		}

		/// <summary>The flag last written by FlushStealData; false when none was written.</summary>
		public static bool InvokedSteal
		{
			get
			{
				string path = PathOf(StealFileName);
				return File.Exists(path) && JsonSerializer.Deserialize<bool>(File.ReadAllText(path));
			}
		}

		/// <summary>Writes every key in memory to the file, replacing what it held.</summary>
		public static void Flush()
		{
			string path = PathOf(FileName);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, JsonSerializer.Serialize(values));
		}

		/// <summary>Writes the steal flag to its own file, apart from the main save.</summary>
		public static void FlushStealData(bool invoked)
		{
			string path = PathOf(StealFileName);
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, JsonSerializer.Serialize(invoked));
		}

		/// <summary>Adds the keys of the file to memory.</summary>
		public static void LoadFile()
		{
			string path = PathOf(FileName);
			if (!File.Exists(path))
			{
				return;
			}
			foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)))
			{
				values[pair.Key] = pair.Value;
			}
		}

		/// <summary>Removes the save and its steal record from disk and empties memory.</summary>
		public static void DeleteFile()
		{
			File.Delete(PathOf(FileName));
			File.Delete(PathOf(StealFileName));
			values.Clear();
		}

		public static void DeleteLastVersionFile()
		{
			File.Delete(PathOf(LastVersionFileName));
		}

		/// <summary>Empties memory; the file stays as it is.</summary>
		public static void DeleteAll()
		{
			values.Clear();
		}

		public static bool HasKey(string key)
		{
			return values.ContainsKey(key);
		}

		public static void SetString(string key, string value) { values[key] = value; }
		public static void SetInt(string key, int value) { values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetLong(string key, long value) { values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
		public static void SetDouble(string key, double value) { values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
		public static void SetBool(string key, bool value) { values[key] = value ? "1" : "0"; }

		public static string GetString(string key)
		{
			string s;
			return values.TryGetValue(key, out s) ? s : "";
		}

		public static int GetInt(string key)
		{
			string s;
			return values.TryGetValue(key, out s) ? int.Parse(s, CultureInfo.InvariantCulture) : 0;
		}

		public static long GetLong(string key)
		{
			string s;
			return values.TryGetValue(key, out s) ? long.Parse(s, CultureInfo.InvariantCulture) : 0L;
		}

		public static float GetFloat(string key)
		{
			string s;
			return values.TryGetValue(key, out s) ? float.Parse(s, CultureInfo.InvariantCulture) : 0f;
		}

		public static double GetDouble(string key)
		{
			string s;
			return values.TryGetValue(key, out s) ? double.Parse(s, CultureInfo.InvariantCulture) : 0.0;
		}

		public static bool GetBool(string key)
		{
			string s;
			return values.TryGetValue(key, out s) && s == "1";
		}

		/// <summary>Each element goes under key + its index, e.g. "gauge0", "gauge1", ...</summary>
		public static void SetFloatArray(string key, float[] array)
		{
			for (int i = 0; i < array.Length; i++)
			{
				SetFloat(key + i.ToString(), array[i]);
			}
		}

		/// <summary>Each element goes under key + its index.</summary>
		public static void SetLongArray(string key, long[] array)
		{
			for (int i = 0; i < array.Length; i++)
			{
				SetLong(key + i.ToString(), array[i]);
			}
		}

		/// <summary>Each element goes under key + its index.</summary>
		public static void SetBoolArray(string key, bool[] array)
		{
			for (int i = 0; i < array.Length; i++)
			{
				SetBool(key + i.ToString(), array[i]);
			}
		}

		public static void SetDictionary<TKey, TValue>(string key, IDictionary<TKey, TValue> dictionary)
		{
			var text = new Dictionary<string, string>();
			foreach (var pair in dictionary)
			{
				text[string.Format(CultureInfo.InvariantCulture, "{0}", pair.Key)] = string.Format(CultureInfo.InvariantCulture, "{0}", pair.Value);
			}
			values[key] = JsonSerializer.Serialize(text);
		}

		/// <summary>The dictionary stored under key; empty when there is none.</summary>
		public static Dictionary<TKey, TValue> GetDictionary<TKey, TValue>(string key)
		{
			var result = new Dictionary<TKey, TValue>();
			string s;
			if (!values.TryGetValue(key, out s))
			{
				return result;
			}
			foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string>>(s))
			{
				result[(TKey)System.Convert.ChangeType(pair.Key, typeof(TKey), CultureInfo.InvariantCulture)] =
					(TValue)System.Convert.ChangeType(pair.Value, typeof(TValue), CultureInfo.InvariantCulture);
			}
			return result;
		}
	}
}
