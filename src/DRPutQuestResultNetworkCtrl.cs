/*
 * Init stores the quest outcome, splits drops into per-type enemy ID lists, notes first-time units
 * and equipment, and builds the request body once. The event type decides whether the gate-quest
 * template, response type and callback are used from then on. During the tutorial this command
 * sends nothing itself and hands the caller a local result after a tutorial-progress request
 * succeeds. After a good response, UpdateData removes the stored quest history ID, applies the
 * response locally and passes the outcome to the callback.
 */
using System.Collections.Generic;
using UnityEngine;
using DRData;
using WebApi;
using Boomlagoon.JSON;
using static WWWTemplete;

/// <summary>
/// クエスト結果（クリア・敗北・諦め）の送信。獲得ゴールド・ドロップ・達成した特殊条件・
/// 使ったアイテム・行動ログを送り、返答をローカルのデータに反映してからリザルト用データを渡す。
/// ゲートクエストは所持パーティへの結果、チュートリアル中は通信せずにローカルで結果を作る。
/// </summary>
public class DRPutQuestResultNetworkCtrl : DRNetworkCtrl
{
	/// <summary>
	/// 結果の種類（サーバーへは cleared として数値で送る）
	/// </summary>
	public enum ResultType
	{
		/// <summary>
		/// CreateRequestJson sends these numbers through (int)Result.
		/// </summary>
		Lose = 0,
		Clear = 1,
		GiveUp = 2,
	}

	private long QuestID;
	private int GoldAmount;
	private long? ClearRecord;
	private long[] AchievementIDs;
	private ResultType Result;
	private List<DRData.DRDataBattleItemManager.FormationItem> UsedItems;
	private List<long> DroppedUnitWaveEnemyIDs = new List<long>();
	private List<long> DroppedEquipmentWaveEnemyIDs = new List<long>();
	private List<long> DroppedItemWaveEnemyIDs = new List<long>();
	private List<long> NotHaveUnitIDs = new List<long>();
	private List<long> NotHaveEquipmentIDs = new List<long>();
	/// <summary>
	/// IsGateQuest is set once in Init and read by every later step to choose the template, the
	/// expected response type and the callback type.
	/// </summary>
	private bool IsGateQuest;
	/// <summary> 送る内容（リトライでも同じものを送る） </summary>
	private JSONObject RequestJson;

	private QuestResult template = new QuestResult();
	private QuestPartyPossession gateTemplate = new QuestPartyPossession();

	// ========================================
	// Entry Point
	// ========================================
	public void Init(long questId, int goldAmount, long? clearRecord, long[] achievementIds, ResultType resultType,
		List<DRBattleDropData.GetBattleDropInfo> battleDropList, List<DRData.DRDataBattleItemManager.FormationItem> usedItems, DRNetworkEventBase eventData)
	{
		QuestID = questId;
		GoldAmount = goldAmount;
		ClearRecord = clearRecord;
		AchievementIDs = achievementIds;
		Result = resultType;
		UsedItems = usedItems;
		EventData = eventData;
		// A DRNetworkEventDefault marks a gate quest; any other event is treated as a regular
		// quest and later cast to DRNetworkEvent<DRPutQuestResultNetworkData>.
		IsGateQuest = eventData is DRNetworkEventDefault;

		// Drops are split before the tutorial branch because the tutorial result also uses the
		// unit drop enemy IDs.
		SetDropInfo(battleDropList);

		// チュートリアル中は結果をローカルで作り、次の進行状態とゴールドだけサーバーに送ってから結果を渡す
		// （チュートリアルの終わりはチュートリアルガチャが送るので、進行度04の次は04のまま）
		if (!DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
		{
			DRPutQuestResultNetworkData tutorialResult = DRNetworkUtility.Result.ReflectQuestResultForTutorial(GoldAmount, QuestID, DroppedUnitWaveEnemyIDs);
			DRNetworkEvent<DRPutQuestResultNetworkData> tutorialEvent = EventData as DRNetworkEvent<DRPutQuestResultNetworkData>;
			ETutorialProgress progress = DRDataManager.Instance.MiscManager.Tutorial.TutorialProgress;
			DRNetworkEventDefault progressEvent = new DRNetworkEventDefault();
			// The local result reaches the caller only after the progress request succeeds.
			progressEvent.OnSuccess = () =>
			{
				if (tutorialEvent != null && tutorialEvent.OnSuccess != null)
				{
					tutorialEvent.OnSuccess(tutorialResult);
				}
			};
			DRPutTutorialNetworkCtrl progressCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutTutorial, false, true) as DRPutTutorialNetworkCtrl;
			// Below Progress04 the next step is sent, for example Progress02 becomes Progress03,
			// together with the current gold.
			progressCtrl.Init(progress < ETutorialProgress.Progress04 ? progress + 1 : progress, DRDataManager.Instance.EconomyManager.Gold, progressEvent);
			// On this path this command sends nothing and is stopped at once.
			DRCommunicationManager.StopCommunication(this);
			return;
		}

		// Retry rebuilds the body from the same stored fields with the retry flag set, reading the
		// history ID and creating the action log again.
		RequestJson = CreateRequestJson(false);
		// Connection errors on this request use the Retry behaviour.
		ConnectionErrorBefavior = EConnectionErrorBehavior.Retry;
		StartCommunication();
	}

