using Mono.Data.Sqlite;

namespace DRData
{
	// サポートスロット構造クラス
	public class DRDataSupportSlotInfo
	{
		/// <summary>
		/// 初期化 条件:サブリーダーの存在しないパーティ
		/// </summary>
		/// <param name="releaseLevel">スロット解放レベル</param>
		public DRDataSupportSlotInfo(int releaseLevel)
		{
			// A slot starts locked. It counts as released only once SetSuppotSlot gives it
			// non-null data.
			this.ReleaseLevel = releaseLevel;
			this.DBData = null;
		}

		/// <summary>
		/// リリースしたかどうか
		/// </summary>
		/// <value><c>true</c> if is released; otherwise, <c>false</c>.</value>
		public bool IsReleased { get { return this.DBData != null; } }

		/// <summary>
		/// スロットのリリースに必要なレベル
		/// </summary>
		/// <value>The release level.</value>
		public int ReleaseLevel { get; private set; }

		/// <summary>
		/// スロットのデータ
		/// </summary>
		/// <value>The data.</value>
		public DRDataSupportSlot DBData { get; private set; }

		/// <summary>
		/// データの追加
		/// </summary>
		/// <param name="supportSlot">Support slot.</param>
		public void SetSuppotSlot(DRDataSupportSlot supportSlot)
		{
			// Passing null locks the slot again.
			this.DBData = supportSlot;
		}
	}
}
