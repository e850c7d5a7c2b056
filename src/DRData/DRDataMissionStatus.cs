/*
 * Joins each mission with the user's progress on it, then decides which missions are shown.
 * LoadFromDB reads missions left-joined with user_missions, so a mission with no progress row
 * still appears, with value 0 and no achievement time. One status is built per row from the
 * already loaded mission dictionary. A second pass follows each mission's NextMissionID. The next
 * mission is opened only if the current one is achieved, and for chained missions with the same
 * type and target the higher count carries forward.
 */
using System;
using System.Collections.Generic;

namespace DRData
{
	/// <summary>
	/// 課題ステータスデータ.
	/// MissionとUserMissionのデータを結合したもの
	/// </summary>
	public class DRDataMissionStatus : ADRDatabaseInitializedData
	{	
		/// <summary>
		/// 課題ステータスをインスタンス化.
		/// </summary>
		public DRDataMissionStatus(DRDataMission mission, int value, DateTime? achievedAt, bool isNew)
			: base(mission.ID)
		{
			Mission = mission;
			// The count is capped at the target: target 10 with value 14 gives 10.
			CurrentCount = ( mission.TargetCount < value ) ? mission.TargetCount : value;
			AchievedAt = achievedAt;
			IsNew = isNew;
			// Every status starts opened; the second pass in LoadFromDB closes follow-up missions
			// whose predecessor is not achieved.
			IsOpened = true;
		}

		private static string SELECT_ALL = 
			"SELECT missions.id , user_missions.value , user_missions.achieved_at "  +
			"FROM missions "                                                          +
			"LEFT OUTER JOIN user_missions "                                          +
			"ON missions.id = user_missions.mission_id ";

		public DRDataMission Mission { get; private set; }          // 課題データ
		public int CurrentCount { get; private set; }               // 課題の現在値（目標値まで）
		public DateTime? AchievedAt { get; private set; }           // 完了タイミング
		public bool IsOpened { get; private set; }					// 表示する課題かどうか
		public bool IsNew { get; private set; }						// 未確認の新規の課題かどうか
		
		/// <summary>
		/// ミッションを初期化.
		/// </summary>
		public override void InitializeFromDB() { }
		
		/// <summary>
		/// リンク.
		/// </summary>
		public override void LinkDataReferences() { base.LinkDataReferences(); }
		
		/// <summary>
		/// 課題の取得状況を全件読み出し
		/// </summary>
		/// <param name="missionStateDict"></param>
		/// <param name="missionDict">Mission dict.</param>
		public static void LoadFromDB( 
									  ref DRDataDictionary< long, DRDataMissionStatus > missionStateDict, 
									  ref DRDataDictionary< long, DRDataMission > missionDict, 
									  ref List< long > accessedMissionIDs )
		{
			DRDatabaseManager DBManager = DRDatabaseManager.Instance;
			
			try
			{
				using( Mono.Data.Sqlite.SqliteDataReader reader = DBManager.ExecuteQuery( SELECT_ALL ) )
				{
					if( reader.HasRows == true && reader.Read() == true )
					{
						do
						{
							int columnIndex = 0;
							long		missionID	= reader.GetInt64( columnIndex ); columnIndex++;
							int		    value	    = ( reader.IsDBNull( columnIndex ) == true ) ? 0    : reader.GetInt32( columnIndex ); columnIndex++;
							DateTime?	achievedAt	= ( reader.IsDBNull( columnIndex ) == true ) ? null : (DateTime?)DRUtility.Data.StringToDateTime( reader.GetString( columnIndex ) );
							columnIndex++;
							// A mission is new only if it is not achieved and its ID is absent
							// from the accessed ID list the caller passes in.
							bool        isNew       = ( achievedAt == null && ! accessedMissionIDs.Contains( missionID ) );
							
							// The mission must already be in missionDict, so
							// DRDataMission.LoadFromDB has to run before this.
							DRDataMission               mission = missionDict.DRGetValue( missionID, true );
							DRDataMissionStatus stateData = new DRDataMissionStatus( mission, value, achievedAt, isNew );
							
							missionStateDict.Add( stateData.ID, stateData );
						}
						while( reader.Read() == true );
					}
					else
					{
					}
				}
			}
			catch( System.Exception error )
			{
			}
			
			// Missionの順番にする
			foreach( DRDataMissionStatus missionStatus in missionStateDict.Values )
			{
				// This pass runs even when the query failed, over whatever statuses were added.
				if( missionStatus.Mission.NextMissionID == null )
				{
					// nullの場合はスルー
					continue;
				}
				// 次に表示するmissionをオープンにする
				DRDataMissionStatus nextMission = missionStateDict.DRGetValue( (long) missionStatus.Mission.NextMissionID, true ); 
				// When several missions name the same next mission, each one overwrites IsOpened,
				// and the last one visited decides.
				nextMission.IsOpened = ( missionStatus.AchievedAt != null );
				
				//One2Allはtypeとtarget_idが同じIDが登録されてる
				if( nextMission.Mission.Type == missionStatus.Mission.Type
				    && nextMission.Mission.TargetID == missionStatus.Mission.TargetID )
				{
					//One2Allの場合は最新の数値でupdateする
					if( nextMission.CurrentCount < missionStatus.CurrentCount )
					{
						nextMission.CurrentCount = missionStatus.CurrentCount;
					}
				}
			}
		}
	}
}
