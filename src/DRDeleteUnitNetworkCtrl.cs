/*
 * Sends a sale request for a list of player unit IDs and applies a DeleteSale response to local
 * data. Init stores the IDs and the event, then either fails at once with the master-update mode
 * or starts the request, and Retry resends the same stored IDs. Finish subscribes UpdateData to
 * SuccessEvent before calling OnSuccess. UpdateData then writes the returned totals, drops the
 * returned equipment and units, and notifies the caller.
 */
using System.Collections.Generic;
using DRData;
using UnityEngine;
using WebApi;

/// ユニットデータ 売却操作
public class DRDeleteUnitNetworkCtrl : DRNetworkCtrl
{
    /// <summary>
    /// Kept so that GetWWW can rebuild the same request on every Retry.
    /// </summary>
    private List<long>	 		UnitIDList;
    
    private WWWTemplete.UnitSale template = new WWWTemplete.UnitSale();
    
    public DRDeleteUnitNetworkCtrl()
    {
    }
    
    // 初期化
    public void Init( List<long> unitIdList, DRNetworkEventDefault eventData )
    {
        UnitIDList = unitIdList;
        EventData = eventData;
        
        // マスターデータの更新が必要な場合には、通信はしない
        if ( IsMasterDataUpdate ) {
            OnFailed( FailMode.MasterUpdate );
        } else {
            // 通信開始
            StartCommunication();
        }
    }

	#region リトライ
    /// <summary>
    /// 通信失敗時のリトライ
    /// </summary>
    public override void Retry()
    {
        base.Retry();
        StartCommunication();
    }
    #endregion
    
    #region 通信関数
    /// <summary>
    /// WWWのテンプレート関数
    /// </summary>
    /// <returns></returns>
    protected override WWW GetWWW()
    {
        return template.GetWWW( UnitIDList );
    }
    /// <summary>
    /// DeserializeJSONのテンプレート関数
    /// </summary>
    /// <param name="www"></param>
    /// <returns></returns>
    protected override WebApi.HttpResponse DeserializeJSON(WWW www)
    {
        return template.DeserializeJSON( www );
    }
    
    /// <summary>
    /// 通信が終わった時に呼び出される
    /// </summary>
    protected override void Finish() // 通信終了
    {
        // UpdateData casts json to DeleteSale without checking it, so it is only subscribed on
        // this branch, where that type has been confirmed.
        if ( json != null && json.isOk<WebApi.DeleteSale>() ) {
            SuccessEvent += UpdateData;
            OnSuccess( true, true, true );
        } else {
            OnFailed();
        }
    }
    #endregion
    
    #region 副処理
    private void UpdateData()
    {
        WebApi.DeleteSale DeleterUnitInfo = (WebApi.DeleteSale)json;


        DRDataUserManager UserMag = DRDataManager.Instance.UserManager;
        DRDataDictionary<string,string> dic = new DRDataDictionary<string, string>();
        dic.Add( "gold_amount", DeleterUnitInfo.gold_amount.ToString() );
        dic.Add( "unit_amount", DeleterUnitInfo.unit_amount.ToString() );
        dic.Add( "fragment_soul_amount", DeleterUnitInfo.fragment_soul_amount.ToString() );
        UserMag.UpdateRecord( "users", DRDataUserManager.PlayerID, dic );
        // 通貨情報をリセット
        DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();

        
        // Equipment is removed one ID at a time, while units are removed below in a single call
        // with the whole returned array.
        foreach (long item in DeleterUnitInfo.user_equipment_ids)
        {
            DRDataManager.Instance.EquipmentManager.DeleteUserEquipments(item, true);
        }
        
        DRDataManager.Instance.UnitManager.DeletePlayerUnits( DeleterUnitInfo.user_unit_ids);
        
        (EventData as DRNetworkEventDefault).OnSuccess();
    }
    #endregion
}
