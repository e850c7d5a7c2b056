/*
 * One cumulative login bonus. The constructor reads the required login count and reward set ID
 * from login_total_bonuses, then marks the bonus received if any row for it exists in
 * user_login_total_bonuses. LinkDataReferences resolves the reward set ID through the economy
 * manager, so RewardSet is null until then.
 */
using System;

namespace DRData
{
	/// <summary>
	/// 累計ログインボーナスデータ.
	/// </summary>
	public class DRDataLoginTotalBonus : ADRDatabaseInitializedData
	{
		/// <summary>
		/// インスタンスを初期化.
		/// </summary>
		public DRDataLoginTotalBonus(long id)
			: base(id)
		{
			InitializeFromDB();
		}

		/// <summary>
		/// 報酬を受け取れるログイン回数.
		/// </summary>
		public int Count { get; private set; }

		/// <summary>
		/// 報酬セットデータ.
		/// </summary>
		public DRDataRewardSet RewardSet { get; private set; }
		
		/// <summary>
		/// 受取済みかどうか.
		/// </summary>
		public bool	Received { get; private set; }
		
		/// <summary>
		/// ログインボーナスを初期化.
		/// </summary>
		public override void InitializeFromDB()
		{
			DRDatabaseManager DBManager = DRDatabaseManager.Instance;
			
			try
			{
				// 報酬テーブルからデータを取って、保持.
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append( "SELECT play_day_count , reward_set_id " );
				CommandStatementBuilder.Append( "FROM login_total_bonuses WHERE id = " );
				CommandStatementBuilder.Append( ID );
				using (Mono.Data.Sqlite.SqliteDataReader reader = DBManager.ExecuteQuery(
					CommandStatementBuilder.ToString())) {
					if (reader.HasRows == true) {
						int columnIndex = 0;
						// Only the first row is used; with no row, Count and the reward set ID
						// stay 0.
						reader.Read();
						
						Count = reader.GetInt32( columnIndex ); columnIndex++;
						_rewardSetId = reader.GetInt64( columnIndex ); columnIndex++;
					
                    } else {
						
					}
                }

				// 受け取り情報の取得
				 CommandStatementBuilder.Length = 0;
                 CommandStatementBuilder.Append( "SELECT id " );
                 CommandStatementBuilder.Append( "FROM user_login_total_bonuses WHERE login_total_bonus_id = " );
                 CommandStatementBuilder.Append( ID ); 
                using (Mono.Data.Sqlite.SqliteDataReader reader = DBManager.ExecuteQuery(
						CommandStatementBuilder.ToString())) {
					// Received depends only on whether a row exists; the selected id value itself
					// is never read.
					Received = reader.HasRows;
                }
			}
			catch (System.Exception error)
			{}
		}
		
		/// <summary>
		/// リンク.
		/// </summary>
		public override void LinkDataReferences()
		{
			// 報酬一覧からデータリンク.
			DRDataEconomyManager EconomyManager = DRDataManager.Instance.EconomyManager;
			// Reward sets must already be loaded into the economy manager for this lookup to
			// succeed.
			RewardSet = EconomyManager.GetRewardSet(_rewardSetId);
		}

		private long _rewardSetId;
	}
}
