/*
 * Loads one fragment-soul exchange reward by id. The constructor calls InitializeFromDB, which
 * reads the definition row from fragment_soul_exchange_rewards and then the player's progress from
 * user_fragment_soul_exchange_rewards. LinkDataReferences must run after that to resolve the
 * time-condition group set and the reward set. IsHolding, IsAlwaysHolding, EndDateTime and
 * IsActive depend on that link. Both queries reuse the shared static CommandStatementBuilder, so
 * it is cleared before each one.
 */
using Mono.Data.Sqlite;
using System;

namespace DRData
{
	public class DRDataFragmentSoulExchangeReward : ADRDatabaseInitializedData, IExchangeReward
	{
		public EExchangeType ExchangeType { get; private set; }
		public int Priority { get; private set; }
		public long RewardSetID { get; private set; }
		public long? TimeConditionSetID { get; private set; }
		public int BannerID { get; private set; }
		public int ConsumeFragmentSoul { get; private set; }
		/// <summary>
		/// Null when the max_exchange_count column is NULL.
		/// </summary>
		public int? MaxExchangeCount { get; private set; }
		/// <summary>
		/// ExchangeCount and TotalConsumeFragmentSoul are reset to 0 at the start of
		/// InitializeFromDB. They stay 0 when the player has no progress row.
		/// </summary>
		public int ExchangeCount { get; private set; }
		public int TotalConsumeFragmentSoul { get; private set; }
		/// <summary>
		/// Null when there is no progress row or when exchanged_at is NULL.
		/// </summary>
		public DateTime? ExchangedAt { get; private set; }
		public EExchangePeriodType PeriodType { get; private set; }
		public int PeriodCount { get; private set; }

		public DRDataTimeConditionGroupSet TimeConditionGroupSet { get; private set; }
		public DRDataRewardSet RewardSet { get; private set; }
		/// <summary>
		/// Builds a new StringBuilder on every get. For example, BannerID 7 gives
		/// "texture/gacha_soul_image/tex_gacha_soul_0007.bin", because "D4" zero-pads to at least
		/// four digits.
		/// </summary>
		public System.Text.StringBuilder ImageBannerPath
		{
			get
			{
				var sb = new System.Text.StringBuilder();
				sb.Append("texture/gacha_soul_image/tex_gacha_soul_");
				sb.Append(BannerID.ToString("D4"));
				sb.Append(".bin");

				return sb;
			}
		}

		public DRDataFragmentSoulExchangeReward(long id)
			: base(id)
		{
			// Loads the row immediately. The reference properties stay null until
			// LinkDataReferences is called.
			this.InitializeFromDB();
		}

