/*
 * Abstract base for gacha draw requests; subclasses supply GetWWW and DeserializeJSON. A static
 * lock lets only one instance run at a time; Init takes the lock and OnDestroy releases it. Before
 * each draw, a server-state request runs first. Its result may stop the draw for a master update,
 * or else save the "GachaTime" timestamp and send the draw. Retry refuses once too much time has
 * passed since that timestamp. On an OK response, UpdateDatabase applies the returned records to
 * the data managers and the result goes to the event data.
 */
using UnityEngine;
using System.Collections.Generic;

using WebApi;
using DRData;

/// <summary>
/// ガチャ抽選(チケット)リクエストをするクラス
/// </summary>
public abstract class DRPostGachaResultNetworkCtrlBase : DRNetworkCtrl
{
	/// <summary>
	/// Set in Init and read by subclasses when they build the draw request.
	/// </summary>
	protected long GachaID;
	//--------------------------
	//--- ロック
	//--------------------------
	static DRPostGachaResultNetworkCtrlBase LockedGachaNetworkCtrl = null;	// このクラスを使用できるのは一回につき一人のみ

	//--------------------------
	//--- 初期化
	//--------------------------
	protected DRPostGachaResultNetworkCtrlBase () { }

	/// <summary>
	/// コマンドの初期化
	/// </summary>
	/// <param name='gachaId'>
	/// ガチャID
	/// </param>
	protected void Init ( long gachaId, DRNetworkEventBase eventData )
	{
		// If another instance holds the lock, this one stops itself. An instance that already
		// holds the lock just returns, so a second Init call does not restart it.
		if (GetLock() == false)
		{
			// 自分のロックじゃなかったら破棄して終了
			if (HasLock() == false)
				DRCommunicationManager.StopCommunication(this);

			return;
		}

		GachaID = gachaId;

		EventData = eventData;

		// A connection error leads to retry handling rather than an immediate failure.
		ConnectionErrorBefavior = EConnectionErrorBehavior.Retry;

		// マスターチェックを開始
		//   ガチャ抽選チケットAPIを叩く直前にマスターチェックを挟んでみる
		StartCheckServerState();
	}

	public override void Retry ()
	{
		// 経過日付チェック
		if (DRNetworkUtility.Transaction.IsOverTimeFromBeforeCommunication("GachaTime"))
		{
			// Checks against the "GachaTime" timestamp saved before the last draw; once it is too
			// old, a fatal error is shown and the command stops.
			OnFailedFatal(Localization.Get("Communication_Retry_Expire"));
			DRCommunicationManager.StopCommunication(this);
			return;
		}

		// Each retry runs the server-state check again before the draw is resent.
		base.Retry ();

		// 成功した時に保存するタイムスタンプをリトライ前に更新する
		// 保存するのは成功してもマスターチェックで保存もくそもない
		StartCheckServerState();
	}
	
	/// <summary>
	/// 破棄時処理
	/// </summary>
	new protected void OnDestroy ()
	{
		// ロックの開放
		ReleaseLock();
	}
	
	bool HasLock ()
	{
		// True only for the instance stored in the static lock field.
		return (LockedGachaNetworkCtrl == this);
	}

	bool GetLock ()
	{
		// The first caller wins, and the lock stays held until its owner releases it in OnDestroy.
		if (LockedGachaNetworkCtrl != null)
			return false;
		
		LockedGachaNetworkCtrl = this;
		return true;
	}
	
	bool ReleaseLock ()
	{
		// Only the owning instance can clear the lock; for any other instance this returns false
		// and changes nothing.
		if (LockedGachaNetworkCtrl != this)
			return false;
		
		LockedGachaNetworkCtrl = null;
		return true;
	}
	
