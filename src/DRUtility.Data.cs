using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using DRData;

/// <summary>
/// ゲーム全体で使う便利関数群 (データ関連)
/// </summary>
public static partial class DRUtility
{
	/// <summary>
	/// Conversions between the master data as the database holds it and the values the DRData
	/// classes use, the coding of the local files and saved settings, and the start from local data.
	/// </summary>
	public static class Data
	{
		#region 定数

		/// <summary>
		/// Floats are stored in the database as integers in thousandths: 1500 is 1.5.
		/// </summary>
		private const float DBFloatScale = 1000.0f;

		/// <summary>
		/// wave_enemies is saved in one file for each block of this many battle formation IDs.
		/// </summary>
		private const long BattleFormationIDsPerFile = 1000L;

		/// <summary>
		/// Characters that SimpleCipher maps onto each other; any other character stays as it is.
		/// Table names use only these, so a ciphered name is still a plain file name.
		/// </summary>
		private const string CipherAlphabet = "abcdefghijklmnopqrstuvwxyz0123456789_";

		/// <summary>
		/// Shift of SimpleCipher within CipherAlphabet.
		/// </summary>
		private const int CipherShift = 17;

		/// <summary>
		/// Key of Encrypt and Decrypt.
		/// </summary>
		private static readonly byte[] CryptKey = Encoding.UTF8.GetBytes("DRLocalDataKey");

		#endregion

		#region データベースの値

		public static float DBIntegerToFloat(int value)
		{
			return value / DBFloatScale;
		}

		public static bool DBIntegerToBool(int value)
		{
			return value != 0;
		}

		/// <summary>
		/// "1,0,1" gives { true, false, true }.
		/// </summary>
		public static bool[] BoolListStringToArray(string text)
		{
			string[] values = DBCsvToStringArray(text);
			bool[] result = new bool[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				bool parsed;
				result[i] = bool.TryParse(values[i], out parsed) ? parsed : int.Parse(values[i]) != 0;
			}
			return result;
		}

		/// <summary>
		/// "3,1" gives { 3, 1 }. The list may come in brackets, as "[3,1]".
		/// </summary>
		public static int[] IntListStringToArray(string text)
		{
			return StringCSVToIntArray(text.Trim().TrimStart('[').TrimEnd(']'));
		}

		public static int[] StringCSVToIntArray(string csv)
		{
			string[] values = DBCsvToStringArray(csv);
			int[] result = new int[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				result[i] = int.Parse(values[i], CultureInfo.InvariantCulture);
			}
			return result;
		}

		public static long[] StringCSVToLongArray(string csv)
		{
			string[] values = DBCsvToStringArray(csv);
			long[] result = new long[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				result[i] = long.Parse(values[i], CultureInfo.InvariantCulture);
			}
			return result;
		}

		/// <summary>
		/// Splits a database CSV at the commas outside quotes and trims each field. Quotes stay in
		/// the fields. A NULL column (null) or an empty text gives an empty array.
		/// </summary>
		public static string[] DBCsvToStringArray(string csv)
		{
			List<string> fields = new List<string>();
			if (csv == null || csv.Trim().Length == 0)
			{
				return fields.ToArray();
			}

			StringBuilder field = new StringBuilder();
			char quote = '\0';
			foreach (char c in csv)
			{
				if (quote != '\0')
				{
					if (c == quote)
					{
						quote = '\0';
					}
				}
				else if (c == '\'' || c == '"')
				{
					quote = c;
				}
				else if (c == ',')
				{
					fields.Add(field.ToString().Trim());
					field.Length = 0;
					continue;
				}
				field.Append(c);
			}
			fields.Add(field.ToString().Trim());

			return fields.ToArray();
		}

		/// <summary>
		/// The field at index of a CSV record, as it stands (a string keeps its quotes).
		/// </summary>
		public static string GetParamFromCsv(string csv, int index)
		{
			return DBCsvToStringArray(csv)[index];
		}

