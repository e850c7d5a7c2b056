/*
 * Executes the account transfer by sending the mail address and password given to Init, together
 * with this device's unique identifier. An OK EmptyResponse counts as success, and Success invokes
 * the caller's callback through SuccessEvent.
 */
using UnityEngine;

using static WWWTemplete;
using WebApi;
using MiniJSON;



/// <summary>
/// アカウント引き継ぎ(実行)
/// </summary>
public class DRPutMigrateExecuteNetworkCtrl : DRNetworkCtrl
{
	private string MailAddress = string.Empty;
	private string Password = string.Empty;
	
	private MigrateExcute template = new MigrateExcute();
	
	
	//======================================================================
	// function
	//======================================================================	
    public void Init(string mailAddress, string password, DRNetworkEventDefault eventData)
	{
		this.MailAddress = mailAddress;
		this.Password = password;
		
		this.EventData = eventData;
		
		StartCommunication();
	}
	
	
    public override void Retry()
	{
		base.Retry();
		
        StartCommunication();
	}
	
	
	protected override WWW GetWWW()
	{
        // The identifier is read each time the request is built, retries included.
        string unique_identifier = UniqueIdentifier.GetUniqueIdentifier();
		
		return template.GetWWW(MailAddress, Password, unique_identifier);
	}
    
	protected override HttpResponse DeserializeJSON(WWW www)
	{
       	return template.DeserializeJSON(www);
	}
    
    protected override void Finish()
    {
        if(this.json != null && this.json.isOk<HttpResponse.EmptyResponse>()){
        	SuccessEvent += new FinishEvent(Success);
			this.OnSuccess(true, false, false);
		}else{
			this.OnFailed();
		}
    }
	
	private void Success()
	{
		(this.EventData as DRNetworkEventDefault).OnSuccess.Invoke();
	}
}
