using UnityEngine;

/// <summary>
/// ユニットデータ
/// </summary>
public class DRLimitBreakMaterialUnitData : MonoBehaviour
{
	/// <summary>ユニットアイコン</summary>
	[SerializeField]
	private UITexture RefUnitIconTexture;
	/// <summary>ユニット名のタグ</summary>
	[SerializeField]
	private UILabel RefUnitNameLabel;

	/// <summary>ユニットレアリティアイコンのパーツ</summary>
	[SerializeField]
	private UISprite RefRarityIconSprite;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="unitData">ユニットのデータ</param>
	public void Initialize(DRData.DRDataUnit unitData)
	{
		// ユニット画像の読み込み
		DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFace, unitData, RefUnitIconTexture, null, false);

		// ユニット名設定
		RefUnitNameLabel.text = unitData.Name;

		// レアリティ
		RefRarityIconSprite.width = unitData.Rank * 23;
	}
}