		/// <summary>
		/// The ID of a CSV record, its first field. A first field that is no number gives 0.
		/// </summary>
		public static long GetIDFromCsv(string csv)
		{
			long id;
			long.TryParse(GetParamFromCsv(csv, 0).Trim('\''), NumberStyles.Integer, CultureInfo.InvariantCulture, out id);
			return id;
		}

		/// <summary>
		/// Values as an SQL VALUES list: null is NULL, text is quoted, numbers are written invariant.
		/// SelectRecord gives back a row in this form, so InsertRecord can take it again.
		/// </summary>
		public static string ConvertValuesToCSVString(object[] values)
		{
			StringBuilder builder = new StringBuilder();
			for (int i = 0; i < values.Length; i++)
			{
				if (i > 0)
				{
					builder.Append(",");
				}

				object value = values[i];
				if (value == null || value is DBNull)
				{
					builder.Append("NULL");
				}
				else if (value is string || value is DateTime)
				{
					string text = value is DateTime ? DateTimeToString((DateTime)value) : (string)value;
					builder.Append("'").Append(text.Replace("'", "''")).Append("'");
				}
				else if (value is bool)
				{
					builder.Append((bool)value ? "1" : "0");
				}
				else
				{
					builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
				}
			}
			return builder.ToString();
		}

		/// <summary>
		/// A tutorial data line is an INSERT statement; this gives the values inside its brackets.
		/// "INSERT INTO t VALUES (1,'a');" gives "1,'a'". A line without brackets stays as it is.
		/// </summary>
		public static string TutorialDeleteSQLFormat(string sql)
		{
			int start = sql.IndexOf('(');
			int end = sql.LastIndexOf(')');
			if (start < 0 || end <= start)
			{
				return sql.Trim();
			}
			return sql.Substring(start + 1, end - start - 1).Trim();
		}

		#endregion

		#region 日時

