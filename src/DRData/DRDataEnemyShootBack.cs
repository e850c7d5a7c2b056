/*
 * Holds the weapon set an enemy fires when it shoots back, looked up by battle ability ID in
 * enemy_shoot_backs. With preloading on, the constructor queries at once; otherwise
 * ShootBackGunSet runs the query and the link on first read. LinkDataReferences does nothing until
 * InitializeFromDB has run, and then turns the stored ID into a gun set through the weapon
 * manager.
 */
using System;


using Mono.Data.Sqlite;

namespace DRData
{
    /// <summary>敵の反撃のデータクラス</summary>
    public class DRDataEnemyShootBack : ADRDatabaseInitializedData
    {
        #region フィールド・プロパティ
        
        #region 外部参照不可

        /*――――――――――――――――――――――――*
         * Get/Implement
         *――――――――――――――――――――――――*/
        /// <summary>反撃で発射する武器セット</summary>    	
    	public DRDataGunSet ShootBackGunSet
    	{
            get
            {
                // When the constructor already queried, _initialized is true and no link happens
                // here, so the gun set stays null until LinkDataReferences is called.
                if (!_initialized)
                {
                    PostInitialize();
                }

                return _shootBackGunSet;
            }
            private set
            {
                _shootBackGunSet = value;
            }
    	}

        private DRDataGunSet _shootBackGunSet;
        private long? _shootBackGunSetID;
        private bool _initialized = false;

        #endregion

        #endregion

        #region コンストラクタ

        public DRDataEnemyShootBack(long id)
            : base(id)
        {
            if (DRDataManager.PreloadData)
            {
                // プリロード状態の場合はDataベースから情報を取り出す
                this.InitializeFromDB();
            }
            else
            {
                // プリロード状態でなければ初期化済みフラグだけセットしておく
                this._initialized = false;
            }
        }

    

        #endregion
      

        protected void PostInitialize()
        {
            InitializeFromDB();
            LinkDataReferences();
        }

  
        public override void InitializeFromDB()
        {
            DRDatabaseManager dbMgr = DRDatabaseManager.Instance;
            try
            {
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;
    
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT weapon_set_id  ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM enemy_shoot_backs WHERE battle_ability_id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(this.ID);
                SqliteDataReader reader = dbMgr.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());
                // Cleared first so a missing row or a failed read leaves no gun set ID, and
                // linking then yields null.
                this._shootBackGunSetID = null;
                
                if (reader.HasRows)
                {
                   
                    int i = 0;
                    reader.Read();
                      
                    //////////////////////
                    // DBから取り出すフィールド定義

                    this._shootBackGunSetID = reader.GetInt32(i++);

                    //////////////////////
                }
                else
                {
                    // 存在しない
                }
                reader.Dispose();
            }
            catch (Exception)
            {
            }
            // Set even after a failure, so the lazy path in the getter tries the query at most
            // once.
            this._initialized = true;
        }


        public override void LinkDataReferences()
        {
            // Guards against linking before the ID has been read, which could only resolve to
            // null.
            if (_initialized == false)
                return;

            this._shootBackGunSet = this._shootBackGunSetID == null ? null : DRDataManager.Instance.WeaponManager.GetGunSet((long)this._shootBackGunSetID);
        }
    }
}
