/*
 * Holds the skill timer delay utmost skill: a timer deceleration value and a deceleration counter,
 * both read as integers and converted to float with DBIntegerToFloat. InitializeFromDB runs during
 * base construction, calls the base load for kind and image ID first, and then reads these two
 * columns from the same row.
 */
using System;

using Mono.Data.Sqlite;

using DRData;

namespace DRData
{
    /// <summary>
    /// 覚醒強化スキル　スキルタイマーディレイの定型データハンドラクラス.
    /// データベースからインスタンス化される.
    /// </summary>
    public class DRDataUtmostSkillSkillTimerDelay : DRDataUtmostSkill
    {
        /// <summary>
        /// The constructor relies on the base constructor's virtual InitializeFromDB to load all
        /// values.
        /// </summary>
        public DRDataUtmostSkillSkillTimerDelay(long id) : base(id)
        { }

        // ==============================
        // プロパティ
        // ==============================

        /// <summary>
        /// 追加するスキルの停止時間を取得
        /// </summary>
        public float TimerDeceleration
        {
            get;
            protected set;
        }

        /// <summary>
        /// 追加するスキルの停止カウンターを取得
        /// </summary>
        public float TimerDecelerationCounter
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
            // Kind and ImageID come from the base load first.
            base.InitializeFromDB();

            DRDatabaseManager dbMgr = DRDatabaseManager.Instance;

            try
            {
                CommandStatementBuilder.Length = 0;
                // timer_deceleration is column 0 and timer_deceleration_counter is column 1,
                // matching the reads below.
                CommandStatementBuilder.Append("SELECT timer_deceleration , timer_deceleration_counter ");
                CommandStatementBuilder.Append("FROM unit_utmost_skills WHERE id = ");
                CommandStatementBuilder.Append(ID);
                SqliteDataReader data = dbMgr.ExecuteQuery(CommandStatementBuilder.ToString());
                if (data.HasRows)
                {
                    int cnt = 0;
                    data.Read();
                    // Neither column is checked for NULL before GetInt32.
                    TimerDeceleration = DRUtility.Data.DBIntegerToFloat(data.GetInt32(cnt)); ++cnt;
                    TimerDecelerationCounter = DRUtility.Data.DBIntegerToFloat(data.GetInt32(cnt)); ++cnt;
                }
                data.Dispose();
            }
            catch (Exception e)
            {
                DRDebug.Log(
                    string.Format("エラー:DRDataUtmostSkillSkillGainField::InitializeFromDB(dataID=[{0}]", ID)
                    + string.Format("から該当データの初期化に失敗。 where id={0}", ID) + e.Message);
            }
        }

		/// <summary>
		///  各データのリンクを張る.
        ///  派生クラスのみで使用可能.(Defaultのデータは不使用).
		/// </summary>
        public override void LinkDataReferences()
        {
            // This skill has no references to link.
            base.LinkDataReferences();
        }
    }

}

// namespace
