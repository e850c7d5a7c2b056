/*
 * Fetches the present box and rebuilds the economy manager's presents, yell items and
 * collaboration serial codes from it. It also records counts in DRTemporaryGameData.Network. Init
 * fails at once with MasterUpdate when a master data update is pending, otherwise it sends the
 * request. Success runs through SuccessEvent after an OK GetUserPresentsList response.
 */
using UnityEngine;

using static WWWTemplete;
using WebApi;



/// <summary>
/// プレゼントボックスの取得
/// </summary>
public class DRGetUserPresentsNetworkCtrl : DRNetworkCtrl
{
	UserPresentsList template = new UserPresentsList();
	
	
    public void Init(DRNetworkEventDefault eventData)
	{
        this.EventData = eventData;
		
		if (this.IsMasterDataUpdate) {
			OnFailed(FailMode.MasterUpdate);
		} else {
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
		return template.GetWWW();
	}
    
	protected override HttpResponse DeserializeJSON(WWW www)
	{
       	return template.DeserializeJSON(www);
	}
	
    protected override void Finish()
    {
        if(this.json != null && this.json.isOk<GetUserPresentsList>()){
			this.SuccessEvent += new FinishEvent(Success);
			this.OnSuccess(true, true, true);
		}else{
			this.OnFailed();
		}
    }
    
	private void Success()
	{
		// 取得のプレゼントBOXのみ、所持数確認処理が厳命されているため、ここでDataModelを動かす
        DRData.DRDataEconomyManager economyMgr = DRData.DRDataManager.Instance.EconomyManager;

        GetUserPresentsList response = (GetUserPresentsList)this.json;
        // Presents and yell items from the same response are passed together, so both are rebuilt
        // in one step.
        economyMgr.ResetPresentBox(response.user_presents, response.yell_items);
		
		// v49対応
		economyMgr.SerialCodes.Clear();
		for(int i=0; i < response.user_collabo_serial_codes.Length; i++){
			// 通信側で持つシリアルコードtypeをDataModel側のSerialCodeにコピー
			var result = new DRData.DRSerialCode(response.user_collabo_serial_codes[i].store_url
			                                     ,response.user_collabo_serial_codes[i].url_scheme
			                                     ,response.user_collabo_serial_codes[i].package_name
			                                     ,response.user_collabo_serial_codes[i].title
			                                     ,response.user_collabo_serial_codes[i].content
			                                     ,response.user_collabo_serial_codes[i].serial_code
			                                     ,response.user_collabo_serial_codes[i].expire_at
			                                     ,response.user_collabo_serial_codes[i].font_size);
			economyMgr.SerialCodes.Add(result);
		}
		
		// These three counts are the lengths of the arrays in this response. The total counts
		// below are separate fields reported by the server.
		DRTemporaryGameData.Network.YellCount = response.yell_items.Length;
		DRTemporaryGameData.Network.PresentCount = response.user_presents.Length;
		DRTemporaryGameData.Network.SerialCodeCount = response.user_collabo_serial_codes.Length;
		
		DRTemporaryGameData.Network.PresentTotalCount = response.user_presents_total;
		DRTemporaryGameData.Network.YellTotalCount = response.yell_items_total;
		
        (this.EventData as DRNetworkEventDefault).OnSuccess.Invoke();
	}
}
