/*
 * Holds one composition event row: a date range plus three optional multipliers, from which the
 * kind of event is derived. LoadFromDB reads every row of composition_events. It turns the two
 * date strings into a DRDataTimeConditionDateRange and converts each non-null integer correction
 * column with DBIntegerToFloat. It then adds one object per row to the caller's dictionary, keyed
 * by ID. InitializeFromDB and LinkDataReferences do nothing here, so the object is complete once
 * the constructor has run.
 */
using UnityEngine;

using Mono.Data.Sqlite;

namespace DRData
{
	//////////////////////////////////////////////////
	/// <summary>
	///  開発画面から登録されたイベントの情報を管理します
	/// </summary>
	/// <remarks>
	///  2012-11-14 時点の方針
	///  <para>
	///  経験値上昇率または育成確率成功率を表すカラムに NULL が入ることはない
	///  ただしテーブル仕様上は NULL でもよいようにしておく
	///  </para>
	/// </remarks>
	//////////////////////////////////////////////////
	public class DRDataCompositionEvent : ADRDatabaseInitializedData
	{
		#region Constructors
		/// <summary>
		/// データの生成
		/// </summary>
		/// <param name="id">DataID</param>
		/// <param name="dateRange">日付範囲</param>
		/// <param name="skillUp">スキルアップ成功率補正値</param>
		/// <param name="greatSuccess">経験値上昇率補正値</param>
		/// <param name="superSuccess">経験値上昇率補正値</param>
		public DRDataCompositionEvent( long id,
		                              DRDataTimeConditionDateRange dateRange,
		                              float? skillUp, float? greatSuccess, float? superSuccess ) :
			base( id )
		{
			this.DateRange = dateRange;
			this.SkillUpSuccessMultiplier = skillUp;
			this.GreatSuccessMultiplier = greatSuccess;
			this.SuperSuccessMultiplier = superSuccess;
			// Must run after the three multipliers are assigned, because it reads them; EventType
			// is set only here and is not recomputed afterwards.
			InitializeEventType();
		}
		#endregion

		/// <summary>
		/// イベント期間
		/// </summary>
		public DRDataTimeConditionDateRange DateRange { get; protected set; }

		/// <summary>
		/// スキルアップ成功率補正値アップの倍率
		/// </summary>
		public float? SkillUpSuccessMultiplier { get; protected set; }

		/// <summary>
		/// 大成功の経験値上昇率
		/// </summary>
		public float? GreatSuccessMultiplier { get; protected set; }

		/// <summary>
		/// 極大成功の経験値上昇率
		/// </summary>
		public float? SuperSuccessMultiplier { get; protected set; }

		/// <summary>
		/// イベントの種類
		/// </summary>
		public ECompositionEventType EventType { get; private set; }

		/// <summary>
		/// Only null-ness counts, so a multiplier of 0 still counts as present. Skill-up plus
		/// either experience multiplier gives All, skill-up alone gives SkillLevel, either
		/// experience multiplier alone gives Experience, and none gives None. Example: skillUp 1.5,
		/// great null, super 2.0 gives All; skillUp null, great 1.2, super null gives Experience.
		/// </summary>
		private void InitializeEventType() {
			EventType = ECompositionEventType.None;
            
			if( SkillUpSuccessMultiplier != null &&
			   ( GreatSuccessMultiplier != null ||
			    SuperSuccessMultiplier != null ) ){
				EventType = ECompositionEventType.All;
			}
			else if(SkillUpSuccessMultiplier != null){
				EventType = ECompositionEventType.SkillLevel;
			}
			else if( GreatSuccessMultiplier != null ||
			        SuperSuccessMultiplier != null ){
				EventType = ECompositionEventType.Experience;
			}
		}

		/// <summary>
		/// 初期化
		/// </summary>
		public override void InitializeFromDB()
		{
		}

		/// <summary>
		/// リンクデータの構築
		/// </summary>
		public override void LinkDataReferences()
		{
		}

		/// <summary>
		/// データベースからデータを読込みます。
		/// </summary>
		public static void LoadFromDB( ref DRDataDictionary<long, DRDataCompositionEvent> compEventDict ) {

			DRDatabaseManager dbMgr = DRDatabaseManager.Instance;

			try {

				using( SqliteDataReader sqlReader = dbMgr.ExecuteQuery
			        ( "SELECT " +
			        		"id ," +
				          	" start_at " +
				          	", end_at" +
				            ", correction " +
				            ", great_correction " +
				            ", super_correction" +
			        		" FROM composition_events"
			        ) ) {

					// With no rows nothing is added and the dictionary stays as passed in.
					if( sqlReader.HasRows ) {

						while( sqlReader.Read() ) {

							// Columns are read by position, so this order must match the SELECT
							// list: id, start_at, end_at, then correction, great_correction and
							// super_correction.
							int iterator = 0;
							long id = sqlReader.GetInt64( iterator ); iterator++;
							// The two date columns have no null check, unlike the correction
							// columns below.
							System.DateTime start_at = DRUtility.Data.StringToDateTime( sqlReader.GetString( iterator ) ); iterator++;
							System.DateTime end_at = DRUtility.Data.StringToDateTime( sqlReader.GetString( iterator ) ); iterator++;
							// A NULL correction stays null rather than becoming 0, which lets
							// InitializeEventType tell an unset multiplier from a zero one.
							float? skillUp = sqlReader.IsDBNull( iterator )
							                      ? null
							                      : ( float? )DRUtility.Data.DBIntegerToFloat( sqlReader.GetInt32( iterator ) );
			                iterator++;
			                float? greatSuccess = sqlReader.IsDBNull( iterator )
			                 					? null
			                 					: ( float? )DRUtility.Data.DBIntegerToFloat( sqlReader.GetInt32( iterator ) );
			                 iterator++;
			                float? superSuccess = sqlReader.IsDBNull( iterator )
				                 					? null
				                 					: ( float? )DRUtility.Data.DBIntegerToFloat( sqlReader.GetInt32( iterator ) );
			                iterator++;
			                
							DRDataTimeConditionDateRange dr = new DRDataTimeConditionDateRange( start_at, end_at );
							DRDataCompositionEvent eventDef = new DRDataCompositionEvent( id, dr, skillUp, greatSuccess, superSuccess );
							// A duplicate id or a bad row ends the load and is logged, leaving
							// only the rows added before it.
							compEventDict.Add( eventDef.ID, eventDef );
						}
					} else {
					}
				}
				
			} catch( System.Exception e ) {
				// A failing query also lands here, in which case nothing at all is added.
				Debug.LogException( e );
			}
		}

	}
}
