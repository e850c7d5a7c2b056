/*
 * Sends a sale request for a list of equipment IDs and, on an OK reply, applies the server's
 * result to local data before notifying the caller. Init skips the request and fails with
 * MasterUpdate while master data must be updated first; Retry sends the same request again.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;
using WebApi;

/// <summary>
/// 装備の売却
/// </summary>
public class DRDeleteEquipmentNetworkCtrl : DRNetworkCtrl
{
	private WWWTemplete.EquipmentSale template = new WWWTemplete.EquipmentSale();

	private List<long> EquipmentIDList;

	public void Init(List<long> equipmentIdList, DRNetworkEventDefault eventData)
	{
		EquipmentIDList = equipmentIdList;
		EventData = eventData;

		if (IsMasterDataUpdate)
		{
			OnFailed(FailMode.MasterUpdate);
		}
		else
		{
			StartCommunication();
		}
	}

	public override void Retry()
	{
		base.Retry();
		StartCommunication();
	}

	protected override WWW GetWWW()
	{
		return template.GetWWW(EquipmentIDList);
	}

	protected override HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}

	protected override void Finish()
	{
		if (json != null && json.isOk<DeleteSaleEquipment>())
		{
			// Success is hooked to SuccessEvent before OnSuccess is called, so the local update is
			// tied to that event rather than made here.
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
		DeleteSaleEquipment resp = json as DeleteSaleEquipment;

		// 売却のゴールドが入ったユーザレコードで置き換える
		DRDataManager.Instance.UserManager.ReplacePlayerRecord(resp.users);
		DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();

		// 消すのはサーバが返した装備
		DRDataManager.Instance.EquipmentManager.DeleteUserEquipments(resp.user_equipment_ids, true);

		(EventData as DRNetworkEventDefault).OnSuccess();
	}
}
