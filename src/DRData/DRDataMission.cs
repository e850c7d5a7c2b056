/*
 * Mission master data. LoadFromDB reads every row of missions, creates each instance from its ID
 * alone, then fills the other properties straight from the row, since the InitializeFromDB called
 * by the constructor does nothing. The reward set is kept as an ID and resolved through the
 * economy manager, either by LinkDataReferences or lazily on the first read of RewardSet.
 */
using System;

namespace DRData
{
	/// <summary>
	/// 課題データ.
	/// </summary>
	public class DRDataMission : ADRDatabaseInitializedData
	{
		/// <summary>
		/// 名称.
		/// </summary>
		public string Name { get; private set; }
		
		/// <summary>
		/// 説明文.
		/// </summary>
		public string Description { get; private set; }
		
		/// <summary>
		/// ミッション種別ID.
		/// </summary>
		public int Type { get; private set; }
		
		/// <summary>
		/// 対象ID.
		/// </summary>
		public long? TargetID { get; private set; }
	
		/// <summary>
		/// 目標値.
		/// </summary>
		public int TargetCount { get; private set; }
		
		/// <summary>
		/// 集計をクリアするタイミング（期間設定）.
		/// </summary>
		public EMissionTermType Term { get; private set; }

		/// <summary>
		/// 報酬セット.
		/// </summary>
		public DRDataRewardSet RewardSet
		{
			get
			{
				// If the lookup returns null, for example for an unknown ID, the field stays null
				// and every later read calls LinkDataReferences again.
				if (_rewardSet == null)
				{	// 未リンクだったらリンクする.
					LinkDataReferences();
				}
				
				return _rewardSet;
			}
		}
		
		/// <summary>
		/// 次のミッション.
		/// </summary>
		public long? NextMissionID { get; private set; }

		/// <summary>
		/// 課題情報をインスタンス化.
		/// </summary>
		public DRDataMission( long id )
			: base( id )
		{
			InitializeFromDB();
		}

		/// <summary>
		/// 課題を初期化.
		/// </summary>
		public override void InitializeFromDB()
		{
		}
		
		/// <summary>
		/// リンク.
		/// </summary>
		public override void LinkDataReferences()
		{
            DRDataEconomyManager EconomyManager = DRDataManager.Instance.EconomyManager;
			
			_rewardSet = EconomyManager.GetRewardSet( _rewardSetID );
		}
		
		/// <summary>
		/// 課題基本情報を全件読み出し
		/// </summary>
		/// <param name="missionDict">Mission dict.</param>
		public static void LoadFromDB( ref DRDataDictionary< long, DRDataMission > missionDict )
		{
			DRDatabaseManager DBManager = DRDatabaseManager.Instance;
			
			try
			{
				// 課題基本情報を取得
				using( Mono.Data.Sqlite.SqliteDataReader reader = DBManager.ExecuteQuery(
						" SELECT id , name , term , type , target_id , target_count , reward_set_id , description , next_mission_id FROM missions " ) )
				{
					// The first Read happens here, so the do-while covers the first row.
					if( reader.HasRows == true && reader.Read() == true )
					{
						do
						{
							int columnIndex = 0;

							DRDataMission mission = new DRDataMission( reader.GetInt64( columnIndex ) ); columnIndex++;
						
							mission.Name			= reader.GetString( columnIndex ) ; columnIndex++;
							// A null term becomes 0 cast to EMissionTermType.
							mission.Term 			= ( EMissionTermType )( ( reader.IsDBNull( columnIndex ) == true ) ? 0 :  reader.GetInt32( columnIndex ) ) ; columnIndex++;
							mission.Type			= reader.GetInt32( columnIndex ) ; columnIndex++;
							mission.TargetID		= ( reader.IsDBNull( columnIndex ) == true ) ? ( long? ) null : reader.GetInt64( columnIndex ); columnIndex++;
							mission.TargetCount		= reader.GetInt32( columnIndex ); columnIndex++;
							mission._rewardSetID	= reader.GetInt64( columnIndex ); columnIndex++;
							// A null description becomes an empty string, so Description is never
							// null for loaded missions.
							mission.Description		= ( !reader.IsDBNull( columnIndex ) ) ? ( string )reader.GetString( columnIndex ) : string.Empty; columnIndex++;
							mission.NextMissionID	= ( reader.IsDBNull( columnIndex ) == true ) ? ( long? ) null : reader.GetInt64( columnIndex ); columnIndex++;
						
							// A duplicate mission ID throws, and the catch logs it and ends
							// the load with the earlier missions kept.
							missionDict.Add( mission.ID, mission );
						}
						while( reader.Read() == true );
					}
					else
					{
					}
				}
			}
			catch (System.Exception error)
			{
				// Any other exception, such as a null in a column read without a null check, also
				// lands here and ends the load.
				DRDataDebug.LogException( error );
			}
		}
		
		private DRDataRewardSet _rewardSet;
		/// <summary>
		/// Set only by LoadFromDB; it is 0 for an instance built any other way.
		/// </summary>
		private long _rewardSetID;
	}
}
