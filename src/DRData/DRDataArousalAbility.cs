/*
 * Loads the arousal (upper-limit release) ability rows from the unit_arousal_abilities table and
 * groups them by set ID. LoadFromDB reads every row, builds one immutable DRDataArousalAbility per
 * row from its id, over rank, title and description, and appends it to a list in the caller's
 * dictionary keyed by set_id. The per-instance InitializeFromDB and LinkDataReferences do no work
 * of their own, because each object is fully built by the constructor. A failure anywhere during
 * loading is logged and swallowed, so the dictionary keeps whatever was added before the error.
 */
using System;
using System.Collections.Generic;

using Mono.Data.Sqlite;

namespace DRData
{
    /// <summary>
    /// 上限解放特性データを保持するクラス.
    /// </summary>
    public class DRDataArousalAbility : ADRDatabaseInitializedData
    {   
        /// <summary>
        /// 上限解放枠を取得.
        /// </summary>
        public int OverRank
        { 
            get;
            private set; 
        }

        /// <summary>
        /// タイトルを取得.
        /// </summary>
        public string Title
        { 
            get;
            private set; 
        }

        /// <summary>
        /// 能力説明文を取得.
        /// </summary>
        public string Description
        { 
            get;
            private set; 
        }





        //--- パブリックメソッド ---
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="overRank"></param>
        /// <param name="title"></param>
        /// <param name="description"></param>
        public DRDataArousalAbility( long id , int overRank , string title , string description )
            : base( id )
        {
            // Values come only from this constructor, and the private setters keep them fixed
            // afterwards.
            OverRank = overRank;
            Title = title;
            Description = description;
        }

        /// <summary>
        /// データベースから該当IDのデータを初期化する.
        /// DB上の識別子ではない事に注意.
        /// </summary>
        override public void InitializeFromDB()
        {
        }

        /// <summary>
        /// Nothing here needs linking; the call only passes through to the base class.
        /// </summary>
        public override void LinkDataReferences()
        {
			base.LinkDataReferences();
		}


		//--- スタティックメソッド ---
		/// <summary>
		/// データベースから全てのデータを読み込む.
		/// </summary>
		public static void LoadFromDB( ref DRDataDictionary< long , List< DRDataArousalAbility > > abilityDict )
        {
			// The shared database manager runs the query; the reader is released by the using
			// block even if a row fails.
			DRDatabaseManager dbMgr = DRDatabaseManager.Instance;
			
			try
			{
				// The column order in this SELECT is the order in which the loop below reads
				// fields by index, so adding or moving a column means changing both places.
				using ( SqliteDataReader data = dbMgr.ExecuteQuery( "SELECT id , set_id , over_rank , title , description FROM unit_arousal_abilities " ) )
				{
					if ( data.HasRows )
					{
						while ( data.Read() )
						{
							// フィールド参照用のブロックカウンタ(順番に依存する).
							int blockCount = 0;
							
							// blockCount increments after each read, so the fields are taken as
							// indices 0 to 4: id, set_id, over_rank, title, description.
							long id = data.GetInt64( blockCount++ );
							long setID = data.GetInt64( blockCount++ );
							int overRank = data.GetInt32( blockCount++ );
							string title = data.GetString( blockCount++ );
							string description = data.GetString( blockCount++ );

							DRDataArousalAbility ability = new DRDataArousalAbility( id , overRank , title , description );

                            // セットIDに伴い、能力一覧を追加登録.
							List< DRDataArousalAbility > abilityList = abilityDict.DRGetValue( setID , false );
                            // The first ability seen for a set ID creates that set's list; later
                            // rows with the same set ID append to it. For example, rows (id 1, set
                            // 10) and (id 2, set 10) end in one list of two under key 10.
                            if ( abilityList == null )
                            {
                                abilityList = new List<DRDataArousalAbility>();
                                abilityDict.Add(setID, abilityList);
                            }
                            abilityList.Add(ability);
						}
					}
				}
			}
			catch ( Exception e )
			{
                // The exception ends the whole load, and rows after the failing one are not read;
                // the caller gets no signal other than this log line.
                DRDebug.Log("エラー:DRDataArousalAbility.LoadFromDB() on failed(unit_arousal_abilities). " + e.Message);
			}
		}
		
		
        
    }
}
