/*
 * Writes the number of results from the last continuation gacha into a label at scene start. It
 * counts units for a unit gacha and equipment otherwise.
 */
using UnityEngine;
using DRData;

/// <summary>
/// 連続召喚結果を取得するクラス
/// </summary>
public class DRContinuityGachaResultLabelSetter : MonoBehaviour
{
	#region メンバ変数
	/// <summary>参照するラベル</summary>
	[SerializeField] private UILabel refLabel;
	#endregion
	#region プライベートメソッド
	/// <summary>
	/// 連続召喚結果のテキストIDの取得と変更
	/// </summary>
	private void OnStartScene()
	{
		int resultCount = DRTemporaryGameData.GachaResultData.IsUnitGacha ? DRTemporaryGameData.GachaResultData.GachaResultUnitList.Count :
																			DRTemporaryGameData.GachaResultData.GachaResultEquipmentList.Count;
		refLabel.GetComponent<UILabel>().text = string.Format(Localization.Get("Gacha_Result_Continuation_Count"), resultCount.ToString());
	}
	#endregion
}
