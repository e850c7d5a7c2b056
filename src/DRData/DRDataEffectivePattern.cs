/*
 * Stores a named pattern of levels per position, read from effective_ranges. Each row's positions
 * string becomes an int array with one entry per character, and each character is read as a single
 * hexadecimal digit. Instances are made by CreateInstance, either for all rows through the
 * dictionary LoadFromDB or for one row through LoadFromDB(id), which the skill manager calls when
 * its cache misses.
 */
#region USING

using System;
using System.Linq;
using System.Text;
using Mono.Data.Sqlite;
using UnityEngine;

#endregion USING

namespace DRData {
	/// <summary>
	/// 有利・不利パターンデータクラス
	/// </summary>
	public class DRDataEffectivePattern : ADRDatabaseInitializedData {
		/// <summary>
		/// 取得するキーを集約
		/// </summary>
		private static readonly string SELECT_ALL = "SELECT id , name , positions FROM effective_ranges ";

		/// <summary>
		/// The positions string is converted once here, and the ref parameter is only read.
		/// </summary>
		public DRDataEffectivePattern(long id, string name, ref string positionEffectiveLevels)
			: base(id) {
				this.Name = name;
				this.PositionEffectiveLevels = this.ConvertPositionEffectiveLevels(ref positionEffectiveLevels);
		}

		/// <summary>
		/// 位置に対する有利レベル　
		/// </summary>
		public int[] PositionEffectiveLevels {
			get;
			private set;
		}

		/// <summary>
		/// 名称
		/// </summary>
		public string Name {
			get;
			private set;
		}

		/// <summary>
		/// データの初期化
		/// </summary>
		public override void InitializeFromDB() {
		}

		/// <summary>
		/// １６進数のStringで表現されている有利レベル文字列を分解し、配列に格納するメソッド
		/// </summary>
		/// <param name="positionEffectiveLevelStr">１６進数のStringで表現されている有利レベル</param>
		/// <returns>int 配列</returns>
		private int[] ConvertPositionEffectiveLevels(ref string positionEffectiveLevelStr) {
			// The array is as long as the string, so an empty string gives an empty array.
			int len = positionEffectiveLevelStr.Length;
			int[] levels = new int[len];

			for (int i = 0; i < len; i++) {
				// Only digits and lowercase a to f are parsed. Example: "1a0" gives {1, 10, 0},
				// while an uppercase "A" or any other character goes to default and becomes 0.
				switch (positionEffectiveLevelStr[i]) {
					case '0' :
					case '1' :
					case '2' :
					case '3' :
					case '4' :
					case '5' :
					case '6' :
					case '7' :
					case '8' :
					case '9' :
					case 'a' :
					case 'b' :
					case 'c' :
					case 'd' :
					case 'e' :
					case 'f' :
						//16進数考慮
						levels[i] = int.Parse (positionEffectiveLevelStr [i].ToString (), System.Globalization.NumberStyles.HexNumber);
						break;
					default:
						levels[i] = 0;
						break;
				}
			}

			return levels;
		}

		/// <summary>
		/// データ間の関係を作るメソッド
		/// </summary>
		public override void LinkDataReferences() {
		}

		/// <summary>
		/// DBをロードするメソッド
		/// </summary>
		/// <param name="effectivePatternDict">有利・不利パターンIDをキーとする
		///      有利・不利パターンDicoutionary</param>
		public static void LoadFromDB(ref DRDataDictionary<long, DRDataEffectivePattern> effectivePatternDict) {
			// Loads every row into effectivePatternDict. An exception is logged here, but it still
			// ends the loop, and the patterns added so far stay in the dictionary.
			var manager = DRDatabaseManager.Instance;

			try {
				using (SqliteDataReader dataReader = manager.ExecuteQuery(SELECT_ALL)) {
					if (dataReader.HasRows) {
						while (dataReader.Read()) {
							DRDataEffectivePattern effectivePattern = CreateInstance(dataReader);
							effectivePattern.InitializeFromDB();
							effectivePatternDict.Add(effectivePattern.ID, effectivePattern);
						}
					}
					else {
					}
				}
			}
			catch (Exception e) {
				Debug.LogException(e);
			}
		}

		/// <summary>
		/// 指定したIDを元に１行DBをロードするメソッド。
		/// </summary>
		/// <param name="id">ID</param>
		/// <returns>インスタンス</returns>
		public static DRDataEffectivePattern LoadFromDB(long id) {
			var manager = DRDatabaseManager.Instance;
			DRDataEffectivePattern effectivePattern = null;

			try {
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append(SELECT_ALL);
				// The id is formatted into the SQL text after WHERE. SELECT_ALL ends with a space,
				// so the two pieces join correctly.
				ADRDatabaseInitializedData.CommandStatementBuilder.AppendFormat("WHERE id = {0} ", id);
				using (SqliteDataReader dataReader = manager.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString())) {
					if (dataReader.HasRows) {
						// Only the first row is read. With no rows, effectivePattern stays null.
						dataReader.Read();
						effectivePattern = CreateInstance(dataReader);
						effectivePattern.InitializeFromDB();
						effectivePattern.LinkDataReferences();
					}
					else {
					}
				}
			}
			catch (Exception) {
			}

			// Null when the row is missing or when an exception was thrown, since the exception is
			// swallowed here.
			return effectivePattern;
		}

		private static DRDataEffectivePattern CreateInstance(SqliteDataReader reader) {
			int readerIndex = 0;

			long id = reader.GetInt64(readerIndex);
			readerIndex++;

			// A null name becomes an empty string. positions has no null check, so a null there
			// throws inside the caller's try.
			string name = reader.IsDBNull(readerIndex) ? string.Empty : reader.GetString(readerIndex);
			readerIndex++;

			string positionEffectiveLevels = reader.GetString(readerIndex);
			readerIndex++;

			DRDataEffectivePattern instance = new DRDataEffectivePattern(id, name, ref positionEffectiveLevels);

			return instance;
		}
	}
}
