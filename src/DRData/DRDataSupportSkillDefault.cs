/*
 * Adds the fixed Default support-skill fields to the shared ones, read from the same
 * unit_support_skills row by a second query. During base construction, the virtual call reaches
 * this InitializeFromDB, which first runs the base version for the shared columns and then reads
 * enemy element flags, damage, break and skill-resource bonuses, penalty kinds and the combo gauge
 * rate. NULL columns become null arrays, 0, or, for the combo gauge rate, 1.0. Arrays with
 * unexpected lengths are only logged.
 */
using System;

using Mono.Data.Sqlite;

using DRData;

namespace DRData
{
    /// <summary>
    /// 覚醒補助スキルの定型データハンドラクラス.
    /// データベースからインスタンス化される.
    /// </summary>
    public class DRDataSupportSkillDefault : DRDataSupportSkill
    {
        /// <summary>
        /// The whole load happens inside the base constructor, so the body here has nothing left to
        /// do.
        /// </summary>
        public DRDataSupportSkillDefault( long id ) : base( id )
        { }

        // ==============================
        // 変数
        // ==============================
        #region  TAG_DEFAULT_SKILL

        /// <summary>
        /// 敵の属性参照フラグ配列を取得します.
        /// </summary>
        public bool[] EnemyElementFlags
        {
            get;
            protected set;
        }

        /// <summary>
        /// ダメージ増加の増加割合
        /// </summary>
        public float DamageBonusRatio
        {
            get;
            protected set;
        }



        /// <summary>
        /// 防御破壊参照のブレイク属性定義商標IDビットフラグ配列 
        /// </summary>
        public bool[] BreakBonusTrademarkFlags
        {
            get;
            protected set;
        }


        /// <summary>
        /// ブレイク値に対する値
        /// </summary>
        public int BreakBonusAmount
        {
            get;
            protected set;
        }



        /// <summary>
        ///　スキル節約参照のブレイク属性定義商標IDビットフラグ配列 
        /// </summary>
        public bool[] SkillResourceBonusTrademarkFlags
        {
            get;
            protected set;
        }


        /// <summary>
        /// スキル回復増加 マイナス値でスキルの消費量増加
        /// </summary>
        public int SkillResourceBonusAmount
        {
            get;
            protected set;
        }


        /// <summary>
        /// デバフ付与ペナルティ
        ///	効果減少:1,ステータス減少時間+ :2
        ///	ターン数増加:3,行動リセット:4
        /// </summary>
        public int[] InvalidPenaltyKinds
        {
            get;
            protected set;
        }

        /// <summary>
        /// コンボゲージ消費率(0.00~1.00で入力)
        /// 1が100%0が0%
        /// 指定がない場合は1.00が自動で入力される 
        /// </summary>
        public float ComboGaugeDecrementRate
        {
            get;
            protected set;
        }

        #endregion

