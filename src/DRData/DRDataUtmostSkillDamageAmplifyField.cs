/*
 * Holds the damage amplify field utmost skill: field range, effect size and the two coefficients
 * alpha and beta. During base construction its InitializeFromDB runs the base load for kind and
 * image ID. It then reads four columns from the same unit_utmost_skills row, each stored as an
 * integer and converted to float by DBIntegerToFloat.
 */
using System;

using Mono.Data.Sqlite;

using DRData;

namespace DRData
{
    /// <summary>
    /// 覚醒強化スキル　露払いの定型データハンドラクラス.
    /// データベースからインスタンス化される.
    /// </summary>
    public class DRDataUtmostSkillDamageAmplifyField : DRDataUtmostSkill
    {
        /// <summary>
        /// Loading is done by the base constructor's virtual InitializeFromDB call.
        /// </summary>
        public DRDataUtmostSkillDamageAmplifyField(long id) : base(id)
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
        /// フィールドの効果サイズを取得.
        /// </summary>
        public float FieldEffectSize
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
            // Kind and ImageID are read by the base first.
            base.InitializeFromDB();

            DRDatabaseManager dbMgr = DRDatabaseManager.Instance;

            try
            {
                CommandStatementBuilder.Length = 0;
                // The four columns are read by position, so their order here must match the
                // assignments below.
                CommandStatementBuilder.Append("SELECT field_range , field_effect_size , coefficient_alpha , coefficient_beta ");
                CommandStatementBuilder.Append("FROM unit_utmost_skills WHERE id = ");
                CommandStatementBuilder.Append(ID);
                SqliteDataReader data = dbMgr.ExecuteQuery(CommandStatementBuilder.ToString());
                if (data.HasRows)
                {
                    int cnt = 0;
                    data.Read();
                    // None of these four columns is checked for NULL before GetInt32.
                    FieldRange = DRUtility.Data.DBIntegerToFloat(data.GetInt32(cnt)); ++cnt;
                    FieldEffectSize = DRUtility.Data.DBIntegerToFloat(data.GetInt32(cnt)); ++cnt;
                    CoefficientAlpha = DRUtility.Data.DBIntegerToFloat(data.GetInt32(cnt)); ++cnt;
                    CoefficientBeta = DRUtility.Data.DBIntegerToFloat(data.GetInt32(cnt)); ++cnt;
                }
                // The reader is disposed after the row is read on the normal path.
                data.Dispose();
            }
            catch (Exception e)
            {
                DRDebug.Log(
                    string.Format("エラー:DRDataUtmostSkillDamageAmplifyField::InitializeFromDB(dataID=[{0}]", ID)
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