	/// <summary>
	/// マスターチェックを開始
	/// </summary>
	protected void StartCheckServerState ()
	{
		if (SysGame.CommunicationEnabled == true)
		{
			// Starts a separate server-state command whose result decides whether the draw goes
			// ahead.
			DRGetServerStateNetworkCtrl ctrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.GetServerState, IgnoreCommunincationWaitPopUp, true) as DRGetServerStateNetworkCtrl;

			DRNetworkEventFailed eventData = new DRNetworkEventFailed();
			// Success and failure go to the same handler, so a failed server-state check still
			// continues to the draw.
			eventData.OnSuccess = OnFinishGetServerState;
			eventData.OnFailed = OnFinishGetServerState;

			ctrl.Init(eventData);
		}
		else
		{
			// 通信出来なかったら成功として進める
			DRPostGachaResultNetworkData resultData = new DRPostGachaResultNetworkData();

			// When communication is disabled, the result reported to the caller holds a single
			// unit: the owned unit with ID 1.
			List<DRDataPlayerUnitInstance> units = new List<DRDataPlayerUnitInstance>();
			units.Add(DRDataManager.Instance.UnitManager.GetPlayerUnitOwned(1));
			resultData.Units = units;

			(EventData as DRNetworkEvent<DRPostGachaResultNetworkData>).OnSuccess(resultData);

			// Ends the command as a success without any draw request being sent.
			OnSuccess(true, true, true);
		}
	}

	/// <summary>
	/// マスター更新チェック終了時イベント
	/// </summary>
	void OnFinishGetServerState ()
	{
		// A pending master update stops the draw only after the tutorial is finished; during the
		// tutorial the draw still goes ahead.
		if (IsMasterDataUpdate == true && DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial == true)
		{
			OnFailed(FailMode.MasterUpdate);
			return;
		}

		// マスター更新チェック時間の保存
		DRNetworkUtility.Transaction.SaveCommunicationTime("GachaTime");
		// The timestamp is saved first, so Retry measures its time limit from this moment.
		StartCommunication();
	}

	protected override void Finish ()
	{
		// Every subclass's response is checked as a PostGachaFreeResult.
		if (json != null && json.isOk<PostGachaFreeResult> ())
		{
			SuccessEvent += Success;
			OnSuccess(true, true, true);
		}
		else
		{
			FailedEvent += Failed;
			OnFailed();
		}
	}

	/// <summary>
	/// 成功時に呼ばれる
	/// </summary>
	protected virtual void Success ()
	{
		// Virtual so that subclasses can build a different result.
		PostGachaFreeResult resp = json as PostGachaFreeResult;
		DRPostGachaResultNetworkData resultData = new DRPostGachaResultNetworkData();
		// Fills the result's units, equipments and presents and updates the stored player data.
		UpdateDatabase(ref resultData, resp);

		(EventData as DRNetworkEvent<DRPostGachaResultNetworkData>).OnSuccess(resultData);
	}

	protected virtual void Failed ()
	{
	}

	/// <summary>
	/// ガチャ更新したときの処理
	/// </summary>
	/// <param name='resultData'>
	/// 結果反映先
	/// </param>
	/// <param name='resp'>
	/// Resp.
	/// </param>
	protected void UpdateDatabase ( ref DRPostGachaResultNetworkData resultData, PostGachaFreeResult resp )
	{
		// Returns without changing anything when no result object is given.
		if (resultData == null)
			return;

		// The equipment, unit and present lists returned here become the draw result shown to the
		// caller.
		resultData.Equipments = UpdateEquipments(resp.user_equipments);

		resultData.Units = UpdateUnits(resp.user_units);
		resultData.Presents = UpdatePresents(resp.user_presents);

		// Player and ticket data are replaced after units, equipment and presents.
		UpdatePlayer(resp.users, resp.user_tickets);
		UpdateEquipmentRecords(resp.user_equipment_records);
		UpdateUnitRecords(resp.user_unit_records);
		UpdateUserGachas(resp.user_gachas);

		// Currency parameters are reset again after all records are replaced, although
		// UpdatePlayer has already reset them once.
		DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();
	}
	
	protected void UpdatePlayer(string users, string user_tickets)
	{
		// The player record is replaced before currency parameters are recomputed and tickets are
		// replaced.
		DRDataManager.Instance.UserManager.ReplacePlayerRecord(users);
		DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();
	    DRDataManager.Instance.EconomyManager.ReplaceData("user_tickets", user_tickets);
	}
	
	protected List<DRDataPlayerUnitInstance> UpdateUnits(params string[] user_units)
	{
		List<DRDataPlayerUnitInstance> unitList = new List<DRDataPlayerUnitInstance>();
		// A null array gives an empty list and leaves the unit manager untouched.
		if (user_units == null)
			return unitList;

		// All unit records are replaced first, so every lookup below finds the new data.
		DRDataManager.Instance.UnitManager.ReplacePlayerUnits(user_units);

		for (int i = 0; i < user_units.Length; ++i)
		{
			// The unit ID comes from the CSV record; the owned unit with that ID is added to the
			// result.
			long id = DRUtility.Data.GetIDFromCsv(user_units[i]);
			unitList.Add(DRDataManager.Instance.UnitManager.GetPlayerUnitOwned(id));
		}
		return unitList;
	}
	
	protected void UpdateUnitRecords(params string[] user_unit_records)
	{
		if (user_unit_records == null)
			return;
       
	    DRDataManager.Instance.UnitManager.ReplaceUserUnitRecords(user_unit_records);
	}
	
	protected List<DRDataUserEquipment> UpdateEquipments(params string[] user_equipments)
	{
		List<DRDataUserEquipment> equipList = new List<DRDataUserEquipment>();

		// Returns an empty list for null or empty input without touching the equipment manager.
		if (user_equipments == null || user_equipments.Length == 0)
			return equipList;

		foreach(string record in user_equipments)
		{
			// Each record is stored first and then looked up by the ID parsed from the same
			// record.
			DRDataManager.Instance.EquipmentManager.ReplaceUserEquipments(record, true);
			long id = DRUtility.Data.GetIDFromCsv(record);
			DRDataUserEquipment ue = DRDataManager.Instance.EquipmentManager.GetMyUserEquipment(id, false);

			// Only equipment whose state is OFF goes into the returned list; the others are
			// updated but not listed.
			if (ue.EquipmentState == DRData.EEquipmentState.OFF)
				equipList.Add(DRDataManager.Instance.EquipmentManager.GetMyUserEquipment(id, false));
		}

		return equipList;
	}
	
	protected void UpdateEquipmentRecords(params string[] user_equipment_records)
	{
		// A null array leaves the equipment records unchanged.
		if (user_equipment_records == null)
			return;

		foreach( string record in user_equipment_records)
		{
			DRDataManager.Instance.EquipmentManager.ReplaceUserEquipmentRecord(record);
		}
	}
	
	protected void UpdateUserGachas(string user_gachas)
	{
		// Null leaves the stored gacha data unchanged.
		if (user_gachas == null)
			return;

		DRDataManager.Instance.EconomyManager.ReplaceData("user_gachas", user_gachas);
	}
	
	protected List<DRDataPresent> UpdatePresents(params string[] user_presents)
	{
		List<DRDataPresent> presentList = new List<DRDataPresent>();

		// Returns an empty list for null or empty input, and the present count does not change.
		if (user_presents == null || user_presents.Length == 0)
			return presentList;

		DRDataEconomyManager em = DRDataManager.Instance.EconomyManager;

		foreach(string record in user_presents)
		{
			// Each present record is stored before it is looked up by its CSV ID.
			em.ReplaceData("user_presents", record);
			long id = DRUtility.Data.GetIDFromCsv(record);
			presentList.Add(em.GetPresent(id));
		}
		// The temporary present count grows by the number of records; for example, 3 presents add
		// 3.
		DRTemporaryGameData.Network.PresentCount += user_presents.Length;

		return presentList;
	}

}
