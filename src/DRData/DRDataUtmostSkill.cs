/*
 * Defines the base for utmost (awakening enhancement) skills stored in unit_utmost_skills, with
 * loaders that create a concrete subclass from each row's kind. The constructor calls the virtual
 * InitializeFromDB, which reads the kind and image ID. Each subclass override calls this version
 * first and then reads its own columns from the same row. ImagePath builds a texture path from the
 * image ID the first time it is read and caches it. Both static loaders read id and kind only and
 * hand them to CreateInstance, which returns null for kinds it does not handle.
 */
using System;
using System.Text;

using Mono.Data.Sqlite;

using DRData;

namespace DRData
{
    /// <summary>
    /// 覚醒強化スキルのデータハンドラクラスです.
    /// このクラスはデータベースからインスタンス化されます. 
    /// </summary>
    public abstract class DRDataUtmostSkill : ADRDatabaseInitializedData
    {
		/// <summary>
		/// Cached path builder, created on first read of ImagePath.
		/// </summary>
		private System.Text.StringBuilder _imagePath; 


        // ==============================
        // ハンドラメソッド
        // ==============================
        // コンストラクタ
        public DRDataUtmostSkill(long id) : base(id)
        {
            // The virtual call runs the subclass override here, during base construction.
            InitializeFromDB();
        }

        /// <summary>
        /// The trailing space lets the single-ID loader append its WHERE clause directly.
        /// </summary>
        private static readonly string SELECT_ALL =
            "SELECT id , kind FROM unit_utmost_skills ";

        // ==============================
        // プロパティ
        // ==============================
        /// <summary>
        /// 画像IDを取得
        /// </summary>
        public int ImageID
        {
            get;
            protected set;
        }
		
		/// <summary>
        /// 画像Path.
		/// </summary>
		public System.Text.StringBuilder ImagePath 
		{
			get 
			{
				// The path is built once; for ImageID 12 it is
				// "texture/unit_extreme/tex_unit_extreme_0012.bin", since D4 pads to four digits.
				if (_imagePath==null)
				{
					_imagePath = new System.Text.StringBuilder();
                    _imagePath.Append("texture/unit_extreme/tex_unit_extreme_");
                    _imagePath.Append(ImageID.ToString("D4"));
                    _imagePath.Append(".bin");
				}
				// Callers receive the cached builder itself, so changing its contents changes the
				// path every later caller sees.
				return _imagePath;
			}
		}

        /// <summary>
        /// スキル種別を取得します．
        /// </summary>
        public EUtmostSkillType Kind
        {
            get;
            private set;
        }

		
        // ==============================
        // パブリック メソッド
        // ==============================
        /// <summary>
        /// データベースから該当IDのデータちを初期化する.
        /// DB上の識別子ではない事に注意.
        /// </summary>
        public override void InitializeFromDB()
        {
            DRDatabaseManager dbMgr = DRDatabaseManager.Instance;

            try
            {
                CommandStatementBuilder.Length = 0;
                // Kind is read first and description_image_id second, matching the cnt order
                // below.
                CommandStatementBuilder.Append("SELECT kind , description_image_id ");
                CommandStatementBuilder.Append("FROM unit_utmost_skills WHERE id = ");
                CommandStatementBuilder.Append(ID);
                using (SqliteDataReader data = dbMgr.ExecuteQuery(CommandStatementBuilder.ToString()))
                {
                    if (data.HasRows)
                    {
                        int cnt = 0;
                        data.Read();
                        Kind = (EUtmostSkillType)data.GetInt32(cnt); ++cnt;
                        ImageID = data.GetInt32(cnt); ++cnt;
                    }
                }
            }
            catch (Exception e)
            {
                DRDebug.Log(string.Format("エラー:DRDataUtmostSkill::InitializeFromDB(dataID=[{0}]", ID)
                    + string.Format("から該当データの初期化に失敗。 where id={0}", ID) + e.Message);
            }
        }

		/// <summary>
		/// 各データのリンクを張る.
        /// 派生クラスのみで使用可能.(Defaultのデータは不使用).
		/// </summary>
        public override void LinkDataReferences()
        {
            base.LinkDataReferences();
        }

        // ==============================
        // スタティック メソッド
        // ==============================
        /// <summary>
        /// データベースから全てのデータを読み込む
        /// </summary>
        public static void LoadFromDB(ref DRDataDictionary<long, DRDataUtmostSkill> utmostSkillDict)
        {
            DRDatabaseManager dbMgr = DRDatabaseManager.Instance;
            try
            {
                // Each row creates a subclass instance, and that instance runs its own queries in
                // its constructor.
                using (SqliteDataReader data = dbMgr.ExecuteQuery(SELECT_ALL))
                {
                    if (data.HasRows)
                    {
                        while (data.Read())
                        {
                            long id = data.GetInt64( 0 );
                            EUtmostSkillType type = (EUtmostSkillType)data.GetInt32(1);

                            // A kind that is not handled yields null, and that row is skipped.
                            DRDataUtmostSkill record = CreateInstance(id, type);
                            if (record == null) continue;
                            // Records are keyed by their ID.
                            utmostSkillDict.Add(record.ID, record);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // An error stops the load, and the records added before it remain.
                DRDebug.Log(string.Format("エラー:DRDataUtmostSkill::LoadFromDB() on failed({0}). ", SELECT_ALL) + e.Message);
            }
        }

        /// <summary>
        /// DRDBよりIDを指定して取得
        /// </summary>
        /// <param name="id">ID</param>
        public static DRDataUtmostSkill LoadFromDB(long id)
        {
            DRDatabaseManager dbMgr = DRDatabaseManager.Instance;
            DRDataUtmostSkill record = null;

            try
            {
                StringBuilder sb = new StringBuilder(SELECT_ALL);
                // For id 5 the query becomes "SELECT id , kind FROM unit_utmost_skills  WHERE id=5
                // ".
                sb.AppendFormat(" WHERE id={0} ", id);
                using (SqliteDataReader data = dbMgr.ExecuteQuery(sb.ToString()))
                {
                    if (data.HasRows)
                    {
                        while (data.Read())
                        {
                            EUtmostSkillType type = (EUtmostSkillType)data.GetInt32(1);
                            record = CreateInstance(id, type);
                            // Only the first matching row is used.
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DRDebug.Log(string.Format("エラー:DRDataUtmostSkill::LoadFromDB() on failed({0}). ", SELECT_ALL) + e.Message);
            }

            // Null when no row matches, when the kind is not handled, or when the query fails.
            return record;
        }

        /// <summary>
        /// 派生したインスタンスを作成する
        /// </summary>
        /// <param name="id"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private static DRDataUtmostSkill CreateInstance(long id, EUtmostSkillType type)
        {
            DRDataUtmostSkill instance = null;

            // Five kinds map to subclasses; any other kind leaves the result null.
            switch (type)
            {
                case (EUtmostSkillType.CleanHit):
                    instance = new DRDataUtmostSkillCleanHit(id);
                    break;

                case (EUtmostSkillType.SkillGainField):
                    instance = new DRDataUtmostSkillSkillGainField(id);
                    break;

                case (EUtmostSkillType.SkillTimerDelay):
                    instance = new DRDataUtmostSkillSkillTimerDelay(id);
                    break;

                case (EUtmostSkillType.ResourceShift):
                    instance = new DRDataUtmostSkillResourceShift(id);
                    break;

                case (EUtmostSkillType.DamageAmplifyField):
                    instance = new DRDataUtmostSkillDamageAmplifyField(id);
                    break;
            }

            return instance;
        }
    }

}

// namespace
