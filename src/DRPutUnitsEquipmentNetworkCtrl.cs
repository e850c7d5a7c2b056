/*
 * Changes the equipment on one player unit by sending the unit ID, an optional equipment ID and a
 * delete flag, which is true by default. On a PutEquipment success, UpdateData stores the new
 * equipment and then either replaces or deletes the previously equipped item. It also replaces the
 * unit row and user record, resets currency values and passes the reloaded unit to the caller.
 */
using DRData;
using UnityEngine;
using WebApi;

/// ユニットデータ 装備操作
public class DRPutUnitsEquipmentNetworkCtrl : DRNetworkCtrl
{
	private long UserUnitID;
    /// <summary>
    /// Nullable; a null value is passed through to the request unchanged.
    /// </summary>
    private long? UserEquipID;

    private bool IsDeleteUserEquip;
	
	private WWWTemplete.Equipment	template = new WWWTemplete.Equipment();
	
	public DRPutUnitsEquipmentNetworkCtrl()
	{
	}
	
	// 初期化
    public void Init( long userUnitID, long? userEquipID, DRNetworkEvent<DRDataPlayerUnitInstance > eventData , bool isDeleteUserEquip = true )
    {
		UserUnitID = userUnitID;
		UserEquipID = userEquipID;
        EventData = eventData;

        IsDeleteUserEquip = isDeleteUserEquip;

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
        return template.GetWWW(
            UserUnitID,
            UserEquipID,
            IsDeleteUserEquip
        );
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
        if ( json != null && json.isOk<WebApi.PutEquipment>() ) {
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
		WebApi.PutEquipment resp = json as WebApi.PutEquipment;
		
		if ( !string.IsNullOrEmpty(resp.user_equipment) ) {
			DRDataManager.Instance.EquipmentManager.ReplaceUserEquipments( resp.user_equipment, true );
		}
		
		// The old item is replaced when the response carries its full data. It is deleted only
		// when that data is empty and just an ID is given, and with neither, local data is left
		// untouched.
		if ( !string.IsNullOrEmpty(resp.before_user_equipment) ) {
			DRDataManager.Instance.EquipmentManager.ReplaceUserEquipments( resp.before_user_equipment, true );
        }
        else if( resp.before_user_equipment_id != null)
        {
            DRDataManager.Instance.EquipmentManager.DeleteUserEquipments(resp.before_user_equipment_id.Value, true);
        }
		
		DRDataManager.Instance.UnitManager.ReplacePlayerUnit( resp.user_unit );

        // The unit ID is read from the returned unit CSV so the unit can be fetched again after
        // all the updates below, giving the caller the refreshed instance.
        var id = DRUtility.Data.GetIDFromCsv(resp.user_unit);
        DRDataManager.Instance.UserManager.ReplacePlayerRecord(resp.user);

        // 通貨情報をリセット
        DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();
		
		var unit = DRDataManager.Instance.UnitManager.GetPlayerUnitOwned( id, true );
		// 結果格納
		( EventData as DRNetworkEvent<DRDataPlayerUnitInstance> ).OnSuccess( unit );
    }
    #endregion
}
