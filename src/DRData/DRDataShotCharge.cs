/*
 * Describes a charge shot whose two charge-time values are public read-write properties, so other
 * code may set them directly. InitializeFromDB runs the base load and then queries the speed
 * column of this shot's row.
 */
using System;

namespace DRData {
    /// <summary>
    /// チャージショット
    /// </summary>
    public class DRDataShotCharge : DRDataShot {
        /// <summary>
        /// チャージショットクラス
        /// <param name="id">ID</param>
        /// </summary>
        public DRDataShotCharge(long id)
            : base(id) {
        }

        /// <summary>
        /// チャージショットの縮小用チャージ時間[ms]
        /// </summary>
        public float ChargeTimeMin {
            // A plain auto-property with a public setter. Nothing in this class assigns it, so it
            // starts at 0.
            get;
            set;
        }

        /// <summary>
        /// チャージショットの縮小用チャージ時間[ms]
        /// </summary>
        public float ChargeTimeMax {
            // Also 0 until it is set from outside. No ordering against ChargeTimeMin is enforced.
            get;
            set;
        }

        /// <summary>
        /// DBから内容を読み込み、クラス内に保存する。
        /// </summary>
        public override void InitializeFromDB() {
            base.InitializeFromDB();

            DRDatabaseManager instance = DRDatabaseManager.Instance;
            try {

                // Empty the shared query builder before appending.
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;

                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT speed ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM shots WHERE id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

                Mono.Data.Sqlite.SqliteDataReader reader = instance.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());

                // When no row matches, nothing is read and the reader is only disposed.
                if (reader.HasRows) {

                    int column = 0;
                    reader.Read();

                    int speed = reader.GetInt32(column);
                    column++;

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
            // Adds nothing to the base reference linking.
            base.LinkDataReferences();
        }
    }
}
