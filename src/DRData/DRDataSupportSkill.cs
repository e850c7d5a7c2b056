/*
 * Defines the base for support skills loaded from unit_support_skills, along with the static
 * loaders that pick a concrete subclass by the row's support_skill_type. The constructor calls the
 * virtual InitializeFromDB, so a subclass override runs during base construction and should call
 * this version first. That way the shared columns are read before its own. Unique target unit IDs
 * are stored as a raw array and resolved into player units only when UniqueUnitList is first read.
 * CreateInstance knows only the Default type, so rows of any other type produce no object.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Mono.Data.Sqlite;
using UnityEngine;

using DRData;

namespace DRData
{
    /// <summary>
    /// 覚醒補助スキルのデータハンドラクラスです.
    /// このクラスはデータベースからインスタンス化されます. 
    /// </summary>
    public abstract class DRDataSupportSkill : ADRDatabaseInitializedData
    {
        // ==============================
        // 変数
        // ==============================
		/// <summary>
		/// ユニーク対象ユニットリスト.
		/// </summary>
        private System.Collections.Generic.List<DRDataPlayerUnitBase> _uniqueUnitList = new System.Collections.Generic.List<DRDataPlayerUnitBase>();

        /// <summary>
        /// ユニーク対象ユニットIDリスト.
        /// </summary>
        private long[] _uniqueUnitArray;

        // ==============================
        // ハンドラメソッド
        // ==============================
       // コンストラクタ
        public DRDataSupportSkill(long id ) : base(id)
        {
            // Because this call is virtual, a subclass's InitializeFromDB runs here, before that
            // subclass's constructor body and field initializers after this point.
            InitializeFromDB();
        }
        
        /// <summary>
        /// Both LoadFromDB overloads use this text; the single-ID overload appends a WHERE clause
        /// to it.
        /// </summary>
        private static readonly string SELECT_ALL =
            "SELECT id , support_skill_type FROM unit_support_skills";




        // ==============================
        // プロパティ
        // ==============================

        /// <summary>
        /// スキル名を取得します 
        /// </summary>
        public string Name
        {
            get;
            protected set;
        }
        
        /// <summary>
        /// 説明文を取得します.
        /// </summary>
        public string Description
        {
            get;
            protected set;
        }


        /// <summary>
        /// 覚醒補助スキルの種類を取得します.
        /// </summary>
        public ESupportSkillType Type
        {
            get;
            protected set;
        }
        
        /// <summary>
        /// リーダースキルの設定ならTrue
        /// </summary>
        public bool Leader
        {
            get;
            protected set;
        }
        
        /// <summary>
        /// 自身の属性参照フラグ配列を取得します.
        /// </summary>
        public bool[] ElementFlags
        {
            get;
            protected set;
        }
        
        /// <summary>
        /// 自身の兵士職参照フラグを取得します
        /// </summary>
        public bool[] ClassFlags
        {
            get;
            protected set;
        }
        
        /// <summary>
        /// 条件式タイプ
        /// </summary>
        public EConditionType ConditionType
        {
            get;    
            protected set;
        }
                
		/// <summary>
		/// ユニーク対象ユニットリスト.
		/// </summary>      
        public List<DRDataPlayerUnitBase> UniqueUnitList
        {
            get
            {
                // Linking runs only while the list is empty and there are IDs to resolve; if none
                // of the IDs resolve, the list stays empty and each read tries again.
                if (_uniqueUnitList.Count == 0 && _uniqueUnitArray != null) 
                {
                    LinkDataReferences();    
                }
                return _uniqueUnitList;
            }
        }
       
		/// <summary>
		/// コンボ条件コンボ数(0の時は未設定).
		/// </summary>        
        public int ComboCount
        {
			get;
			protected set;
        }


        // ==============================
        // パブリック メソッド
        // ==============================
       /// <summary>
       /// データベースから該当IDのデータちを初期化する.
       /// DB上の識別子ではない事に注意.
       /// </summary>
        override public void InitializeFromDB()
        {
            DRDatabaseManager dbMgr = DRDatabaseManager.Instance;

            // The resolved list is emptied so it will be relinked from the newly read ID array.
            _uniqueUnitList.Clear();

            try
            {
                CommandStatementBuilder.Length = 0;
                // The nine columns are read by position through cnt, so their order here must
                // match the reads below.
                CommandStatementBuilder.Append("SELECT name , description , support_skill_type , leader , unit_trademark , unit_class , and_or , ");
                CommandStatementBuilder.Append("unique_units , combo_count ");
                CommandStatementBuilder.Append("FROM unit_support_skills WHERE id = ");
                CommandStatementBuilder.Append(ID);
                using (SqliteDataReader data = dbMgr.ExecuteQuery(CommandStatementBuilder.ToString()))
                {
                    if (data.HasRows)
                    {
                        int cnt = 0;
                        data.Read();
                        Name = data.GetString(  cnt ); ++cnt;
                        Description = data.GetString(  cnt ); ++cnt;
                        
                        Type = (ESupportSkillType)data.GetInt32( cnt ); ++cnt;
                        
                        // A NULL leader column becomes false; any other value is passed to
                        // DBIntegerToBool.
                        Leader = ( data.IsDBNull(cnt) ) ? false : DRUtility.Data.DBIntegerToBool( data.GetInt32( cnt ) ) ; ++cnt;
                        
                        ElementFlags = DRUtility.Data.BoolListStringToArray( data.GetString( cnt ) ); ++cnt;

                        ClassFlags = DRUtility.Data.BoolListStringToArray( data.GetString( cnt ) ); ++cnt;

                        ConditionType = (EConditionType) data.GetInt32( cnt ); ++cnt;

                        // A NULL unique_units column leaves the array null, so UniqueUnitList
                        // never links and stays empty.
                        _uniqueUnitArray = (data.IsDBNull(cnt)) ? null : DRUtility.Data.StringCSVToLongArray(data.GetString(cnt)); ++cnt;

                        // A combo_count of 0 means no combo condition is set.
                        ComboCount = data.GetInt32( cnt ); ++cnt;


                        // A length mismatch is only logged; the flags are kept as read.
                        if ( ElementFlags !=null &&  ElementFlags.Length != (int)EUnitElement.NUM )
                        {
                            DRDebug.LogWarning( string.Format( "unit_support_skills DB ElementFlags num={0} in id={1} != Element EnumMax={2}" ,
            ElementFlags.Length , ID , (int)EElement.Max ) );
                        }

                        // The class flag array is expected to hold 17 entries; other lengths are
                        // logged and kept.
                        if ( ClassFlags != null &&  ClassFlags.Length != 17 )
                        {
                            DRDebug.LogWarning( string.Format( "unit_support_skills DB ClassFlags num={0} in id={1} != Class EnumMax={2}" ,
            ClassFlags.Length , ID , (int)EClass.Max ) );
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DRDebug.Log(string.Format("エラー:DRDataSuportSkill::InitializeFromDB(dataID=[{0}]", ID)
                    + string.Format("から該当データの初期化に失敗。 where id={0}", ID) + e.Message);
            }

        }

		/// <summary>
		/// 各データのリンクを張る(主に派生したクラスで使用).
		/// </summary>
        override public void LinkDataReferences()
        {
            DRDataUnitManager unitManager = DRDataManager.Instance.UnitManager;
            int count = 0;
            // A null ID array gives a count of zero, so the loop does nothing.
            if (_uniqueUnitArray != null)
            {
                count = _uniqueUnitArray.Length;
            }
            for (int idx = 0; idx < count; idx++)
            {
                long id = _uniqueUnitArray[idx];
                DRDataPlayerUnitBase unit = unitManager.GetPlayerUnitBase(id);
                // IDs that do not resolve are skipped with a warning, so the list can be shorter
                // than the ID array.
                if (unit == null)
                {
                    Debug.LogWarning(string.Format("could not link DRDataSupportSkill data from PlayerUnitBase for id=[{0}]", id));
                    continue;
                }

                // The list is not cleared here; through UniqueUnitList this runs only while the
                // list is empty, but calling it directly on a filled list appends the units again.
                _uniqueUnitList.Add(unit);
            }
        }



        // ==============================
        // スタティック メソッド
        // ==============================
        /// <summary>
        /// データベースから全てのデータを読み込む
        /// </summary>
        static public void LoadFromDB( ref DRDataDictionary <long, DRDataSupportSkill> supportSkillDict )
        {
            DRDatabaseManager dbMgr = DRDatabaseManager.Instance;
            try
            {
                using (SqliteDataReader data = dbMgr.ExecuteQuery(SELECT_ALL))
                {
                    if (data.HasRows)
                    {
                        while (data.Read())
                        {
                            // Only id and type are read here; each instance then loads its own
                            // full row through its constructor, so this costs one extra query per
                            // skill.
                            long id = data.GetInt64( 0 );
                            ESupportSkillType type = (ESupportSkillType)data.GetInt32( 1 );

                            // CreateInstance returns null for any type other than Default, and
                            // such a row is skipped so the rows after it are still loaded.
                            DRDataSupportSkill record = CreateInstance( id , type );
                            if ( record == null )
                            {
                                DRDebug.LogWarning( string.Format( "unit_support_skills id={0} has unhandled type={1}" , id , type ) );
                                continue;
                            }
                            // Records are keyed by their own ID, which equals the row's id.
                            supportSkillDict.Add( record.ID , record );
                        }
                    }
                    else
                    {
                        // An empty table is only logged; the dictionary is left unchanged.
                        DRDebug.LogWarning(string.Format("data[{0}] is null", SELECT_ALL));
                    }
                }
            }
            catch (Exception e)
            {
                // An exception stops the load at the failing row, and the skills added before it
                // stay in the dictionary.
                DRDebug.Log(string.Format("エラー:DRDataSuportSkill::LoadFromDB() on failed({0}). ", SELECT_ALL) + e.Message);
            }
        }

        /// <summary>
        /// DRDBよりIDを指定して取得
        /// </summary>
        /// <param name="id">ID</param>
        static public DRDataSupportSkill LoadFromDB(long id)
        {
            DRDatabaseManager dbMgr = DRDatabaseManager.Instance;
            DRDataSupportSkill record = null;

            try
            {
                // For id 5 the query becomes "SELECT id , support_skill_type FROM
                // unit_support_skills WHERE id=5 ".
                StringBuilder sb = new StringBuilder(SELECT_ALL);
                sb.AppendFormat(" WHERE id={0} ", id);
                using (SqliteDataReader data = dbMgr.ExecuteQuery(sb.ToString()))
                {
                    if (data.HasRows)
                    {
                        // If several rows matched, each creates an instance and the last one is
                        // returned.
                        while (data.Read())
                        {
                            ESupportSkillType type = (ESupportSkillType)data.GetInt32(1);
                            record = CreateInstance(id, type);
                        }
                    }
                    else
                    {
                        DRDebug.LogWarning(string.Format("data[{0}] is null", SELECT_ALL));
                    }
                }
            }
            catch (Exception e)
            {
                DRDebug.Log(string.Format("エラー:DRDataSuportSkill::LoadFromDB() on failed({0}). ", SELECT_ALL) + e.Message);
            }

            // Null when no row matches, when the type is not handled, or when the query failed.
            return record;
        }

        /// <summary>
        /// 派生したインスタンスを作成する
        /// </summary>
        /// <param name="id"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private static DRDataSupportSkill CreateInstance(long id, ESupportSkillType type)
        {
            DRDataSupportSkill instance = null;

            // Only Default maps to a class; any other type leaves instance null.
            switch (type)
            {
                //デフォルト
                case (ESupportSkillType.Default):
                    instance = new DRDataSupportSkillDefault(id);
                    break;
            }

            return instance;
        }


    }

}

// namespace