        //===============================
        //  パブリックメソッド
        //===============================
		/// <summary>
		/// データベースから該当IDのデータを初期化する.
		/// DB上の識別子じゃない事に注意.
		/// </summary>
        override public void InitializeFromDB()
        {
            // Running the base load first fills Name, Type, the flags and the unique IDs before
            // the Default-only columns are read.
            base.InitializeFromDB();

            DRDatabaseManager dbMgr = DRDatabaseManager.Instance;

            try
            {
                // The shared builder still holds the base query, so it is reset before this one is
                // built.
                CommandStatementBuilder.Length = 0;
                CommandStatementBuilder.Append("SELECT enemy_trademark , damage_bonus_ratio , break_bonus_trademark , break_bonus_amount , ");
                CommandStatementBuilder.Append("skill_resource_bonus_trademark , skill_resource_bonus_amount , invalid_penalty_kinds , ");
                CommandStatementBuilder.Append("combo_gauge_decrement_rate ");
                CommandStatementBuilder.Append("FROM unit_support_skills WHERE id = ");
                CommandStatementBuilder.Append(ID);
                // Eight columns are read by position in the order of the SELECT above.
                SqliteDataReader data = dbMgr.ExecuteQuery(CommandStatementBuilder.ToString());
                if (data.HasRows)
                {
                    int cnt = 0;
                    data.Read();

                    // A NULL value leaves the flags null, as with the other trademark columns.
                    EnemyElementFlags = (data.IsDBNull(cnt)) ? null : DRUtility.Data.BoolListStringToArray (data.GetString(cnt)); ++cnt;
                    // A NULL ratio becomes 0; otherwise the stored integer goes through
                    // DBIntegerToFloat.
                    DamageBonusRatio = (data.IsDBNull(cnt)) ? 0 : DRUtility.Data.DBIntegerToFloat( data.GetInt32( cnt ) ); ++cnt;
                    BreakBonusTrademarkFlags = (data.IsDBNull(cnt)) ? null : DRUtility.Data.BoolListStringToArray (data.GetString(cnt)); ++cnt;
                    // A NULL break or skill-resource amount becomes 0, meaning no bonus.
                    BreakBonusAmount = (data.IsDBNull(cnt)) ? 0 : data.GetInt32( cnt); ++cnt;
                    SkillResourceBonusTrademarkFlags = (data.IsDBNull(cnt)) ? null : DRUtility.Data.BoolListStringToArray(data.GetString(cnt)); ++cnt;
                    SkillResourceBonusAmount = (data.IsDBNull(cnt)) ? 0 : data.GetInt32( cnt); ++cnt;
                    // The penalty kinds are a comma-separated integer list, turned into an array;
                    // NULL leaves it null.
                    InvalidPenaltyKinds = (data.IsDBNull(cnt)) ? null : DRUtility.Data.StringCSVToIntArray(data.GetString(cnt)); ++cnt;
                    // A NULL rate becomes 1.0, matching the documented default of full
                    // consumption.
                    ComboGaugeDecrementRate = (data.IsDBNull(cnt)) ? 1.0f : DRUtility.Data.DBIntegerToFloat( data.GetInt32( cnt ) ); ++cnt;

                    // The enemy element flags must match the unit element count, like the base
                    // class's own element flags.
                    if (EnemyElementFlags != null && EnemyElementFlags.Length != (int)EUnitElement.NUM)
                    {
                        DRDebug.LogWarning(string.Format("unit_support_skills DB EnemyElementFlags num={0} in id={1} != Element EnumMax={2}",
                            EnemyElementFlags.Length, ID, (int)EElement.Max));
                    }

                    // The expected length is 6, while the message prints EElement.Max, so the
                    // message can show a different number from the one that was tested.
                    if (BreakBonusTrademarkFlags != null && BreakBonusTrademarkFlags.Length != 6)
                    {
                        DRDebug.LogWarning(string.Format("unit_support_skills DB BreakBonusTrademarkFlags num={0} in id={1} != BreakKind EnumMax={2}",
                            BreakBonusTrademarkFlags.Length, ID, (int)EElement.Max));
                    }

                    // The skill-resource flags are expected to hold 6 entries, the same as the
                    // break bonus flags.
                    if (SkillResourceBonusTrademarkFlags != null && SkillResourceBonusTrademarkFlags.Length != 6)
                    {
                        DRDebug.LogWarning(string.Format("unit_support_skills DB SkillResourceBonusTrademarkFlags num={0} in id={1} != BreakKind EnumMax={2}",
                            SkillResourceBonusTrademarkFlags.Length, ID, (int)EElement.Max));
                    }
                }
                // The reader is disposed here on the normal path, not through a using block.
                data.Dispose();
            }
            catch (Exception e)
            {
                DRDebug.Log(
                    string.Format("エラー:DRDataSuportSkill::InitializeFromDB(dataID=[{0}]" , ID )
                    + string.Format("から該当データの初期化に失敗。 where id={0}", ID) + e.Message);
            }
        }

		/// <summary>
		///  各データのリンクを張る.
        ///  派生クラスのみで使用可能.(Defaultのデータは不使用).
		/// </summary>
        public override void LinkDataReferences()
        {
            // Only the base linking of unique units applies; Default adds no references of its
            // own.
            base.LinkDataReferences();
        }

    }

}

// namespace