		/// <summary>
		/// DBから情報取得
		/// </summary>
		public override void InitializeFromDB()
		{
			DRDatabaseManager databaseManager = DRDatabaseManager.Instance;

			// 交換回数初期化
			this.ExchangeCount = 0;
			// The reset comes before the queries, so re-initializing for a player with no progress
			// row does not keep the old counts.
			this.TotalConsumeFragmentSoul = 0;

			try
			{
				// ==============================
				// fragment_soul_exchange_rewards
				// ==============================
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				// The column order here must match the columnIndex reads below. Adding or
				// reordering a column shifts every later read.
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT exchange_type , priority , reward_set_id , time_condition_set_id ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append(", banner_id , consume_fragment_soul , max_exchange_count , period_type, period_count ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM fragment_soul_exchange_rewards ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("WHERE id = ").Append(this.ID);
				using (SqliteDataReader sqliteDataReader = databaseManager.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString()))
				{
					// When no definition row matches, the definition properties keep their
					// defaults, or their previous values on a re-initialize.
					if (sqliteDataReader.HasRows == true)
					{
						int columnIndex = 0;

						// 最初のデータだけ取得（レコードは1つの想定）
						sqliteDataReader.Read();

						this.ExchangeType = (EExchangeType)sqliteDataReader.GetInt32(columnIndex++);
						this.Priority = sqliteDataReader.GetInt32(columnIndex++);
						this.RewardSetID = sqliteDataReader.GetInt64(columnIndex++);
						// For a nullable column, IsDBNull and the read use the same index, so the
						// index is advanced on a separate line whichever branch is taken.
						this.TimeConditionSetID = sqliteDataReader.IsDBNull(columnIndex) ? (Nullable<long>)null : sqliteDataReader.GetInt64(columnIndex);
						++columnIndex;
						this.BannerID = sqliteDataReader.GetInt32(columnIndex++);
						this.ConsumeFragmentSoul = sqliteDataReader.GetInt32(columnIndex++);
						this.MaxExchangeCount = sqliteDataReader.IsDBNull(columnIndex) ? (Nullable<int>)null : sqliteDataReader.GetInt32(columnIndex);
						++columnIndex;
						this.PeriodType = (EExchangePeriodType)sqliteDataReader.GetInt32(columnIndex++);
						this.PeriodCount = sqliteDataReader.GetInt32(columnIndex++);
					}
				}

				// ==============================
				// user_fragment_soul_exchange_rewards
				// ==============================
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				// The progress row is looked up only by the reward id.
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT exchange_count , total_consume_fragment_soul, exchanged_at ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM user_fragment_soul_exchange_rewards ");
				ADRDatabaseInitializedData.CommandStatementBuilder.Append("WHERE fragment_soul_exchange_reward_id = ").Append(this.ID);
				using (SqliteDataReader sqliteDataReader = databaseManager.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString()))
				{
					if (sqliteDataReader.HasRows == true)
					{
						int columnIndex = 0;

						// 最初のデータだけ取得（レコードは1つの想定）
						sqliteDataReader.Read();

						this.ExchangeCount = sqliteDataReader.GetInt32(columnIndex++);
						this.TotalConsumeFragmentSoul = sqliteDataReader.GetInt32(columnIndex++);
						// exchanged_at is stored as text and converted with
						// DRUtility.Data.StringToDateTime.
						this.ExchangedAt = (sqliteDataReader.IsDBNull(columnIndex) == true) ? (DateTime?)null : DRUtility.Data.StringToDateTime(sqliteDataReader.GetString(columnIndex++));
					}
				}
			}
			catch (Exception exception)
			{
				// Any failure in either query is logged and not rethrown. Fields assigned before
				// the failure keep their new values.
				DRDataDebug.LogException(exception);
			}
		}
		public override void LinkDataReferences()
		{
			base.LinkDataReferences();

			// With no set id, TimeConditionGroupSet stays null, and IsAlwaysHolding treats that as
			// permanently running.
			if (this.TimeConditionSetID.HasValue == true) {
				this.TimeConditionGroupSet = DRDataManager.Instance.MiscManager.GetTimeConditionGroupSet (this.TimeConditionSetID.Value);
			}
			this.RewardSet = DRDataManager.Instance.EconomyManager.GetRewardSet(this.RewardSetID);
		}
		/// <summary>
		/// 現在開催中か
		/// </summary>
		public bool IsHolding {
			get {
				if (IsAlwaysHolding) {
					return true;
				}
				// Checks the linked time conditions against the current server time.
				return this.TimeConditionGroupSet.IsConditionMet (DRServerTime.Time);
			}
		}
		/// <summary>
		/// 永続開催しているか
		/// </summary>
		public bool IsAlwaysHolding {
			get {
				return this.TimeConditionGroupSet == null;
			}
		}
		/// <summary>
		/// 集合開催の終了時刻
		/// </summary>
		public DateTime EndDateTime {
			get {
				if (this.TimeConditionGroupSet != null) {
					// Returns the end boundary that GetPeriodBoundary gives for the current server
					// time. Without a time-condition set, the result is DateTime.MinValue.
					return this.TimeConditionGroupSet.GetPeriodBoundary (DRServerTime.Time, DRDataTimeCondition.EPeriodBoundaryType.End).Value;
				} else {
					return DateTime.MinValue;
				}
			}
		}

		/// <summary>
		/// Same test as IsHolding, but against a time the caller supplies instead of server time.
		/// </summary>
		public bool IsActive(DateTime time) {
			if (TimeConditionGroupSet == null) {
				return true;
			}
			return TimeConditionGroupSet.IsConditionMet (time);
		}
	}
}
