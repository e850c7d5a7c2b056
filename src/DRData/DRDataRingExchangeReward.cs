/*
 * Represents one ring exchange offer. The constructor immediately runs two queries: the master row
 * in ring_exchange_rewards, and the user's progress in user_ring_exchange_rewards, both keyed by
 * this ID. LinkDataReferences resolves the optional time-condition group set and the reward set
 * through the data managers. The IExchangeReward members then answer availability questions
 * against server time. An offer without a time-condition set counts as always available.
 */
using System;
using System.Text;

namespace DRData
{
	/// <summary>
	/// リング交換報酬マスターデータ
	/// </summary>
	public class DRDataRingExchangeReward : ADRDatabaseInitializedData, IExchangeReward
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DRDataRingExchangeReward(long id) : base(id)
		{
			// 初期化処理
			InitializeFromDB();
		}

		#region Properties
		/// <summary>
		/// バナーの種別
		/// </summary>
		public EExchangeType ExchangeType { get; private set; }
		/// <summary>
		/// バナーの優先順位
		/// </summary>
		public int Priority { get; private set; }
		/// <summary>
		/// 報酬セットのID
		/// </summary>
		public long RewardSetID { get; private set; }
		/// <summary>
		/// 時限条件セットのID
		/// </summary>
		public Nullable<long> TimeConditionSetID { get; private set; }
		/// <summary>
		/// バナー画像ID
		/// </summary>
		public int BannerID { get; private set; }
		/// <summary>
		/// 指輪消費数
		/// </summary>
		public int ConsumeRing { get; private set; }
		/// <summary>
		/// 最大交換可能回数
		/// </summary>
		public Nullable<int> MaxExchangeCount { get; private set; }
		/// <summary>
		/// 交換回数
		/// </summary>
		public int ExchangeCount { get; private set; }
		/// <summary>
		/// 総消費リング数
		/// </summary>
		public int TotalConsumeRing { get; private set; }
		/// <summary>
		/// 通常,一日一回,月数回 期間タイプ
		/// </summary>
		public EExchangePeriodType PeriodType { get; private set; }
		/// <summary>
		/// 期間に対する回数
		/// </summary>
		public int PeriodCount { get; private set; }
		/// <summary>
		/// 最後に交換した日時
		/// </summary>
		public Nullable<DateTime> ExchangedAt { get; private set; }
		#endregion // Properties

		#region Objects
		/// <summary>
		/// Both are null until LinkDataReferences runs. TimeConditionGroupSet stays null when no
		/// time-condition ID was stored.
		/// </summary>
		public DRDataTimeConditionGroupSet TimeConditionGroupSet		{ get; private set; }
		public DRDataRewardSet RewardSet								{ get; private set; }

		/// <summary>
		/// Builds a new StringBuilder on every read with the banner ID padded to four digits. For
		/// example, BannerID 7 gives texture/gacha_ring_image/tex_gacha_ring_0007.bin.
		/// </summary>
		public StringBuilder ImageBannerPath
		{
			get
			{
				StringBuilder path = new StringBuilder();
				path.Append("texture/gacha_ring_image/tex_gacha_ring_");
				path.Append(BannerID.ToString("D4"));
				path.Append(".bin");
				return path ;
			}
		}
		#endregion // Objects

