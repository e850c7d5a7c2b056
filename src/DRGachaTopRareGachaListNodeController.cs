using UnityEngine;

/// <summary>
/// レアガチャリストノードの制御を行うスクリプトです。
/// </summary>
public class DRGachaTopRareGachaListNodeController : DRUIMonoBehaviour
{
	#region 定数/列挙体

	#endregion
	// 定数/列挙体

	#region インスペクター参照フィールド

	/// <summary>
	/// 値監視者への参照を取得または設定します。
	/// </summary>
	[SerializeField]
	private DRGachaTableObserver refObserver;

	#endregion
	// インスペクター参照フィールド

	#region フィールド

	/// <summary>
	/// タブマネージャへの参照
	/// </summary>
	private DRGachaTopTabManager refTabManager;

	/// <summary>
	/// ガチャテーブルデータ
	/// </summary>
	private DRData.DRDataGachaTable gachaTable;

	#endregion
	// フィールド

	#region プロパティ

	#endregion
	// プロパティ

	#region メソッド

	/// <summary>
	/// レアガチャボタンクリック時に呼び出されます。
	/// </summary>
	public void _OnClickRareGachaButton()
	{
		// The selection is stored before the tab switch so the rare tab reads this table.
		DRTemporaryGameData.GachaTopData.NowSelectActiveRareGachaTableData = this.gachaTable;
		this.refTabManager.ClickFutterButton(DRConstant.GachaFutterButtonType.Rare);
	}

	/// <summary>
	/// このコンポーネントを初期化します。
	/// </summary>
	/// <param name="manager"> タブマネージャ </param>
	/// <param name="rareGachaTableData"> レアガチャガチャテーブル </param>
	public void Initialize(DRGachaTopTabManager manager, DRData.DRDataGachaTable rareGachaTableData)
	{
		this.refTabManager = manager;
		// The observer and the cached table both point to the same table passed in.
		this.refObserver.Content = rareGachaTableData;
		this.gachaTable = rareGachaTableData;
	}
	#endregion
	// メソッド
}
