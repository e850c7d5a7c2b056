/*
 * Shows how many more draws remain for the continuation gacha in progress, using the selected type
 * read from the temporary result data at scene start. Friend continuation takes its count from
 * DRGachaUtility. Ticket continuations divide the tickets owned by the cost per draw. Rare
 * continuation clears the label.
 */
using System;
using UnityEngine;
using DRData;
using static DRConstant;

/// <summary>
/// 残り回数のラベルを取得する処理
/// </summary>
public class DRContinuityGachaRemainderTurnCountLabelSetter : MonoBehaviour
{
	#region メンバ変数
	/// <summary>参照するラベル</summary>
	[SerializeField] private UILabel refLabel;
	#endregion
	#region プライベートメソッド
	/// <summary>
	/// 残り回数ラベルのテキストIDの取得と変更
	/// </summary>
	private void OnStartScene()
	{
		SelectGachaTypeID GachaType = DRTemporaryGameData.GachaResultData.SelectGachaType;

		if (IsException(GachaType))
		{
			// This only logs, and execution goes on: FriendGacha and TicketGacha match no case
			// below, so they show the format with a count of 0.
			Debug.LogException(new InvalidOperationException(), gameObject);
		}

		int remainderTurnCount = 0;
		switch (GachaType)
		{
			case SelectGachaTypeID.FriendContinuationGacha:
				remainderTurnCount = DRGachaUtility.PossibleFriendGachaCount;
				break;
			case SelectGachaTypeID.TicketContinuationGacha:
			case SelectGachaTypeID.EquipmentTicketContinuationGacha:
				var ticketType = (DRData.ETicketType)DRTemporaryGameData.GachaResultData.TicketContinuityGachaTableData.CostPerDrawAsRewardTicket.Ticket.Type;
				// Integer division rounds down, so owning 25 tickets at 10 per draw gives 2.
				remainderTurnCount = DRDataManager.Instance.EconomyManager.GetTicketOwned((int)ticketType).Amount / DRTemporaryGameData.GachaResultData.TicketContinuityGachaTableData.CostPerDraw.Amount;
				break;
		}

		refLabel.text = GachaType != SelectGachaTypeID.RareContinuationGacha ? string.Format(Localization.Get("Gacha_Remainder_Summon_Count"), remainderTurnCount) : string.Empty;
	}

	/// <summary>
	/// 例外か否か
	/// </summary>
	/// <param name="gachaType">ガチャのタイプ</param>
	/// <returns>true:例外対象、false:アサーション対象</returns>
	private bool IsException(SelectGachaTypeID gachaType)
	{
		return gachaType == SelectGachaTypeID.FriendGacha || gachaType == SelectGachaTypeID.TicketGacha;
	}
	#endregion
}