		#region DB
		/// <summary>
		/// データベースから情報を取得して初期化
		/// </summary>
		public override void InitializeFromDB()
		{
			DRDatabaseManager target_db = DRDatabaseManager.Instance;

			// The progress values are reset first, so an offer with no user row reports zero
			// exchanges and zero rings spent.
			ExchangeCount = 0;
			TotalConsumeRing = 0;

			try
			{
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder
					.Append("SELECT exchange_type , priority , reward_set_id , time_condition_set_id ")
					.Append(", banner_id , consume_ring , max_exchange_count, period_type, period_count ")
					.Append("FROM ring_exchange_rewards ")
					.Append("WHERE id = ")
					.Append(ID)
				;

				// Only the first row is read. If no row exists, every master property keeps its
				// default.
				using (Mono.Data.Sqlite.SqliteDataReader reader = target_db.ExecuteQuery(CommandStatementBuilder.ToString()))
				{
					if (reader.HasRows)
					{
						int index = 0;

						reader.Read();

						ExchangeType = (EExchangeType)reader.GetInt32(index++);
						Priority = reader.GetInt32(index++);
						RewardSetID = reader.GetInt64(index++);
						// A NULL time_condition_set_id leaves the offer with no time restriction;
						// see IsAlwaysHolding.
						TimeConditionSetID = reader.IsDBNull(index) == false ? reader.GetInt64(index) : default(Nullable<long>);
						index++;
						BannerID = reader.GetInt32(index++);
						ConsumeRing = reader.GetInt32(index++);
						// A NULL max_exchange_count is kept as null.
						MaxExchangeCount = (reader.IsDBNull(index) == false) ? reader.GetInt32(index) : default(Nullable<int>);
						index++;
						PeriodType = (EExchangePeriodType)reader.GetInt32(index++);
						PeriodCount = reader.GetInt32(index++);
					}
				}

				// The shared builder is cleared before the second query is composed.
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder
					.Append("SELECT exchange_count , total_consume_ring, exchanged_at ")
					.Append("FROM user_ring_exchange_rewards ")
					.Append("WHERE ring_exchange_reward_id = ").Append(ID)
				;

				using (Mono.Data.Sqlite.SqliteDataReader reader = target_db.ExecuteQuery(CommandStatementBuilder.ToString()))
				{
					if (reader.HasRows)
					{
						int index = 0;

						reader.Read();

						ExchangeCount = reader.GetInt32(index++);
						TotalConsumeRing = reader.GetInt32(index++);
						// ExchangedAt is set to null when the column is NULL and stays null when
						// no user row exists.
						ExchangedAt = (reader.IsDBNull(index) == false) ? DRUtility.Data.StringToDateTime(reader.GetString(index++)) : default(Nullable<DateTime>);
					}
				}
			}
			catch (Exception ex)
			{
				//引数がちゃんとvalidateされてない
			}
		}
		#endregion // DB

		#region Setup
		/// <summary>
		/// 依存関係にあるデータをリンクする
		/// </summary>
		public override void LinkDataReferences()
		{
			// The base behaviour runs first, and then this class resolves its own references.
			base.LinkDataReferences();

			// The group set is looked up only when an ID was stored. Otherwise it remains null,
			// which makes the offer always holding.
			if (TimeConditionSetID.HasValue == true)
			{
				TimeConditionGroupSet = DRDataManager.Instance.MiscManager.GetTimeConditionGroupSet(TimeConditionSetID.Value);
			}

			// The reward set is looked up by RewardSetID from the master row.
			RewardSet = DRDataManager.Instance.EconomyManager.GetRewardSet(RewardSetID);
		}
		#endregion // Setup

		#region IExchangeReward
		public bool IsHolding
		{
			get
			{
				if (IsAlwaysHolding == true)
				{
					return true;
				}

				// Only reached when a group set exists. It checks the current server time against
				// that set's conditions.
				return TimeConditionGroupSet.IsConditionMet(DRServerTime.Time);
			}
		}

		public bool IsAlwaysHolding
		{
			get
			{
				return TimeConditionGroupSet == null;
			}
		}

		public DateTime EndDateTime
		{
			get
			{
				if (TimeConditionGroupSet != null)
				{
					// Asks the group set for the End period boundary relative to the current
					// server time.
					return TimeConditionGroupSet.GetPeriodBoundary(DRServerTime.Time, DRDataTimeCondition.EPeriodBoundaryType.End).Value;
				}

				// An offer with no time conditions reports DateTime.MinValue as its end.
				return DateTime.MinValue;
			}
		}

		/// <summary>
		/// Works like IsHolding but checks a caller-supplied time instead of the current server
		/// time.
		/// </summary>
		public bool IsActive(DateTime time)
		{
			if (TimeConditionGroupSet == null)
			{
				return true;
			}

			return TimeConditionGroupSet.IsConditionMet(time);
		}
		#endregion // IExchangeReward
	}
}
