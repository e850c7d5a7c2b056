/*
 * Loads the slowdown factor for a bullet-time shot. After the base load, InitializeFromDB reads
 * attenuation_magnification from the shots row with this ID and stores it, converted by
 * DBIntegerToFloat, in SlowDown.
 */
using System;

namespace DRData {
    /// <summary>
    /// バレットタイム
    /// </summary>
    public class DRDataShotBulletTime : DRDataShot {
        /// <summary>
        /// バレットタイムクラス
        /// <param name="id">ID</param>
        /// </summary>
        public DRDataShotBulletTime(long id)
            : base(id) {
        }

        /// <summary>
        /// ビートへの影響度(1000分率)(devコメント:100%のとき0.0f)
        /// </summary>
        public float SlowDown {
            // Stays 0 when no row matches or the query throws, because the exception is caught and
            // ignored.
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

                // Reset the shared builder so that only this query's text is sent.
                ADRDatabaseInitializedData.CommandStatementBuilder.Length = 0;

                ADRDatabaseInitializedData.CommandStatementBuilder.Append("SELECT attenuation_magnification ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append("FROM shots WHERE id = ");
                ADRDatabaseInitializedData.CommandStatementBuilder.Append(ID);

                Mono.Data.Sqlite.SqliteDataReader reader = instance.ExecuteQuery(ADRDatabaseInitializedData.CommandStatementBuilder.ToString());

                if (reader.HasRows) {

                    reader.Read();

                    // Only one column is selected, so index 0 is attenuation_magnification.
                    SlowDown = DRUtility.Data.DBIntegerToFloat(reader.GetInt32(0));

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
            // Resolves no references beyond those of the base class.
            base.LinkDataReferences();
        }
    }
}
