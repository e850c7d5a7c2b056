/*
 * Holds the combo effect of a combo shot. InitializeFromDB runs the base load, selects effect_shot
 * from the shots row with this ID, parses it with IntListStringToArray and keeps only the first
 * value as Effect.
 */
using System;

namespace DRData {
    /// <summary>
    /// コンボショット
    /// </summary>
    public class DRDataShotCombo : DRDataShot {
        /// <summary>
        /// コンボショットクラス
        /// <param name="id">ID</param>
        /// </summary>
        public DRDataShotCombo(long id)
            : base(id) {
        }

        /// <summary>
        /// コンボ演出効果（1つ目）
        /// </summary>
        public EComboShotEffect Effect {
            // Keeps the enum's default when no row matches or the read throws, because the
            // exception is caught and ignored.
            get;
            protected set;
        }

        /// <summary>
        /// DBから内容を読み込み、クラス内に保存する。
        /// </summary>
        public override void InitializeFromDB() {
            base.InitializeFromDB();

            DRDatabaseManager instance = DRDatabaseManager.Instance;
            try {

                // Clear the shared builder so this query starts empty.
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;

                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT effect_shot FROM shots WHERE id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

                Mono.Data.Sqlite.SqliteDataReader reader = instance.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());

                if (reader.HasRows) {
                    // データベースから取得する値はカラム順    
                    reader.Read();
                    // Only index 0 of the parsed list is used. An empty list throws inside the
                    // try, which leaves Effect unchanged.
                    Effect = (EComboShotEffect)DRUtility.Data.IntListStringToArray(reader.GetString(0))[0];
                } else {
                }
                reader.Dispose();
            } catch (Exception) {
            }
        }

        /// <summary>
        /// クラス内のデータを参照解決して自分自身の参照カウンタを増加する。
        /// </summary>
        public override void LinkDataReferences() {
            // Adds no references of its own to link.
            base.LinkDataReferences();
        }
    }
}
