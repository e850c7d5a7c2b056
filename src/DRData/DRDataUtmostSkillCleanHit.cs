/*
 * Holds the clean hit utmost skill, adding a damage magnification and an effect range to the
 * shared kind and image fields. Its InitializeFromDB runs during base construction, calls the base
 * load first, then reads clean_hit_ratio and clean_hit_range from the same row and converts both
 * with DBIntegerToFloat.
 */
using System;

using Mono.Data.Sqlite;

using DRData;

namespace DRData
{
    /// <summary>
    /// 覚醒強化スキル　クリーンヒットの定型データハンドラクラス.
    /// データベースからインスタンス化される.
    /// </summary>
    public class DRDataUtmostSkillCleanHit : DRDataUtmostSkill
    {
        /// <summary>
        /// All loading happens in the base constructor through the virtual InitializeFromDB.
        /// </summary>
        public DRDataUtmostSkillCleanHit(long id) : base(id)
        { }

        // ==============================
        // プロパティ
        // ==============================
        /// <summary>
        /// 効果範囲を取得.
        /// </summary>
        public float Range
        {
            get;
            protected set;
        }

        /// <summary>
        /// スキルダメージ倍率を取得.
        /// </summary>
        public float DamageMagnification
        {
            get;
            protected set;
        }


        //===============================
        //  パブリックメソッド
        //===============================
		/// <summary>
		/// データベースから該当IDのデータを初期化する(DBのデータ構造はユニークなデータ前提である事に注意).
		/// </summary>
        override public void InitializeFromDB()
        {
            // The base load sets Kind and ImageID before the clean hit columns are read.
            base.InitializeFromDB();

            DRDatabaseManager dbMgr = DRDatabaseManager.Instance;

            try
            {
                CommandStatementBuilder.Length = 0;
                // The ratio is column 0 and the range is column 1; the reads below assign them in
                // that order.
                CommandStatementBuilder.Append("SELECT clean_hit_ratio , clean_hit_range ");
                CommandStatementBuilder.Append("FROM unit_utmost_skills WHERE id = ");
                CommandStatementBuilder.Append(ID);
                SqliteDataReader data = dbMgr.ExecuteQuery(CommandStatementBuilder.ToString());
                if (data.HasRows)
                {
                    int cnt = 0;
                    data.Read();
                    // Neither column is checked for NULL before GetInt32.
                    DamageMagnification = DRUtility.Data.DBIntegerToFloat(data.GetInt32(cnt)); ++cnt;
                    Range = DRUtility.Data.DBIntegerToFloat(data.GetInt32(cnt)); ++cnt;
                }
                // Disposed only on the normal path, after the row has been read.
                data.Dispose();
            }
            catch (Exception e)
            {
                DRDebug.Log(
                    string.Format("エラー:DRDataUtmostSkillCleanHit::InitializeFromDB(dataID=[{0}]", ID)
                    + string.Format("から該当データの初期化に失敗。 where id={0}", ID) + e.Message);
            }
        }

		/// <summary>
		///  各データのリンクを張る.
        ///  派生クラスのみで使用可能.(Defaultのデータは不使用).
		/// </summary>
        public override void LinkDataReferences()
        {
            // There are no clean hit references to resolve.
            base.LinkDataReferences();
        }

    }

}

// namespace