	public override void Retry()
	{
		base.Retry();
		RequestJson = CreateRequestJson(true);
		StartCommunication();
	}

	/// <summary>
	/// ドロップを種類ごとの敵IDに分け、初めて手に入るユニット・装備を覚えておく
	/// </summary>
	private void SetDropInfo(List<DRBattleDropData.GetBattleDropInfo> battleDropList)
	{
		DRDataManager mgr = DRDataManager.Instance;
		foreach (DRBattleDropData.GetBattleDropInfo drop in battleDropList)
		{
			switch (drop.Type)
			{
				case DRBattleDropData.GetBattleDropInfo.BattleDropType.Unit:
					// One enemy ID is added per drop, so repeated enemies stay in the list.
					DroppedUnitWaveEnemyIDs.Add(drop.EnemyId);
					long unitId = drop.DropUnit.UnitData.ID;
					// Contains keeps each unit ID once. The encyclopedia is looked up by the base
					// unit's ID, while the list stores the dropped unit's own ID.
					if (!NotHaveUnitIDs.Contains(unitId) && mgr.UnitManager.GetEncyclopediaEntry(drop.DropUnit.UnitData.UnitBase.ID).CollectionStatus != ECollectionStatus.Owned)
					{
						NotHaveUnitIDs.Add(unitId);
					}
					break;
				case DRBattleDropData.GetBattleDropInfo.BattleDropType.Equipment:
					DroppedEquipmentWaveEnemyIDs.Add(drop.EnemyId);
					long equipmentId = drop.DropEquipment.ID;
					// An equipment ID is listed once, and only when CheckUserEquipmentRecords
					// returns true for it.
					if (!NotHaveEquipmentIDs.Contains(equipmentId) && mgr.EquipmentManager.CheckUserEquipmentRecords(equipmentId))
					{
						NotHaveEquipmentIDs.Add(equipmentId);
					}
					break;
				case DRBattleDropData.GetBattleDropInfo.BattleDropType.Item:
					// Item drops record only the enemy ID; drop types not listed here are ignored.
					DroppedItemWaveEnemyIDs.Add(drop.EnemyId);
					break;
			}
		}
	}

