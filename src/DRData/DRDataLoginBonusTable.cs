/*
 * Loads one login bonus board by ID with three queries run from the constructor: the board's name
 * and date range, its numbered reward set IDs, and the user's progress. The reward numbers and set
 * IDs are kept in two parallel lists. LinkDataReferences then turns them into RewardSetDict by
 * looking up each set ID in the economy manager, so the dictionary stays empty until linking. An
 * exception in any query skips the remaining queries and is dropped.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace DRData
{
	/// <summary>
	/// ログインボーナステーブル.
	/// ログインボーナスを取得してデータに格納する.
	/// </summary>
	public class DRDataLoginBonusTable : ADRDatabaseInitializedData
	{
		/// <summary>
		/// ログインボーナステーブルをインスタンス化.
		/// </summary>
		/// <param name="id">ID.</param>
		public DRDataLoginBonusTable( long id )
			: base( id )
		{
			// Created before InitializeFromDB so RewardSetDict is never null, even when linking
			// never happens.
			RewardSetDict = new Dictionary<int, DRData.DRDataRewardSet>();
			InitializeFromDB();
		}

		/// <summary>
		/// These are parallel lists: entry i of each comes from the same row, so they must always
		/// be added to and cleared together.
		/// </summary>
		private List< int >	_rewardNumber = new List<int>();
		private List< long >	_rewardSetIDList = new List<long>();
		
		/// <summary>
		/// ログインボーナス名称.
		/// </summary>
		public string Name { get; protected set; }
		/// <summary>
		/// 報酬一覧. スクロール順に指定.
		/// </summary>
		public Dictionary<int, DRData.DRDataRewardSet> RewardSetDict { get; protected set; }
		/// <summary>
		/// 挑戦可能期間.
		/// </summary>
		public DRDataTimeConditionDateRange	DateRange { get; protected set; }
		/// <summary>
		/// 最終報酬受取日.
		/// </summary>
		public DateTime? LastRewardTime { get; protected set; }
		/// <summary>
		/// 最終報酬受取インデックス.
		/// </summary>
		public int? LastRewardIndex { get; protected set; }

		/// <summary>
		/// ログインボーナスをSQLiteから読み出し.
		/// </summary>
		public override void InitializeFromDB()
		{
			DRDatabaseManager DBManager = DRDatabaseManager.Instance;
			
			string start_at	= null;
			string end_at	= null;
			// Clearing here lets InitializeFromDB run again without duplicating reward rows.
			_rewardNumber.Clear();
			_rewardSetIDList.Clear();
			
			try
			{
				#region ログインボーナスの基礎データ.

				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append( "SELECT name , start_at , end_at " );
				CommandStatementBuilder.Append( "FROM login_boards WHERE id=" );
				CommandStatementBuilder.Append( ID );
				using (Mono.Data.Sqlite.SqliteDataReader reader = DBManager.ExecuteQuery(
					CommandStatementBuilder.ToString())) {
					// With no board row, Name and DateRange keep their previous values, which are
					// null on the first run.
					if (reader.HasRows == true) {
						int columnIndex = 0;
						reader.Read();
					
						Name = reader.GetString( columnIndex ); columnIndex++;
						start_at = reader.GetString( columnIndex ); columnIndex++;
						end_at = reader.GetString( columnIndex ); columnIndex++;
					
						DateRange = DRUtility.Data.DBStringsToTimeConditionDateRange( start_at, end_at );

                    } else {
						
					}
                }

				#endregion
				
				#region 報酬一覧を取得.

				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append( "SELECT number , reward_set_id " );
				CommandStatementBuilder.Append( "FROM login_board_bonuses WHERE login_board_id=" );
				CommandStatementBuilder.Append( ID );
				// Ordering by number keeps the parallel lists in scroll order.
				CommandStatementBuilder.Append( " ORDER BY number" );

                using (Mono.Data.Sqlite.SqliteDataReader reader = DBManager.ExecuteQuery(
					CommandStatementBuilder.ToString())) {
					if (reader.HasRows == true) {					

						while (reader.Read() == true) {
							int columnIndex = 0;

							_rewardNumber.Add( reader.GetInt32( columnIndex ) ); columnIndex++;
							_rewardSetIDList.Add( reader.GetInt64( columnIndex ) ); columnIndex++;
						}
                    } else {
						
					}
                }

				#endregion
				
				#region ユーザーデータを取得.

				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append( "SELECT current_number , received_at " );
				CommandStatementBuilder.Append( "FROM user_login_board_bonuses WHERE login_board_id=" );
				CommandStatementBuilder.Append( ID );

                using (Mono.Data.Sqlite.SqliteDataReader reader = DBManager.ExecuteQuery(
					CommandStatementBuilder.ToString())) {
					// Reset before the row check, so a user with no progress row gets a null index
					// and time instead of stale values.
					LastRewardIndex = null;
					LastRewardTime = null;

					if (reader.HasRows == true) {
						int columnIndex = 0;
						reader.Read();
						
						LastRewardIndex = ( reader.IsDBNull( columnIndex ) == true ) ? ( int? )null : reader.GetInt32( columnIndex );
						columnIndex++;
						LastRewardTime = ( reader.IsDBNull( columnIndex ) == true ) ? ( DateTime? ) null : DRUtility.Data.StringToDateTime( reader.GetString( columnIndex ) );
						columnIndex++;
                    } else {
						
					}
                }

				#endregion
			}
			catch (System.Exception error)
			{
			}
		}
		
		/// <summary>
		/// リンクを張る.
		/// </summary>
		public override void LinkDataReferences()
		{
			DRDataEconomyManager EconomyManager = DRDataManager.Instance.EconomyManager;
            // Cleared first so that relinking replaces entries. A reward number that appears twice
            // makes Dictionary.Add throw.
            RewardSetDict.Clear();
            for (int i = 0; i < _rewardNumber.Count; ++i)
			{
				RewardSetDict.Add( _rewardNumber[ i ], EconomyManager.GetRewardSet( _rewardSetIDList[ i ] ) );
			}			
		}
	}
}
