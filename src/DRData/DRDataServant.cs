/*
 * Holds one row of the servants table, a support character that places enemies at a series of
 * appearance points, and wires it to enemy, effective-range and appearance-point data. The bulk
 * LoadFromDB first groups every appearance-point ID by servant_id in one query, then reads each
 * servant row and hands it its group when one exists; the ID overload fetches only that servant's
 * points sorted by appearance_point and also links. LinkDataReferences turns the stored IDs into
 * objects through the unit and skill managers and derives IsMoleBehavior, so those properties stay
 * unset until it runs.
 */
using System;
using System.Collections.Generic;


using Mono.Data.Sqlite;

namespace DRData
{
    /// <summary>サーヴァントキャラのデータクラス</summary>
    public class DRDataServant : ADRDatabaseInitializedData
	{
		public DRDataServant(long id) : base(id){
			// Created empty here so LinkDataReferences can clear and refill it without a null
			// check.
			ServantAppearancePointList = new List<DRDataServantAppearancePoint>();
		}
		#region パブリックまとめ


		#region インターフェイス×このメソッドはnamespace外からは呼べない
		
        public override void InitializeFromDB()
        {
		}
		//DB保存後に下位クラスのリンクを行う
		public override void LinkDataReferences()
		{
			// Clearing first keeps repeated linking from duplicating entries.
			this.ServantAppearancePointList.Clear();

			DRDataManager dataMgr = DRDataManager.Instance;
			this.Enemy = dataMgr.UnitManager.GetEnemyUnit(this._enemyID);
            // A NULL effective_range_id stays null instead of being looked up.
            this.EffectivePattern = this._effectiveRangeID == null ? null : dataMgr.SkillManager.GetEffectivePattern((long)this._effectiveRangeID);
			//モグラの行動個数分ループしてテーブルをひく
			foreach (long id in this._servantAppearancePointIDList) {
				var servantAppearancePoint = dataMgr.UnitManager.GetServantAppearancePoint(id);
				// Entries follow the order of the ID list, which is sorted by appearance_point
				// only on the single-ID load path.
				this.ServantAppearancePointList.Add(servantAppearancePoint);
			}
            
			// 0:モグラ叩き
			this.IsMoleBehavior = ( this.Behavior == 0 );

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
		private long? _effectiveRangeID;

		/// <summary>
		/// Starts empty so a servant with no appearance points still links without error.
		/// </summary>
		private List<long> _servantAppearancePointIDList = new List<long>();

        /// <summary>行動方法</summary>
        public int Behavior { get; private set; }
        /// <summary>行動している敵の参照</summary>
        public DRDataEnemyUnit Enemy { get; private set; }
        /// <summary> 登場ポイントの個数 </summary>
        public int NumAppearances { get; private set; }
        /// <summary>サポートが行う出現動作の回数(行動回数) </summary>
        public int NumEnemiesPerAppearance { get; private set; }
        /// <summary>サポートが行う出現動作で、前回の出現動作終了から、次回の出現動作開始までの時間</summary>
        public float AppearanceInterval { get; private set; }
        /// <summary> サポートが行う個別の出現動作で、行動後の待ち時間</summary>
        public float EnemyInterval { get; private set; }

        public DRDataEffectivePattern EffectivePattern { get; private set; }
		public List<DRDataServantAppearancePoint> ServantAppearancePointList { get; private set; }

        /// <summary>モグラ状態にするかどうか 行動方法は AI_Servantのパターンを作成すること。絞り込みのためのフラグ</summary>
        public bool IsMoleBehavior { get; private set; }

        /// <summary>false:攻撃しない,true:攻撃する </summary>
        public bool IsUseSkill { get; private set;}
        
		#endregion

		#endregion
		
		#region メソッド
		
        #region クリエイト

        /// <summary>全てのデータを取りだす</summary>
        public static void LoadFromDB(ref DRDataDictionary<long, DRDataServant> _servantDict)
        {	
	        var dbMgr = DRDatabaseManager.Instance;	
	        try
			{
				DRDataDictionary<long, List<long>> servantAppearancePointIDDict = new DRDataDictionary<long,List<long>>();
				// Appearance points are gathered before the servant query so each servant can be
				// matched to its list by ID.
				LoadServantAppearancePointIDsFromDB(ref servantAppearancePointIDDict);

		        using(SqliteDataReader reader=dbMgr.ExecuteQuery(SELECT_ALL)){
					if(reader.HasRows){
						while (reader.Read())
						{	
							var data = CreateInstance(reader);
							List<long> idList = servantAppearancePointIDDict.DRGetValue(data.ID, false);
							// The list from the lookup is assigned as is, so the servant and the
							// grouping dictionary share one List instance; servants without points
							// keep their own empty list. Linking is left to the caller on this
							// bulk path.
							if (idList != null) data._servantAppearancePointIDList = idList;
                            data.InitializeFromDB();
							_servantDict.Add(data.ID,data);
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
        public static DRDataServant LoadFromDB(long id)
        {	
	        var dbMgr = DRDatabaseManager.Instance;
	        DRDataServant ret = null;
	        //ここで指定したIDのみAppearanceList:Listを登録する
	        var servantAppearancePointIDList = new List<long>();
			// Runs outside the try; that method has its own catch, so a failure leaves the list
			// empty or partial.
			LoadServantAppearancePointIDsFromDB(id, ref servantAppearancePointIDList);
	        try
			{
				// The shared static builder is emptied before reuse so no earlier statement text
				// remains.
				ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
				ADRDatabaseInitializedData.CommandStatementBuilder.Append(SELECT_ALL);
			    ADRDatabaseInitializedData.CommandStatementBuilder.AppendFormat("WHERE id = {0} ", id);

		        using(SqliteDataReader reader= dbMgr.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString())){
					if(reader.HasRows){
						reader.Read();
		            
						ret = CreateInstance(reader);
                        //ここで登録する！
                        ret._servantAppearancePointIDList = servantAppearancePointIDList;
                        ret.InitializeFromDB();
                        ret.LinkDataReferences();
					}
					else{
						// 存在しない
					}
				}
			}
            catch(Exception) {
			}
		    // Null when no row matches or a query fails.
		    return ret;
        }
        
        private static readonly string	SELECT_ALL
        = "SELECT id , behavior , enemy_id , max_appearance_count , enemy_count , interval_seconds_per_appearance , interval_seconds_per_enemy , effective_range_id , is_use_skill FROM servants ";

	    private static DRDataServant CreateInstance(SqliteDataReader reader)
        {          	
		    int cur = 0;	// インデックスずらしミス防止用index整数
		       
		    // Columns are consumed strictly in SELECT_ALL order; adding or moving a column needs
		    // the matching change here.
		    DRDataServant data = new DRDataServant( reader.GetInt64(cur++));
		   		data.Behavior = reader.GetInt32(cur++);
                data._enemyID = reader.GetInt64(cur++);
                data.NumAppearances = reader.GetInt32(cur++);
            data.NumEnemiesPerAppearance = reader.GetInt32(cur++);
		        data.AppearanceInterval = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(cur++));

                data.EnemyInterval = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(cur++));
                // NULL effective_range_id becomes null, which LinkDataReferences treats as no
                // effective pattern.
                data._effectiveRangeID = reader.IsDBNull(cur) == true ? null : (long?)reader.GetInt64(cur); cur++;
                // NULL is_use_skill means the servant does not attack.
                data.IsUseSkill = reader.IsDBNull(cur) == true ? false : DRUtility.Data.DBIntegerToBool(reader.GetInt32(cur)); cur++;
		        

		    return data;
        }

      
		    private static void LoadServantAppearancePointIDsFromDB(ref DRDataDictionary<long, List<long>> servantAppearancePointIDDict)
        {
            DRDatabaseManager dbMgr = DRDatabaseManager.Instance;
            try
            {
                using (SqliteDataReader reader = dbMgr.ExecuteQuery(@"SELECT id , servant_id FROM servant_appearance_points"))
                {
                    if (reader.HasRows)
                    {
                        while (reader.Read())
                        {
                            long servantAppearancePointID = reader.GetInt64(0);
                            long servantID = reader.GetInt64(1);

                            // リストが存在しなければ生成
                            List<long> servantAppearancePointIDList = servantAppearancePointIDDict.DRGetValue(servantID, false);
                            // The first point seen for a servant creates its list; later rows
                            // append, in whatever order the query returns them.
                            if (servantAppearancePointIDList == null)
                            {
                                servantAppearancePointIDList = new List<long>();
                                servantAppearancePointIDDict.Add(servantID, servantAppearancePointIDList);
                            }
                            //徐々に溜めこんで行く AppearancePointの登録！
                            servantAppearancePointIDList.Add(servantAppearancePointID);
                        }
                    }
                    else
                    {
                        // 存在しない
                    }
                }
            }
            catch (Exception)
            {
            }
        }
		
	    private static void LoadServantAppearancePointIDsFromDB(long servantID, ref List<long> idList)
	    {	
		    var dbMgr = DRDatabaseManager.Instance;
		    try
		    {
                // ORDER BY keeps this servant's points in appearance_point order.
                using (SqliteDataReader reader = dbMgr.ExecuteQuery(string.Format("SELECT id FROM servant_appearance_points WHERE servant_id = {0} ORDER BY appearance_point", servantID)))
                {
					if(reader.HasRows){
						while (reader.Read())
						{	
							long servantAppearancePointID = reader.GetInt64(0);

							//サーバー値：行動ポイントIDをSQLで参照
							idList.Add(servantAppearancePointID);
						}
					}else{
						// 存在しない
		        	}
				}
		    }
		    catch(Exception) {
			}
	    }
	    
	    #endregion
	
		#endregion
	}
}
