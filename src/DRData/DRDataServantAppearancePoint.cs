/*
 * Holds one row of servant_appearance_points: an index, an enemy and two timings for one
 * appearance of a servant. Both LoadFromDB overloads read rows through CreateInstance in
 * SELECT_ALL column order; the bulk one fills a caller dictionary without linking, while the ID
 * one appends a WHERE clause, links the enemy and returns null when no row matches.
 * LinkDataReferences resolves the stored enemy ID through the unit manager, so Enemy stays null
 * until it is called.
 */
using System;


using Mono.Data.Sqlite;

namespace DRData
{
    /// <summary>サーヴァントキャラの出現ポイントのデータクラス</summary>
    public class DRDataServantAppearancePoint : ADRDatabaseInitializedData
	{
		
		#region パブリックまとめ


		#region インターフェイス×このメソッドはnamespace外からは呼べない
        /// <summary>
        /// Nothing to query: CreateInstance sets every field from the row.
        /// </summary>
        public override void InitializeFromDB()
        {
        }
        
		//DB保存後に下位クラスのリンクを行う
		public override void LinkDataReferences()
		{	
			DRDataManager dataMgr = DRDataManager.Instance;
			this.Enemy = dataMgr.UnitManager.GetEnemyUnit(this._enemyID);
		}
		#endregion
		
		#endregion
		
		#region フィールド・プロパティ
	
		#region 外部参照不可
		/*――――――――――――――――――――――――*
		 * Get/Implement
		 *――――――――――――――――――――――――*/
		//backendとのやりとりを行うため
		private long _enemyID;
        /// <summary>"モグラ叩き行動、ステータス変更行動の共通で使われるIndex"</summary>
		public int AppearancePoint { get; private set; }
		/// <summary>行動してる敵の参照</summary>
		public DRDataEnemyUnit Enemy { get; private set; }
		/// <summary>サポートが行う個別の出現動作で、出現動作終了から、次回の出現動作開始までの時間</summary>
		public float AppearanceInterval { get; private set; }
		/// <summary> サポートが行う個別の出現動作で、行動後の待ち時間</summary>
		public float NoneActionTime { get; private set; }
        
		#endregion

		public DRDataServantAppearancePoint(long id) : base(id){
		}
		#endregion
		
		#region メソッド
		
        #region クリエイト

        /// <summary>全てのデータを取りだす</summary>
        public static void LoadFromDB(ref DRDataDictionary<long, DRDataServantAppearancePoint> _servantAppearancePointDict)
        {	
	        var dbMgr = DRDatabaseManager.Instance;	
	        try
			{
		        using(SqliteDataReader reader=dbMgr.ExecuteQuery(SELECT_ALL)){
					if(reader.HasRows){
						while (reader.Read())
						{
                            var data = CreateInstance(reader);
                            // The enemy is not linked here; callers that need Enemy must call
                            // LinkDataReferences afterwards.
                            data.InitializeFromDB();
                            _servantAppearancePointDict.Add(data.ID, data);
						}
					}else{
						// 存在しない
		        	}
				}
		    }
		    catch(Exception) {
			}
        }
        /// <summary>IDで指定して、データベースから取りだす</summary>
        public static DRDataServantAppearancePoint LoadFromDB(long id)
        {	
	        var dbMgr = DRDatabaseManager.Instance;
	        DRDataServantAppearancePoint ret = null;
	        try
			{
				// The builder is shared static state and is emptied before the new statement is
				// written.
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append(SELECT_ALL);
			    // SELECT_ALL ends with a space, so for id 5 the text ends FROM
			    // servant_appearance_points WHERE id = 5.
			    ADRDatabaseInitializedData.CommandStatementBuilder.AppendFormat("WHERE id = {0} ", id);

                using (SqliteDataReader reader = dbMgr.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString()))
		        {
					if(reader.HasRows){
						reader.Read();
		            
                        ret = CreateInstance(reader);
                        ret.InitializeFromDB();
                        // Only this path links the enemy before returning.
                        ret.LinkDataReferences();
					}
					else{
						// 存在しない
					}
				}
		    }
            catch(Exception) {
			}
		    // Stays null when no row matches or the query throws, since the catch is empty.
		    return ret;
        }
        
        private static readonly string	SELECT_ALL
			= "SELECT id , appearance_point , enemy_id , interval_seconds_per_appearance , none_action_time FROM servant_appearance_points ";

	    private static DRDataServantAppearancePoint CreateInstance(SqliteDataReader reader)
        {          	
		    int cur = 0;	// インデックスずらしミス防止用index整数
		       
		    DRDataServantAppearancePoint data = new DRDataServantAppearancePoint( reader.GetInt64(cur++));
		        data.AppearancePoint = reader.GetInt32(cur++);
		        // Kept as an ID; LinkDataReferences resolves it.
		        data._enemyID = reader.GetInt64(cur++);
		        data.AppearanceInterval = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(cur++));

                // A NULL none_action_time becomes 0.0f without calling the conversion.
                data.NoneActionTime = reader.IsDBNull(cur) == true ? 0.0f : DRUtility.Data.DBIntegerToFloat(reader.GetInt32(cur)); cur++;

		    return data;
        }
        #endregion
	
		#endregion

	}
}
