/*
 * Requests the sports day ranking for one invite code and reports success to the caller's
 * DRNetworkEventDefault. Init stores the code and callback, sets connection errors to retry, and
 * starts communication. GetWWW and DeserializeJSON pass request building and parsing to a
 * SportsDayRanking template, and Finish checks the parsed reply.
 */
using UnityEngine;
using DRData;
using WebApi;
using static WWWTemplete;

public class DRGetSportsDayRankingNetworkCtrl : DRNetworkCtrl
{
    string _inviteCode;
	
	public DRGetSportsDayRankingNetworkCtrl() : base()
    {
    }
	
	private SportsDayRanking template = new SportsDayRanking();
	
	public void Init(string inviteCode, DRNetworkEventDefault eventData)
    {
		_inviteCode = inviteCode;
        EventData = eventData;
		
		ConnectionErrorBefavior = EConnectionErrorBehavior.Retry;
        StartCommunication();
    }
	
	// ローカルでリトライするメソッド（初期化はしない）
	public override void Retry()
	{
		// Retry does not run Init again, so the resend uses the _inviteCode and EventData that
		// Init stored.
		base.Retry();
		
        StartCommunication();
	}
	
	protected override WWW GetWWW()
    {
        return template.GetWWW(_inviteCode);
    }

    protected override HttpResponse DeserializeJSON(WWW www)
    {
        return template.DeserializeJSON(www);
    }

    protected override void Finish()
    {
        if (json != null && json.isOk<GetSportsDayRanking>())
        {
			//成功した時の処理の登録
			SuccessEvent += new  NetworkBase.FinishEvent(Success);
			
			OnSuccess (true, false, false);
        }
        else
        {
			//リトライする処理必要ない
			OnFailed();
        }
    }
    
    private void Success()
    {
        (EventData as DRNetworkEventDefault).OnSuccess();
    }
}
