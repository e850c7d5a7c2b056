/*
 * Represents one row of the talk_charas table, a speaker name with an image id and an image type,
 * and loads rows either all into a dictionary keyed by row ID or singly by ID. GetCharaUnitData
 * treats the image id as a player unit base id and fetches that unit from the unit manager.
 */
using System;
using System.Data;
using System.Text;
using UnityEngine;
using Mono.Data.Sqlite;

namespace DRData
{
	public class DRDataTalkChara : ADRDatabaseInitializedData
	{
		#region Properties
		/// <summary>
		/// テーブルデータの全カラムを取得する時に使用するSQL
		/// </summary>
		static readonly string SELECT_ALL = "SELECT "
			+ "id "
			+ ", chara_name "
			+ ", image_id "
			+ ", image_type "
			+ "FROM talk_charas ";
		#endregion

		public string Name { get; private set; }				// 名前
		/// <summary>
		/// Filled from the image_id column.
		/// </summary>
		public long IconId { get; private set; }				// ユニットアイコンID
		public ETalkCharaIconType ImageType { get; private set; }	// ImageType

		#region Public Method
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DRDataTalkChara(long id, string name, long iconID, ETalkCharaIconType imageType)
			: base(id)
		{
			this.Name = name;
			this.IconId = iconID;
			this.ImageType = imageType;
		}

		/// <summary>
		/// DBからの読み込み
		/// </summary>
		public override void InitializeFromDB()
		{

		}

		public DRDataUnit GetCharaUnitData()
		{
			DRDataUnitManager manager = DRDataManager.Instance.UnitManager;
			// Looks up the player unit base whose ID equals IconId.
			return manager.GetPlayerUnitBase(IconId);
		}


		/// <summary>
		/// DBから値の取得
		/// </summary>
		public static void LoadFromDB(ref DRDataDictionary<long, DRDataTalkChara> talkCharaDict)
		{
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
			// Any exception during the query or the loop is swallowed, leaving the rows added so
			// far.
			try
			{
				using (SqliteDataReader reader
					= databaseManager.ExecuteQuery(SELECT_ALL))
				{
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							DRDataTalkChara instance = CreateInstance(reader);
							instance.InitializeFromDB();
							talkCharaDict.Add(instance.ID, instance);
						}
					}
					else
					{
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// idを指定したデータ読み込み
		/// </summary>
		/// <param name="id">Identifier.</param>
		public static DRDataTalkChara LoadFromDB(long id)
		{
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
			DRDataTalkChara data = null;
			try
			{
				// The shared static builder is reset before the WHERE clause is appended to
				// SELECT_ALL.
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append(SELECT_ALL);
				CommandStatementBuilder.AppendFormat("WHERE id = {0} ", id);

				using (SqliteDataReader reader
					= databaseManager.ExecuteQuery(CommandStatementBuilder.ToString()))
				{
					if (reader.HasRows)
					{
						// Only the first row is read, and it is linked at once, unlike rows from
						// the bulk loader.
						reader.Read();
						data = CreateInstance(reader);
						data.InitializeFromDB();
						data.LinkDataReferences();
					}
					else
					{
					}
				}
			}
			catch (Exception)
			{
			}
			// Null when the ID has no row or an exception was caught.
			return data;
		}

		/// <summary>
		/// DBから取得した値をインスタンス化する
		/// </summary>
		private static DRDataTalkChara CreateInstance(SqliteDataReader reader)
		{
			int colIndex = 0;
			// Columns are read by position in SELECT_ALL order; image_type is read as an int and
			// cast to ETalkCharaIconType without a range check.
			long talkCharaId = reader.GetInt64(colIndex);
			colIndex++;
			string charaName = reader.GetString(colIndex);
			colIndex++;
			long ImageId = reader.GetInt64(colIndex);
			colIndex++;
			ETalkCharaIconType ImageType = (ETalkCharaIconType)reader.GetInt32(colIndex);
			colIndex++;

			DRDataTalkChara instance = new DRDataTalkChara(talkCharaId, charaName,
				ImageId, ImageType);

			return instance;
		}
		#endregion
	}
}
