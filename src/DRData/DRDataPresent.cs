/*
 * Loads one row of the user_presents table, chosen by this object's ID, as soon as it is
 * constructed. It keeps the message and timestamps as properties and holds the reward columns in
 * private fields. LinkDataReferences later turns those fields into a DRReward through the economy
 * manager. For that reason it must run after construction and after the economy data it draws on
 * has been loaded.
 */
using Mono.Data.Sqlite;
using System;
using System.Text;

namespace DRData
{
	/// <summary>
	/// プレゼント情報
	/// </summary>
	public class DRDataPresent : ADRDatabaseInitializedData
	{
		public DRDataPresent(long id) : base(id)
		{
			// 初期化処理
			InitializeFromDB();
		}

		/// <summary>
		/// メッセージ
		/// </summary>
		public string		Message			{ get; protected set; }

		/// <summary>
		/// 報酬の格納先
		/// </summary>
		public DRReward		Reward			{ get; protected set; }

		/// <summary>
		/// 受け取り日時
		/// </summary>
		public DateTime		TimeReceived	{ get; protected set; }

		/// <summary>
		/// 期限切れになる日時
		/// </summary>
		/// <remarks>
		/// null値の可能性あり
		/// </remarks>
		public DateTime? TimeExpires	{ get; protected set; }

		/// <summary>
		/// Raw reward columns (type, target ID, amount) held until LinkDataReferences converts them
		/// into Reward. They stay at their zero defaults if no row was found.
		/// </summary>
		private ERewardType		_rewardType;
		private long			_rewardID;
		private int				_rewardAmount;

		/// <summary>
		/// データベースから情報を取得して初期化
		/// </summary>
		public override void InitializeFromDB()
		{
			DRDatabaseManager target_db = DRDatabaseManager.Instance;
			try
			{
				//データベースから指定のリストを取得する
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append("SELECT message , parent_type , parent_id , amount , created_at , expired_at ");
				CommandStatementBuilder.Append("FROM user_presents WHERE id = ");
				CommandStatementBuilder.Append(ID);
				SqliteDataReader reader = target_db.ExecuteQuery(CommandStatementBuilder.ToString());

				// With no matching row every property keeps its default: Message null,
				// TimeReceived DateTime.MinValue and TimeExpires null.
				if (reader.HasRows)
				{
					// Columns are read by position, so the order of these reads must match the
					// SELECT list exactly.
					int index = 0;

					//単一データのみ
					reader.Read();

					//メッセージ
					Message = reader.GetString(index); index++;
					//報酬
					_rewardType		= (ERewardType)reader.GetInt32(index);	index++;
					_rewardID			= reader.GetInt64(index);				index++;
					_rewardAmount		= reader.GetInt32(index);				index++;
					//取得日時
					TimeReceived = DRUtility.Data.StringToDateTime(reader.GetString(index)); index++;
					//期限日時
					TimeExpires = (reader.IsDBNull(index) == false) ?
						DRUtility.Data.StringToDateTime(reader.GetString(index)) :
						default(DateTime?);

					index++;
				}
				else
				{
				}
				reader.Dispose();
			}
			catch (System.Exception ex)
			{
				//引数がちゃんとvalidateされてない
			}
		}

		//他のデータとひもづける
		public override void LinkDataReferences()
		{
			// Builds the reward from the three fields filled by InitializeFromDB, so calling this
			// before initialization passes zero values.
			Reward = DRDataManager.Instance.EconomyManager.GenerateReward(_rewardType, _rewardID, _rewardAmount);
		}
	}
}
