/*
 * Holds the skill gain field utmost skill: field range, effect type and size, a deceleration flag,
 * damage-over-time timing (first tick, interval, increment) and coefficients alpha and beta.
 * During base construction its InitializeFromDB runs the base load, then reads nine columns from
 * the same row by position. Numeric columns are stored as integers and converted with
 * DBIntegerToFloat. Only the two coefficient columns tolerate NULL, which becomes 0.
 */
using System;

using Mono.Data.Sqlite;

using DRData;

namespace DRData
{
    /// <summary>
    /// 覚醒強化スキル　スキルゲインフィールドの定型データハンドラクラス.
    /// データベースからインスタンス化される.
    /// </summary>
    public class DRDataUtmostSkillSkillGainField : DRDataUtmostSkill
    {
        /// <summary>
        /// Loading happens through the base constructor's virtual InitializeFromDB call.
        /// </summary>
        public DRDataUtmostSkillSkillGainField(long id) : base(id)
        { }

        // ==============================
        // プロパティ
        // ==============================
        /// <summary>
        /// フィールドの有効範囲を取得.
        /// </summary>
        public float FieldRange
        {
            get;
            protected set;
        }

        /// <summary>
        /// フィールドの効果種別を取得.
        /// </summary>
        public ESkillGainFieldEffectType FieldEffectType
        {
            get;
            protected set;
        }

        /// <summary>
        /// フィールドの効果サイズを取得.
        /// </summary>
        public float FieldEffectSize
        {
            get;
            protected set;
        }

        /// <summary>
        /// DoT攻撃かどうか.
        /// False：干渉攻撃、True:テンポラリー攻撃
        /// </summary>
        public bool IsDeceleration
        {
            get;
            protected set;
        }

        /// <summary>
        /// 初回DoT発生までの時間を取得.
        /// </summary>
        public float DotFirstTiming
        {
            get;
            protected set;
        }

        /// <summary>
        /// ダメージ間隔を取得.
        /// </summary>
        public float DotInterval
        {
            get;
            protected set;
        }

        /// <summary>
        /// ダメージ増加を取得.
        /// </summary>
        public float DotIncrement
        {
            get;
            protected set;
        }

        /// <summary>
        /// 効果量変動係数 α
        /// </summary>
        public float CoefficientAlpha
        {
            get;
            protected set;
        }

        /// <summary>
        /// 効果量変動係数 β
        /// </summary>
        public float CoefficientBeta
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
            // Kind and ImageID are read by the base before this skill's columns.
            base.InitializeFromDB();

            DRDatabaseManager dbMgr = DRDatabaseManager.Instance;

            try
            {
                CommandStatementBuilder.Length = 0;
                // The nine columns are read in this order through cnt, so inserting a column means
                // shifting every read below it.
                CommandStatementBuilder.Append("SELECT field_range , field_effect_type , field_effect_size , deceleration , ");
                CommandStatementBuilder.Append("dot_first_timing , dot_interval , dot_increment , coefficient_alpha , coefficient_beta ");
                CommandStatementBuilder.Append("FROM unit_utmost_skills WHERE id = ");
                CommandStatementBuilder.Append(ID);
                SqliteDataReader data = dbMgr.ExecuteQuery(CommandStatementBuilder.ToString());
                if (data.HasRows)
                {
                    int cnt = 0;
                    data.Read();
                    FieldRange = DRUtility.Data.DBIntegerToFloat(data.GetInt32(cnt)); ++cnt;
                    // The effect type is cast directly to the enum, with no check that the value
                    // is defined.
                    FieldEffectType = (ESkillGainFieldEffectType)data.GetInt32(cnt); ++cnt;
                    FieldEffectSize = DRUtility.Data.DBIntegerToFloat(data.GetInt32(cnt)); ++cnt;
                    // The deceleration column is an integer flag turned into a bool by
                    // DBIntegerToBool.
                    IsDeceleration = DRUtility.Data.DBIntegerToBool(data.GetInt32(cnt)); ++cnt;
                    DotFirstTiming = DRUtility.Data.DBIntegerToFloat(data.GetInt32(cnt)); ++cnt;
                    DotInterval = DRUtility.Data.DBIntegerToFloat(data.GetInt32(cnt)); ++cnt;

                    // The three DoT values are converted with DBIntegerToFloat and are not checked
                    // for NULL.
                    DotIncrement = DRUtility.Data.DBIntegerToFloat(data.GetInt32(cnt)); ++cnt;
                    // A NULL alpha or beta becomes 0 rather than failing the read.
                    CoefficientAlpha = (data.IsDBNull(cnt)) ? 0f : DRUtility.Data.DBIntegerToFloat(data.GetInt32(cnt)); ++cnt;
                    CoefficientBeta = (data.IsDBNull(cnt)) ? 0f : DRUtility.Data.DBIntegerToFloat(data.GetInt32(cnt)); ++cnt;
                }
                // The reader is disposed here on the normal path.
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
