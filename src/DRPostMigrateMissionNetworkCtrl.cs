using UnityEngine;

using static WWWTemplete;
using WebApi;



/// <summary>
/// アカウント引き継ぎ(ミッション達成報告)
/// </summary>
public class DRPostMigrateMissionNetworkCtrl : DRNetworkCtrl
{
	private MigrateMission template = new MigrateMission();
	
	
	//======================================================================
	// function
	//======================================================================
	public void Init(DRNetworkEventDefault eventData)
	{
		// Connection errors retry, and a master-data update blocks the send, as in the other
		// migrate requests.
		this.ConnectionErrorBefavior = EConnectionErrorBehavior.Retry;
		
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
        // This endpoint succeeds only on an empty response body, not on an isOk check.
        if(this.json != null && this.json.isEmpty()){
			this.SuccessEvent += new FinishEvent(Success);
			this.OnSuccess(true, true, true);
		}else{
			this.OnFailed();
		}
    }
	
	private void Success()
	{		
		(this.EventData as DRNetworkEventDefault).OnSuccess.Invoke();
	}
}
