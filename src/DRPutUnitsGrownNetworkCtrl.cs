/*
 * Grows a unit by consuming material units. Once the tutorial is finished, Init fails on a pending
 * master data update and otherwise sends the request. Success then applies the server's gold and
 * unit totals, the grown unit, deleted and unequipped equipment, deleted materials and unit
 * records to local data, clears the hero settings if the hero was consumed, and reports a Result.
 * Before the tutorial is finished no request is sent: TutorialGrown rebuilds the player's units
 * from bundled tutorial data, adjusts gold and unit count locally, and reports a Result with
 * status Good.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;


public class DRPutUnitsGrownNetworkCtrl : DRNetworkCtrl
{
    private long UnitID;
    private List<long> ElementUnitIDList;

    WWWTemplete.Enhance template = new WWWTemplete.Enhance();


    public void Init(long unitId, List<long> elementUnitIdList, DRNetworkEvent<Result> eventData)
    {
        this.ConnectionErrorBefavior = EConnectionErrorBehavior.Retry;

        this.UnitID = unitId;
        this.ElementUnitIDList = elementUnitIdList;
        this.EventData = eventData;

        // An unfinished tutorial skips both the master-data check and the server, and the
        // first-growth achievement is unlocked after the local result has been reported.
        if (DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial)
        {
            if (IsMasterDataUpdate)
            {
                OnFailed(FailMode.MasterUpdate);
            }
            else
            {
                StartCommunication();
            }
        }
        else
        {
            TutorialGrown();

            // グロースは一つなのでここでGPGSの
            DRGpgsUtility.Inst.UnlockAchievement(DRConstant.GpgsAchievementId.UnitGrownFirstTime);
        }
    }

    public override void Retry()
    {
        base.Retry();
        StartCommunication();
    }

    /// <summary>
    /// Replaces the base timeout with 60 for this request, and Retry reuses it.
    /// </summary>
    protected override float? TimeoutDiration { get { return 60; } }

    protected override UnityEngine.WWW GetWWW()
    {
        // IsRetry is passed with the unit IDs so the template knows whether this is a resend.
        return template.GetWWW(UnitID, ElementUnitIDList, IsRetry);
    }

    protected override WebApi.HttpResponse DeserializeJSON(WWW www)
    {
        return template.DeserializeJSON(www);
    }

    protected override void Finish()
    {
        if (null != json && json.isOk<WebApi.PutEnhance>())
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
        WebApi.PutEnhance data = json as WebApi.PutEnhance;

        long playerId = DRData.DRDataManager.Instance.UserManager.Player.ID;
        DRData.DRDataDictionary<string, string> record = new DRData.DRDataDictionary<string, string>();

        // Server totals overwrite the local gold and unit amounts in the users row, and
        // ResetCurrencyParameters is called only after that update.
        record.Add("gold_amount", data.gold_amount.ToString());
        record.Add("unit_amount", data.unit_amount.ToString());

        DRData.DRDataManager.Instance.UserManager.UpdateRecord(DRData.DRDataUserManager.TableName, playerId, record);
        DRData.DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();

        DRData.DRDataUnitManager unitManager = DRData.DRDataManager.Instance.UnitManager;
        DRData.DRDataEquipmentManager equipmentManager = DRData.DRDataManager.Instance.EquipmentManager;

        unitManager.ReplacePlayerUnit(data.user_units);
        // The grown unit's ID is the first CSV field of the returned row and is used to fetch the
        // Result unit once all deletions are done.
        long grownUnitId = DRUtility.Data.GetIDFromCsv(data.user_units);

        // Consumed equipment is deleted and removed equipment set to OFF before the material units
        // are deleted.
        equipmentManager.DeleteUserEquipments(data.consumed_user_equipment_ids, true);
        equipmentManager.UpdateUserEquipments(data.removed_user_equipment_ids, DRData.EEquipmentState.OFF);

        unitManager.DeletePlayerUnits(data.consumed_user_unit_id);
        // The hero check runs after the deletion and only compares IDs, so it does not depend on
        // the deleted unit records.
        ClearMyHeroFromConsumedUnits(new List<long>(data.consumed_user_unit_id));

        unitManager.ReplaceUserUnitRecords(data.user_unit_records);

        Result result = new Result();
        result.Unit = unitManager.GetPlayerUnitOwned(grownUnitId, true);
        result.Status = (DRConstant.EGrownStatus)data.status;

        (EventData as DRNetworkEvent<Result>).OnSuccess(result);
    }

    /// <summary>
    /// Compares each consumed ID with the hero's unit ID: for consumed units [10, 42] and hero 42,
    /// Any is true and all hero settings are cleared. An empty list leaves them as they are.
    /// </summary>
    private void ClearMyHeroFromConsumedUnits(List<long> units)
    {
        long myHeroId = DRMyHero.Instance.GetUserUnitId();
        Boolean isConsumedMyHero = units.Any(x => x == myHeroId);

        if (isConsumedMyHero == true)
        {
            // 自身のキャラを素材に使用した場合はパーティチェインと自分のキャラ選択を解除.
            DRMyHero.Instance.ClearAllSettings();
        }
    }

    /// <summary>
    /// Stands in for the server round trip during the tutorial. Owned units are deleted and
    /// replaced with rows from the bundled user_units text asset, keeping only rows that match the
    /// leader's element or EElement.None. The name and secret type read beforehand are written
    /// back, and gold and unit amount are recomputed locally.
    /// </summary>
    private void TutorialGrown()
    {
        // テーブル初期化
        string directory = DRConstant.File.Database + "/TutorialDatas/" + "3";
        TextAsset data = null;
        string[] recordsCsv = null;
        string tempName = null;
        int tempSecretType = 0;


        //Userテーブル データ削除
        DRData.DRDataUserManager user = DRData.DRDataManager.Instance.UserManager;
        
        // Name and secret type are read before any table is cleared, and they are written back to
        // the users row further down.
        if (user != null)
        {
            tempName = user.Player.Name;
        }

        if (user != null)
        {
            tempSecretType = user.Player.SecretType;
        }


        //データベース user_units テーブル初期化
        DRDatabaseManager manager = DRDatabaseManager.Instance;
        // The table is cleared, and then every owned unit is also deleted through the unit
        // manager.
        manager.ClearTable("user_units");

        //ユーザのヒーロが使用する要素のデータ作成
        List<long> userUnitIDList = new List<long>();

        // IDs are gathered first so DeletePlayerUnits does not run while PlayerUnitOwnedDict is
        // being enumerated.
        foreach(KeyValuePair<long, DRData.DRDataPlayerUnitInstance> pair in DRData.DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict)
        {
            userUnitIDList.Add(pair.Value.ID);
        }
        
        DRData.DRDataManager.Instance.UnitManager.DeletePlayerUnits(userUnitIDList.ToArray());


        //チュートリアル用データ作成

        data = Resources.Load(directory + "/user_units") as TextAsset;
        if (data != null && !string.IsNullOrEmpty(data.text))
        {
            // Lines are split on '\n', and blank ones, such as the one after a trailing newline,
            // are skipped.
            recordsCsv = data.text.Split('\n');

            for (int i = 0; i < recordsCsv.Length; i++)
            {
                if (string.IsNullOrEmpty(recordsCsv[i]))
                {
                    continue;
                }

                string[] lineParts = recordsCsv[i].Split('(');
                // Columns start after the first '(' and the first column is the unit ID, so a line
                // containing "(3012,..." gives 3012.
                string[] columns = lineParts[1].Split(',');

                long unitID = long.Parse(columns[0]);

                // Integer division keeps the thousands part of the ID, so 3012 / 1000 is 3; a row
                // is kept only when that part equals the leader unit's element value or the value
                // of EElement.None.
                if ((unitID / 1000 != (int)DRData.DRDataManager.Instance.UserManager.Player.LeaderUnit.Element) &&
                    (unitID / 1000 != (int)DRData.EElement.None))
                {
                    continue;
                }
                
                string record = DRUtility.Data.TutorialDeleteSQLFormat(recordsCsv[i]);
                DRData.DRDataManager.Instance.UnitManager.ReplacePlayerUnit(record);
            }
        }

        //Userテーブル更新
        DRData.DRDataDictionary<string, string> nameRecord = new DRData.DRDataDictionary<string, string>();

        nameRecord.Add("name", tempName.ToString());

        user.UpdateRecord(DRData.DRDataUserManager.TableName, DRData.DRDataUserManager.PlayerID, nameRecord);

        DRData.DRDataDictionary<string,string> secretTypeRecord = new DRData.DRDataDictionary<string, string>();

        secretTypeRecord.Add("secret_type", tempSecretType.ToString());

        user.UpdateRecord(DRData.DRDataUserManager.TableName, DRData.DRDataUserManager.PlayerID, secretTypeRecord);

        DRData.DRDataDictionary<string, string> goldRecord = new DRData.DRDataDictionary<string, string>();

        // New gold is current gold minus the combine cost found at
        // ReinforcedSyntheticBaseUnitLevel in the base unit's CombineGoldTable, so 5000 gold and a
        // cost of 800 give 4200.
        int tempGold = DRData.DRDataManager.Instance.EconomyManager.Gold - DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitData.CombineGoldTable.ValueDict.DRGetValue(DRTemporaryGameData.ReinforcedSyntheticData.ReinforcedSyntheticBaseUnitLevel, true);

        goldRecord.Add("gold_amount" , tempGold.ToString());

        DRData.DRDataManager.Instance.EconomyManager.UpdateData(DRData.DRDataUserManager.TableName,DRData.DRDataUserManager.PlayerID,goldRecord);
       
        DRData.DRDataDictionary<string,string> unitAmountRecord = new DRData.DRDataDictionary<string, string>();

        // unit_amount becomes the owned-unit count less 3, so 8 owned units give 5.
        int tempCount = DRData.DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Count - 3;

        unitAmountRecord.Add("unit_amount" , tempCount.ToString());

        DRData.DRDataManager.Instance.UserManager.UpdateRecord(DRData.DRDataUserManager.TableName , DRData.DRDataUserManager.PlayerID, unitAmountRecord);
        DRData.DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();

        DRData.DRDataManager.Instance.UnitManager.UpdateParties(null, null, null, true);

        //結果作成
        Result result = new Result();
        // The Result holds the leader unit as it stands after the rebuild, and its status is
        // always Good.
        result.Unit = DRData.DRDataManager.Instance.UnitManager.GetPlayerUnitOwned(DRData.DRDataManager.Instance.UserManager.Player.LeaderUnit.ID ,true);
        result.Status = DRConstant.EGrownStatus.Good;

        (EventData as DRNetworkEvent<Result>).OnSuccess(result);
        // The caller is notified first, and the base OnSuccess follows with all flags false.
        OnSuccess(false, false, false);
    }

    /// <summary>
    /// Carries the unit after growth and the growth status to the caller's event.
    /// </summary>
    public class Result
    {
        public DRData.DRDataPlayerUnitInstance Unit { get; set; }
        public DRConstant.EGrownStatus Status { get; set; }
    }
}
