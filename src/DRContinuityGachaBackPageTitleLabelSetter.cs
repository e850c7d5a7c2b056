/*
 * Sets a label from the gacha type in the temporary gacha result data when the scene starts. Rare,
 * friend and ticket types each choose their own localization key. Ticket types with no continuity
 * table data blank the label instead.
 */
using UnityEngine;
using DRData;
using static DRConstant;

/// <summary>
/// ガチャの戻るボタンの文言をガチャの種類によって変更する処理
/// </summary>
public class DRContinuityGachaBackPageTitleLabelSetter : MonoBehaviour
{
	#region メンバ変数
	/// <summary>参照するラベル</summary>
	[SerializeField] private UILabel refLabel;
	#endregion
	#region プライベートメソド
	/// <summary>
	/// タイトルラベルのテキストIDの取得と変更
	/// </summary>
	private void OnStartScene()
	{
		// Gacha types matched by no case leave this empty, so Localization.Get is called with an
		// empty key.
		string textID = string.Empty;
		switch (DRTemporaryGameData.GachaResultData.SelectGachaType)
		{
			case SelectGachaTypeID.RareGacha:
			case SelectGachaTypeID.RareContinuationGacha:
				textID = "Gacha_Result_Rare_Continuation_Title";
				break;
			case SelectGachaTypeID.FriendGacha:
			case SelectGachaTypeID.FriendContinuationGacha:
			case SelectGachaTypeID.HighFriendGacha:
				textID = "Gacha_Result_Friend_Continuation_Title";
				break;
			case SelectGachaTypeID.TicketGacha:
			case SelectGachaTypeID.TicketContinuationGacha:
			case SelectGachaTypeID.EquipmentTicketGacha:
			case SelectGachaTypeID.EquipmentTicketContinuationGacha:
				if (DRTemporaryGameData.GachaResultData.TicketContinuityGachaTableData != null)
				{
					textID = "Gacha_Result_Ticket_Continuation_Title";
				}
				else
				{
					refLabel.text = string.Empty;
					return;
				}
				break;
		}

		refLabel.text = Localization.Get(textID);
	}
	#endregion
}
