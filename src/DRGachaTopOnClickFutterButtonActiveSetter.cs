using UnityEngine;

/// <summary>
/// ボタンを押されるとそのフッターに対応したオブジェクトのアクティブ状態を反転するコンポーネントです。
/// </summary>
public class DRGachaTopOnClickFutterButtonActiveSetter : MonoBehaviour
{
	#region 定数/列挙体

	#endregion
	// 定数/列挙体

	#region インスペクター参照フィールド

	/// <summary>
	/// ハンドリングするオブジェクトへの参照を取得または設定します。
	/// </summary>
	[SerializeField]
	private GameObject refTarget;

	#endregion
	// インスペクター参照フィールド

	#region プロパティ

	#endregion
	// プロパティ

	#region フィールド

	/// <summary>
	/// 反転のアクティブタイミングとなるフッターボタンのタイプ
	/// </summary>
	[SerializeField]
	private DRConstant.GachaFutterButtonType activeType;

	#endregion
	// フィールド

	#region メソッド

	/// <summary>
	/// フッターボタンのタイプ変更時に呼び出されます。
	/// </summary>
	/// <param name="arg"> パラメータ </param>
	private void OnModifiedFutterButtonType(DRGachaSceneConstants.ModifiedFutterButtonMessageArgument arg)
	{
		// Shows the target only while the footer type matches; every other type hides it, so it is
		// a set rather than a flip.
		this.refTarget.SetActive(this.activeType == arg.NewType);
	}

	#endregion
	// メソッド
}
