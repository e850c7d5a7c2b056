/*
 * Holds the resource shift utmost skill, which pairs an original enemy drop item with the item it
 * converts into. InitializeFromDB runs the base load, then reads both drop item IDs from the same
 * row. LinkDataReferences resolves them through the unit manager's GetDrop. Both drop getters link
 * lazily whenever their field is null, so the unit manager's drop data must be loaded before they
 * are read.
 */
using System;

using Mono.Data.Sqlite;

using DRData;

namespace DRData
{
    /// <summary>
    /// 覚醒強化スキル　リソースシフトの定型データハンドラクラス.
    /// データベースからインスタンス化される.
    /// </summary>
    public class DRDataUtmostSkillResourceShift : DRDataUtmostSkill
    {
        /// <summary>
        /// The drop IDs are loaded during base construction; linking waits until a getter is first
        /// read.
        /// </summary>
        public DRDataUtmostSkillResourceShift(long id) : base(id)
        {
        }

        // ==============================
        // プロパティ
        // ==============================
        /// <summary>
        /// 変更前のリソースを取得.
        /// </summary>
        public DRDataDrop OriginalEnemyDropItem
        {
            get
            {
                // If GetDrop returns null, every later read links again.
                if (_originalEnemyDropItem == null)
                {
                    LinkDataReferences();
                }
                return _originalEnemyDropItem;
            }
        }

        /// <summary>
        /// 変更後のリソースを取得.
        /// </summary>
        public DRDataDrop ConvertedEnemyDropItem
        {
            get
            {
                // Linking fills both drop fields at once, so reading either getter also sets the
                // other.
                if (_convertedEnemyDropItem == null)
                {
                    LinkDataReferences();
                }
                return _convertedEnemyDropItem;
            }
        }

        //===============================
        //  パブリックメソッド
        //===============================
        /// <summary>
		/// データベースから該当IDのデータを初期化する(DBのデータ構造はユニークなデータ前提である事に注意).
		/// </summary>
        override public void InitializeFromDB()
        {
            // The base load sets Kind and ImageID first.
            base.InitializeFromDB();

            DRDatabaseManager dbMgr = DRDatabaseManager.Instance;

            try
            {
                CommandStatementBuilder.Length = 0;
                // The original drop ID is column 0 and the converted drop ID is column 1.
                CommandStatementBuilder.Append("SELECT original_enemy_drop_item_id , converted_enemy_drop_item_id ");
                CommandStatementBuilder.Append("FROM unit_utmost_skills WHERE id = ");
                CommandStatementBuilder.Append(ID);
                SqliteDataReader data = dbMgr.ExecuteQuery(CommandStatementBuilder.ToString());
                if (data.HasRows)
                {
                    int cnt = 0;
                    data.Read();
                    // The IDs are read as 32-bit integers and widened into the long fields.
                    _originalEnemyDropItemID = data.GetInt32(cnt); ++cnt;
                    _convertedEnemyDropItemID = data.GetInt32(cnt); ++cnt;
                }
                data.Dispose();
            }
            catch (Exception e)
            {
                DRDebug.Log(
                    string.Format("エラー:DRDataUtmostSkillResourceShift::InitializeFromDB(dataID=[{0}]", ID)
                    + string.Format("から該当データの初期化に失敗。 where id={0}", ID) + e.Message);
            }
        }

		/// <summary>
		///  各データのリンクを張る.
        ///  派生クラスのみで使用可能.(Defaultのデータは不使用).
		/// </summary>
        public override void LinkDataReferences()
        {
            base.LinkDataReferences();

            // If the row was missing, both IDs are still 0 when passed to GetDrop.
            _originalEnemyDropItem = DRDataManager.Instance.UnitManager.GetDrop(_originalEnemyDropItemID);
            _convertedEnemyDropItem = DRDataManager.Instance.UnitManager.GetDrop(_convertedEnemyDropItemID);
        }

        /// <summary>
        /// Resolved drop objects, filled by LinkDataReferences.
        /// </summary>
        private DRDataDrop _originalEnemyDropItem;
        private DRDataDrop _convertedEnemyDropItem;
        /// <summary>
        /// Raw drop IDs read from the database.
        /// </summary>
        private long _originalEnemyDropItemID;
        private long _convertedEnemyDropItemID;

    }

}

// namespace
