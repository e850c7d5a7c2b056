/*
 * Represents one row of the talks table and loads rows from it, either all at once into a
 * dictionary or singly by purpose or by talk managed id. The bulk loader keys each row by the
 * purpose type name followed directly by the purpose id with no separator, and leaves linking to a
 * later LinkDataReferences call, while the single-row loaders link at once. Linking replaces
 * TalkTimelineList with the timeline list TalkManager returns for the row's talk managed id.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;
using UnityEngine;
using System.Linq;

namespace DRData
{
	public class DRDataTalk : ADRDatabaseInitializedData
	{
		#region Properties
		/// <summary>
		/// テーブルデータの全カラムを取得する時に使用するSQL
		/// </summary>
		static readonly string SELECT_ALL = "SELECT "
			+"id "
			+", talk_managed_id "
			+", purpose_type "
			+", purpose_id "
			+"FROM talks ";
		#endregion

		public long TalkManagedID { get; private set; }
		public ETalkPurposeType PurposeType { get; private set; }
		public long PurposeID { get; private set; }

		/// <summary>
		/// Starts empty and is filled only by LinkDataReferences.
		/// </summary>
		public List<DRDataTalkTimeline> TalkTimelineList { get; private set; }

		#region Public Method
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DRDataTalk(long id, long talkManagedID, int purposeType, long purposeID)
			: base(id)
		{
			this.TalkManagedID = talkManagedID;
			this.PurposeType = (ETalkPurposeType)purposeType;
			this.PurposeID = purposeID;

			TalkTimelineList = new List<DRDataTalkTimeline>();
		}


		/// <summary>
		/// DBからの読み込み
		/// </summary>
		public override void InitializeFromDB()
		{
		}

		/// <summary>
		/// 他テーブルの値と紐付けを行う
		/// </summary>
		public override void LinkDataReferences()
		{
			base.LinkDataReferences();

			// The old list is emptied before the field is pointed at the list from TalkManager.
			TalkTimelineList.Clear();
			this.TalkTimelineList = DRDataManager.Instance.TalkManager.GetTalkTimelineData(TalkManagedID);
		}


		/// <summary>
		/// DBから会話情報取得
		/// </summary>
		public static void LoadFromDB(ref DRDataDictionary<string, DRDataTalk> talkDict)
		{
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
			// Any exception, including one thrown by Add, ends loading silently and keeps the rows
			// added so far.
			try
			{
				using (SqliteDataReader reader
					= databaseManager.ExecuteQuery(SELECT_ALL))
				{
					if (reader.HasRows)
					{
						while (reader.Read())
						{
							DRDataTalk instance = CreateInstance(reader);
							instance.InitializeFromDB();
							// Example: a purpose id of 12 gives the purpose type name followed by
							// 12 as the key.
							string key = instance.PurposeType.ToString() + instance.PurposeID.ToString();
							talkDict.Add(key, instance);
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
		/// 用途を指定したデータ読み込み
		/// </summary>
		public static DRDataTalk LoadFromDB(ETalkPurposeType purposeType, long purposeID)
		{
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
			DRDataTalk data = null;
			try
			{
				// CommandStatementBuilder is static state used by these static loaders, so it is
				// reset to empty before each query is built; SELECT_ALL ends in a space so the
				// WHERE clause joins cleanly.
				CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append(SELECT_ALL);
                CommandStatementBuilder.AppendFormat("WHERE purpose_type = {0} AND purpose_id = {1} ",(int)purposeType, purposeID);

				using (SqliteDataReader reader
					= databaseManager.ExecuteQuery(CommandStatementBuilder.ToString()))
				{
					if (reader.HasRows)
					{
						// Only the first matching row is read; any further rows are ignored.
						reader.Read();
						data = CreateInstance(reader);
						data.InitializeFromDB();
						data.LinkDataReferences();
					}
				}
			}
			catch (Exception)
			{
			}
			// Null when no row matches or an exception was caught.
			return data;
		}

		public static DRDataTalk LoadFromDB(long talkManagedId)
		{
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;
			DRDataTalk data = null;
			try
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append(SELECT_ALL);
				CommandStatementBuilder.AppendFormat("WHERE talk_managed_id = {0}", talkManagedId);

				using (SqliteDataReader reader
					= databaseManager.ExecuteQuery(CommandStatementBuilder.ToString()))
				{
					if (reader.HasRows)
					{
						reader.Read();
						data = CreateInstance(reader);
						data.InitializeFromDB();
						data.LinkDataReferences();
					}
				}
			}
			catch (Exception)
			{
			}
			return data;
		}

		/// <summary>
		/// DBから取得した値をインスタンス化する
		/// </summary>
		private static DRDataTalk CreateInstance(SqliteDataReader reader)
		{
			int colIndex = 0;

			// Columns are read by position in SELECT_ALL order, so the two must change together;
			// id and talk_managed_id are read as 32-bit values and widened to long, while
			// purpose_id is read as 64-bit.
			long id = reader.GetInt32(colIndex);
			++colIndex;
			long talkManagedId = reader.GetInt32(colIndex);
			++colIndex;
			int purposeType = reader.GetInt32(colIndex);
			++colIndex;
			long purposeID = reader.GetInt64(colIndex);
			++colIndex;

			DRDataTalk instance = new DRDataTalk(id, talkManagedId, purposeType, purposeID);

			return instance;
		}
		#endregion
	}
}