		/// <summary>
		/// Reads the database date format (DRConstant.Database.DateTimeFormats), else any date the
		/// invariant culture reads. Throws on text that is no date.
		/// </summary>
		public static DateTime StringToDateTime(string text)
		{
			DateTime result;
			if (DateTime.TryParseExact(text, DRConstant.Database.DateTimeFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
			{
				return result;
			}
			return DateTime.Parse(text, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Writes the database date format (DRConstant.Database.DateTimeFormat); null gives an
		/// empty text.
		/// </summary>
		public static string DateTimeToString(DateTime? dateTime)
		{
			return dateTime.HasValue ? dateTime.Value.ToString(DRConstant.Database.DateTimeFormat, CultureInfo.InvariantCulture) : string.Empty;
		}

		public static DRDataTimeConditionDateRange DBStringsToTimeConditionDateRange(string startAt, string endAt)
		{
			return new DRDataTimeConditionDateRange(StringToDateTime(startAt), StringToDateTime(endAt));
		}

		/// <summary>
		/// Times of day as "HH:mm:ss".
		/// </summary>
		public static DRDataTimeConditionClockRange DBStringsToTimeConditionClockRange(string startTime, string endTime)
		{
			return new DRDataTimeConditionClockRange(
				TimeSpan.Parse(startTime, CultureInfo.InvariantCulture),
				TimeSpan.Parse(endTime, CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// The part of a clear time below one second in ten-thousandths (four digits).
		/// </summary>
		public static long GetDecimalTicksFromClearTime(long ticks)
		{
			return (ticks % TimeSpan.TicksPerSecond) / (TimeSpan.TicksPerSecond / 10000);
		}

		#endregion

		#region マスターデータの判定

		/// <summary>
		/// A skill chains when it has a chain count above 0, element and class flags for the
		/// partners, and the chained amounts.
		/// </summary>
		public static bool IsSkillChainable(IDRDataChainActiveSkill skill)
		{
			return skill.ChainCount.HasValue && skill.ChainCount.Value > 0
				&& skill.ChainElementFlags != null
				&& skill.ChainClassFlags != null
				&& skill.AmountChainBase.HasValue
				&& skill.AmountChainFactor.HasValue;
		}

		/// <summary>
		/// The platform names of the API (DRConstant.Database.PlatformIOS, PlatformAndroid,
		/// PlatformAll); any other name is Unknown.
		/// </summary>
		public static EPlatformType PlatformTypeFromString(string platformName)
		{
			switch (platformName)
			{
				case DRConstant.Database.PlatformIOS:
					return EPlatformType.iOS;
				case DRConstant.Database.PlatformAndroid:
					return EPlatformType.Android;
				case DRConstant.Database.PlatformAll:
					return EPlatformType.All;
				default:
					return EPlatformType.Unknown;
			}
		}

		/// <summary>
		/// Combo shots are the shots from DRConstant.ComboStartID on, one for each combo type.
		/// </summary>
		public static long ConvertComboShotID(EComboShotType comboType)
		{
			return DRConstant.ComboStartID + (long)comboType;
		}

		/// <summary>
		/// The sub-table file of wave_enemies that holds a battle formation.
		/// </summary>
		public static long BattleFormationIDToFileID(long battleFormationID)
		{
			return battleFormationID / BattleFormationIDsPerFile;
		}

		#endregion

		#region 暗号化

		/// <summary>
		/// Ciphers a table name into the name of its file. SimpleDecipher gives the name back.
		/// </summary>
		public static void SimpleCipher(ref string text)
		{
			text = ShiftAlphabet(text, CipherShift);
		}

		public static string SimpleDecipher(string text)
		{
			return ShiftAlphabet(text, CipherAlphabet.Length - CipherShift);
		}

		/// <summary>
		/// Encrypts a text into a text of hexadecimal digits; the same text always gives the same
		/// result, so encrypted keys can be looked up. An empty text stays empty.
		/// </summary>
		public static void Encrypt(ref string text)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(text);
			XorWithKey(bytes);

			StringBuilder builder = new StringBuilder(bytes.Length * 2);
			foreach (byte b in bytes)
			{
				builder.Append(b.ToString("x2"));
			}
			text = builder.ToString();
		}

		/// <summary>
		/// Reverses Encrypt. A null text (a missing value) stays null.
		/// </summary>
		public static void Decrypt(ref string text)
		{
			if (text == null)
			{
				return;
			}

			byte[] bytes = new byte[text.Length / 2];
			for (int i = 0; i < bytes.Length; i++)
			{
				bytes[i] = byte.Parse(text.Substring(i * 2, 2), NumberStyles.HexNumber);
			}
			XorWithKey(bytes);
			text = Encoding.UTF8.GetString(bytes);
		}

		private static string ShiftAlphabet(string text, int shift)
		{
			char[] chars = text.ToCharArray();
			for (int i = 0; i < chars.Length; i++)
			{
				int index = CipherAlphabet.IndexOf(chars[i]);
				if (index >= 0)
				{
					chars[i] = CipherAlphabet[(index + shift) % CipherAlphabet.Length];
				}
			}
			return new string(chars);
		}

		private static void XorWithKey(byte[] bytes)
		{
			for (int i = 0; i < bytes.Length; i++)
			{
				bytes[i] ^= CryptKey[i % CryptKey.Length];
			}
		}

		#endregion

		#region PlayerPrefs

		public static long PlayerPrefsReadLong(string key)
		{
			long value;
			long.TryParse(DRPlayerPrefs.GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
			return value;
		}

		public static void PlayerPrefsWriteLong(string key, long value)
		{
			DRPlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// A missing or unreadable value is false.
		/// </summary>
		public static bool PlayerPrefsReadBool(string key)
		{
			bool value;
			bool.TryParse(DRPlayerPrefs.GetString(key), out value);
			return value;
		}

		public static void PlayerPrefsWriteBool(string key, bool value)
		{
			DRPlayerPrefs.SetString(key, value.ToString());
		}

		/// <summary>
		/// IDs are kept as "1,2,3". A missing key gives an empty list.
		/// </summary>
		public static List<long> PlayerPrefsReadIDList(string key)
		{
			List<long> ids = new List<long>();
			string text = DRPlayerPrefs.GetString(key);
			if (!string.IsNullOrEmpty(text))
			{
				ids.AddRange(StringCSVToLongArray(text));
			}
			return ids;
		}

		public static HashSet<long> PlayerPrefsReadIDHashSet(string key)
		{
			return new HashSet<long>(PlayerPrefsReadIDList(key));
		}

		public static void PlayerPrefsWriteIDList(List<long> ids, string key)
		{
			DRPlayerPrefs.SetString(key, string.Join(",", ids.ConvertAll(id => id.ToString(CultureInfo.InvariantCulture)).ToArray()));
		}

		/// <summary>
		/// The dictionary is kept as "key{keyValueSeparator}value{entrySeparator}" for each entry,
		/// e.g. "a,1;b,2;" with ',' and ';'. Empty entries are skipped. A missing key gives an
		/// empty dictionary.
		/// </summary>
		public static Dictionary<string, string> PlayerPrefsReadDictionary(char keyValueSeparator, char entrySeparator, string key)
		{
			Dictionary<string, string> dict = new Dictionary<string, string>();
			string text = DRPlayerPrefs.GetString(key);
			if (string.IsNullOrEmpty(text))
			{
				return dict;
			}

			foreach (string entry in text.Split(entrySeparator))
			{
				if (entry.Length == 0)
				{
					continue;
				}

				int separator = entry.IndexOf(keyValueSeparator);
				if (separator < 0)
				{
					dict[entry] = string.Empty;
				}
				else
				{
					dict[entry.Substring(0, separator)] = entry.Substring(separator + 1);
				}
			}
			return dict;
		}

		public static void PlayerPrefsWriteDictionary(Dictionary<string, string> dict, char keyValueSeparator, char entrySeparator, string key)
		{
			StringBuilder builder = new StringBuilder();
			foreach (KeyValuePair<string, string> pair in dict)
			{
				builder.Append(pair.Key).Append(keyValueSeparator).Append(pair.Value).Append(entrySeparator);
			}
			DRPlayerPrefs.SetString(key, builder.ToString());
		}

		#endregion

		#region ローカルデータ

		/// <summary>
		/// Start without the server: every table saved in the local files goes into the database,
		/// then the parameter manager and the other managers of DRDataManager fill from it.
		/// DRDatabaseManager.Start must have run. Without saved tables (no data folder yet) there
		/// is nothing to set up.
		/// </summary>
		public static void SetupInitializeFromLocalData()
		{
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
			if (!System.IO.Directory.Exists(databaseManager.FileDataPath))
			{
				return;
			}

			databaseManager.FileLoadAllToDB(true);

			DRDataManager.Instance.InitializeParameterManager();
			DRDataManager.Instance.Initialize();
		}

		/// <summary>
		/// Empties the tables that the tutorial data filled (one file for each table under the
		/// tutorial data folders), so the data after the tutorial comes from the server.
		/// </summary>
		public static void ClearTableForTutorial()
		{
			string[] folders = {
				DRConstant.Database.Tutorial0DataSetupScriptFolder,
				DRConstant.Database.Tutorial1DataSetupScriptFolder,
				DRConstant.Database.Tutorial2DataSetupScriptFolder,
				DRConstant.Database.Tutorial3DataSetupScriptFolder,
				DRConstant.Database.Tutorial4DataSetupScriptFolder,
			};

			HashSet<string> tableNames = new HashSet<string>();
			foreach (string folder in folders)
			{
				foreach (UnityEngine.Object asset in Resources.LoadAll(folder))
				{
					if (asset is TextAsset)
					{
						tableNames.Add(asset.name);
					}
				}
			}

			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
			databaseManager.TransactionBegin();
			foreach (string tableName in tableNames)
			{
				databaseManager.ClearTable(tableName);
			}
			databaseManager.TransactionCommit();
		}

		#endregion
	}
}