	private JSONObject CreateRequestJson(bool isRetry)
	{
		// 使ったアイテム（ID と個数）
		List<Dictionary<string, System.Object>> useBattleItems = new List<Dictionary<string, System.Object>>();
		if (UsedItems != null)
		{
			foreach (DRData.DRDataBattleItemManager.FormationItem item in UsedItems)
			{
				// Null slots and slots without an item are left out of the request.
				if (item == null || item.Item == null)
				{
					continue;
				}
				Dictionary<string, System.Object> dict = new Dictionary<string, System.Object>();
				dict.Add("id", item.Item.ID);
				dict.Add("amount", item.Amount);
				useBattleItems.Add(dict);
			}
		}

		// 敗北の記録（LoseData）は倒された時だけのもの。諦めた時はこのバトルの記録を送る
		RequestActionLog actionLog = (Result == ResultType.Lose)
			? DRTemporaryGameData.DRActionLogData.CreateGameOverActionLog()
			: DRTemporaryGameData.DRActionLogData.CreateGameClearActionLog();
		// The ID stays stored until UpdateData removes it, so a retry reads the same ID.
		long historyId = DRNetworkUtility.Quest.GetLastQuestHistoryID();

		QuestResultBase<PutQuestResult> sender = template;
		if (IsGateQuest)
		{
			// Gate quests serialize the same fields with the party-possession template.
			return gateTemplate.SerializeJson(QuestID, GoldAmount, ClearRecord, DroppedUnitWaveEnemyIDs, DroppedEquipmentWaveEnemyIDs, DroppedItemWaveEnemyIDs,
				AchievementIDs, (int)Result, historyId, useBattleItems, actionLog.GetActionLog(), isRetry);
		}
		return sender.SerializeJson(QuestID, GoldAmount, ClearRecord, DroppedUnitWaveEnemyIDs, DroppedEquipmentWaveEnemyIDs, DroppedItemWaveEnemyIDs,
			AchievementIDs, (int)Result, historyId, useBattleItems, actionLog.GetActionLog(), isRetry);
	}

	protected override WWW GetWWW()
	{
		return IsGateQuest ? gateTemplate.GetWWW(RequestJson) : template.GetWWW(RequestJson);
	}

	protected override HttpResponse DeserializeJSON(WWW www)
	{
		return IsGateQuest ? gateTemplate.DeserializeJSON(www) : template.DeserializeJSON(www);
	}

	protected override void Finish()
	{
		// The expected response type follows IsGateQuest.
		bool isOk = IsGateQuest ? (json != null && json.isOk<PostQuestPartyPossession>()) : (json != null && json.isOk<PutQuestResult>());
		if (isOk)
		{
			SuccessEvent += new NetworkBase.FinishEvent(UpdateData);
			OnSuccess(true, true, false);
		}
		else
		{
			OnFailed();
		}
	}

	/// <summary>
	/// 返答をローカルのデータに反映し、呼び出し元に結果を渡す
	/// </summary>
	private void UpdateData()
	{
		// The history ID is removed before either kind of result is applied.
		DRNetworkUtility.Quest.RemoveLastQuestHistoryID();

		if (IsGateQuest)
		{
			// Gate results are applied without building result data, and the default event's
			// OnSuccess takes no arguments.
			DRNetworkUtility.Result.ReflectQuestResultForGate((PostQuestPartyPossession)json);
			DRNetworkEventDefault gateEvent = EventData as DRNetworkEventDefault;
			if (gateEvent.OnSuccess != null)
			{
				gateEvent.OnSuccess();
			}
			return;
		}

		// The regular path builds the result handed to the callback from the response, gold, quest
		// ID, used items and the first-time unit and equipment IDs gathered in SetDropInfo.
		DRPutQuestResultNetworkData resultData = DRNetworkUtility.Result.ReflectQuestResult((PutQuestResult)json, GoldAmount, QuestID, UsedItems, NotHaveUnitIDs, NotHaveEquipmentIDs);
		DRNetworkEvent<DRPutQuestResultNetworkData> resultEvent = EventData as DRNetworkEvent<DRPutQuestResultNetworkData>;
		if (resultEvent.OnSuccess != null)
		{
			resultEvent.OnSuccess(resultData);
		}
	}
}
