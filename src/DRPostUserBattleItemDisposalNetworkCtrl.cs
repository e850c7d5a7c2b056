/*
 * Tells the server to discard the battle items carried into a quest, sending item IDs with amounts
 * and the last quest history ID. Both are captured in Init, so Retry resends the same data with
 * the retry flag. On success the local battle item records are replaced and the stored history ID
 * is removed before OnSuccess.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;
using WebApi;

/// <summary>
/// 再開できなかったクエストに持ち込んだバトルアイテムを破棄する
/// </summary>
public class DRPostUserBattleItemDisposalNetworkCtrl : DRNetworkCtrl
{
	private WWWTemplete.UserBattleItemDisposal template = new WWWTemplete.UserBattleItemDisposal();

	/// <summary>
	/// 持ち込んだアイテム（アイテムIDと個数）
	/// </summary>
	private Dictionary<long, int> BattleItemDict;

	private long QuestHistoryID;

	public void Init(DRNetworkEventDefault eventData)
	{
		EventData = eventData;

		// 編成中のアイテムが持ち込んだアイテム
		BattleItemDict = new Dictionary<long, int>();
		// Null formation slots are skipped. Each item ID may appear only once, since
		// Dictionary.Add throws on a repeated key.
		foreach (DRDataBattleItemManager.FormationItem item in DRDataManager.Instance.BattleItemManager.CurrentFormationItems)
		{
			if (item != null)
			{
				BattleItemDict.Add(item.Item.ID, item.Amount);
			}
		}
		QuestHistoryID = DRNetworkUtility.Quest.GetLastQuestHistoryID();

		StartCommunication();
	}

	public override void Retry()
	{
		base.Retry();
		StartCommunication();
	}

	protected override WWW GetWWW()
	{
		return template.GetWWW(BattleItemDict, QuestHistoryID, IsRetry);
	}

	protected override HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}

	protected override void Finish()
	{
		if (json != null && json.isOk<PostUserBattleItemDisposal>())
		{
			SuccessEvent += Success;
			OnSuccess(true, true, true);
		}
		else
		{
			OnFailed();
		}
	}

	private void Success()
	{
		PostUserBattleItemDisposal resp = json as PostUserBattleItemDisposal;

		// 破棄した後の所持アイテム
		DRDataManager.Instance.BattleItemManager.ReplaceRecords(DRDataNormalBattleItemManager.TableName, resp.user_battle_items);

		// クエストは終わったので履歴IDはもう使わない
		DRNetworkUtility.Quest.RemoveLastQuestHistoryID();

		(EventData as DRNetworkEventDefault).OnSuccess();
	}
}
