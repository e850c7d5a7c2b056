/*
 * One item held by the user's party. The constructor reads the reward type, ID, amount and factor
 * type from user_party_possessions by this ID. LinkDataReferences turns the stored reward fields
 * into a DRReward through the economy manager, so Reward stays null until linking.
 */
using System;

namespace DRData
{
	/// <summary>
	/// パーティ持ち物データ.
	/// </summary>
	public class DRDataPartyPossession : ADRDatabaseInitializedData
	{
		/// <summary>
		/// インスタンスを初期化.
		/// </summary>
		public DRDataPartyPossession(long id)
			: base(id)
		{
			InitializeFromDB();
		}

		/// <summary>
		/// 報酬データ.
		/// </summary>
		public DRReward Reward { get; private set; }

		/// <summary>
		/// ボーナスの倍数比較の係数となるタイプ.
		/// </summary>
		public ERewardFactorType FactorType { get; private set; }
		
		/// <summary>
		/// パーティ持ち物を初期化.
		/// </summary>
		public override void InitializeFromDB()
		{
			DRDatabaseManager DBManager = DRDatabaseManager.Instance;
			// Starts at 0 so that a missing row or a failed read still reaches the factor type
			// mapping below.
			int intFactorType = 0;

			try
			{
				// 報酬テーブルからデータを取って、保持.
				CommandStatementBuilder.Length = 0;
				CommandStatementBuilder.Append( "SELECT reward_parent_type , reward_parent_id , reward_amount , factor_type " );
				CommandStatementBuilder.Append( "FROM user_party_possessions " );
				CommandStatementBuilder.Append( "WHERE id = " );
				CommandStatementBuilder.Append( ID );
				
				using (Mono.Data.Sqlite.SqliteDataReader reader = DBManager.ExecuteQuery(
					CommandStatementBuilder.ToString()))
				{
					if (reader.HasRows == true)
					{
						int columnIndex = 0;
						// Only the first matching row is read.
						reader.Read();
						
						_rewardType = (ERewardType)reader.GetInt32(columnIndex); columnIndex++;
						_rewardID = reader.GetInt64(columnIndex); columnIndex++;
						_rewardAmount = reader.GetInt32(columnIndex); columnIndex++;
						intFactorType = reader.GetInt32(columnIndex); columnIndex++;
					}
				}

			}
			catch( System.Exception error )
			{}

			// Any code that fails the Enum.IsDefined check falls back to Etc rather than becoming
			// an unnamed enum value.
			FactorType = Enum.IsDefined( typeof( ERewardType ), intFactorType ) == true ?
				( ERewardFactorType )intFactorType :
				ERewardFactorType.Etc;
		}
		
		/// <summary>
		/// リンク.
		/// </summary>
		public override void LinkDataReferences()
		{
			base.LinkDataReferences();
			// With no row, the reward is built from type 0, ID 0 and amount 0.
			Reward = DRDataManager.Instance.EconomyManager.GenerateReward( _rewardType, _rewardID, _rewardAmount );
		}

		private ERewardType _rewardType;
		private long _rewardID;
		private int _rewardAmount;
	}
}
