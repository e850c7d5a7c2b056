namespace DRData {
    /// <summary>
    /// キャノン
    /// </summary>
    public class DRDataShotCannon : DRDataShotExplosive {
        /// <summary>
        /// キャノンクラス
        /// <param name="id">ID</param>
        /// </summary>
        public DRDataShotCannon(long id)
            : base(id) {
        }

        /// <summary>
        /// DBから内容を読み込み、クラス内に保存する。
        /// </summary>
        public override void InitializeFromDB() {
            // A cannon adds no columns of its own; all its data comes from the explosive shot
            // loader.
            base.InitializeFromDB();
        }

        /// <summary>
        /// クラス内のデータを参照解決して自分自身の参照カウンタを増加する。
        /// </summary>
        public override void LinkDataReferences() {
            // There is nothing extra to link beyond the explosive and base shot data.
            base.LinkDataReferences();
        }
    }
}
