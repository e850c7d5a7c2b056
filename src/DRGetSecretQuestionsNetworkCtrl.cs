/*
 * Downloads the secret-question list for account transfer into
 * DRTemporaryGameData.AccountTransfer.SecretQuestionDict, keyed by integer ID. The response
 * carries the questions as a JSON string, which MiniJSON parses into a dictionary. Each string key
 * is parsed to an int and each value is stored as text. The caller's OnSuccess is optional.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using WebApi;
using MiniJSON;



/// <summary>
/// アカウント引き継ぎの秘密の質問取得
/// </summary>
public class DRGetSecretQuestionsNetworkCtrl : DRNetworkCtrl
{
	private WWWTemplete.GetSecretQuestion template = new WWWTemplete.GetSecretQuestion();
	
	
    public void Init(DRNetworkEventDefault eventData)
	{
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
		return template.GetWWW();
	}
	
	protected override HttpResponse DeserializeJSON(WWW www)
	{
       	return template.DeserializeJSON(www);
	}
    
    protected override void Finish()
    {
        if(this.json != null && this.json.isOk<GetSecretQuestion>()){
			SuccessEvent += new FinishEvent(Success);
			this.OnSuccess(true, false, false);
		}else{
			this.OnFailed();
		}
    }
	
	private void Success()
	{
		GetSecretQuestion response = (GetSecretQuestion)this.json;		
		
		// Clearing before filling means the dictionary holds only this response's questions, not a
		// merge with earlier downloads.
		DRTemporaryGameData.AccountTransfer.SecretQuestionDict.Clear();
		
		// json　→　Dictionary
        IDictionary dict = (IDictionary)Json.Deserialize(response.secret_question);
		
			
		DRTemporaryGameData.AccountTransfer.SecretQuestionDict.Clear();
		
        foreach(string key in dict.Keys) {		
			// For example, key "3" with value "Q" becomes entry 3 → "Q". A non-numeric key makes
			// int.Parse throw, and two keys parsing to the same int make Add throw.
			DRTemporaryGameData.AccountTransfer.SecretQuestionDict.Add(int.Parse(key), dict[key].ToString());
         }

		
		if((this.EventData as DRNetworkEventDefault).OnSuccess != null){
			(this.EventData as DRNetworkEventDefault).OnSuccess.Invoke();
		}
	}
}
