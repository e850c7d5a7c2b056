/*
 * Raises a unit's level cap by consuming material units. Init sends the request unless a master
 * data update is pending, and on a PutOverMaxLevel response UpdateData applies the result. The
 * server returns the unit under a new ID, so UpdateData replaces the unit row and moves party and
 * support-slot references from the old UnitID to it. It then deletes the materials, deletes or
 * unequips equipment, writes gold, moves the hero ID, and reports a Result holding the new unit
 * and the server status.
 */
using System.Collections.Generic;

using UnityEngine;


public class DRPutUnitsOverMaxLevelNetworkCtrl : DRNetworkCtrl
{
    private long UnitID;
    private List<long> ElementUnitID;

    WWWTemplete.OverMaxLevel template = new WWWTemplete.OverMaxLevel();

    public void Init(long unitID, List<long> elementUnitID, DRNetworkEvent<Result> eventData)
    {
        // Connection failures are retried, and Retry rebuilds the request from the same stored
        // UnitID and material list.
        this.ConnectionErrorBefavior = EConnectionErrorBehavior.Retry;

        this.UnitID = unitID;
        this.ElementUnitID = elementUnitID;
        this.EventData = eventData;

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

    protected override float? TimeoutDiration { get { return 60; } }

    protected override UnityEngine.WWW GetWWW()
    {
        // IsRetry is passed with the unit IDs so the template knows whether this is a resend.
        return template.GetWWW(UnitID, ElementUnitID, IsRetry);
    }

    protected override WebApi.HttpResponse DeserializeJSON(WWW www)
    {
        return template.DeserializeJSON(www);
    }

    protected override void Finish()
    {
        if (null != json && json.isOk<WebApi.PutOverMaxLevel>())
        {
            SuccessEvent += UpdateData;
            OnSuccess(true, true, true);
        }
        else
        {
            OnFailed();
        }
    }

    private void UpdateData()
    {
        WebApi.PutOverMaxLevel data = json as WebApi.PutOverMaxLevel;

        DRData.DRDataUnitManager unitManager = DRData.DRDataManager.Instance.UnitManager;
        DRData.DRDataEquipmentManager equipmentManager = DRData.DRDataManager.Instance.EquipmentManager;

        unitManager.ReplacePlayerUnit(data.user_units.ToString());
        // Party and support-slot entries holding the old ID are repointed, so with old ID 100 and
        // new ID 250 every slot that held 100 now holds 250.
        unitManager.UpdatePartyUnits(UnitID, data.user_units.id);
        unitManager.UpdateSupportSlots(UnitID, data.user_units.id);

        // Materials are deleted after the remapping, and only the IDs the server lists as consumed
        // are removed.
        unitManager.DeletePlayerUnits(data.consumed_user_unit_id);

        equipmentManager.DeleteUserEquipments(data.consumed_user_equipment_ids, true);
        equipmentManager.UpdateUserEquipments(data.removed_user_equipment_ids, DRData.EEquipmentState.OFF);

        long id = DRData.DRDataManager.Instance.UserManager.Player.ID;
        DRData.DRDataDictionary<string, string> record = new DRData.DRDataDictionary<string, string>();

        record.Add("gold_amount", data.gold_amount.ToString());

        DRData.DRDataManager.Instance.UserManager.UpdateRecord(DRData.DRDataUserManager.TableName, id, record);
        // Economy values are reset only after the new gold amount is written to the users row.
        DRData.DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();

        // If the unit whose level cap was raised is the player's own hero, the hero ID follows the
        // new unit ID.
        if (UnitID == DRMyHero.Instance.GetUserUnitId())
        {
            DRMyHero.Instance.SetUserUnitId(data.user_units.id);
        }

        Result result = new Result();
        // The unit is fetched by the new ID, because the old UnitID no longer names the stored
        // unit.
        result.Unit = unitManager.GetPlayerUnitOwned(data.user_units.id, true);
        result.Status = (DRConstant.EGrownStatus)data.status;

        (EventData as DRNetworkEvent<Result>).OnSuccess(result);
    }

    public class Result
    {
        public DRData.DRDataPlayerUnitInstance Unit { get; set; }
        public DRConstant.EGrownStatus Status { get; set; }
    }
}
