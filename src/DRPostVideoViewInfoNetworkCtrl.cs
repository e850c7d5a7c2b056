/*
 * Posts that a quest's video was viewed, identified only by quest ID, and then runs the caller's
 * success callback. GetWWW passes the quest ID that Init stored to a PostVideoViewInfo template.
 * Finish registers Success and reports success without checking the parsed reply.
 */
using DRData;
using WebApi;
using static WWWTemplete;
using UnityEngine;


public class DRPostVideoViewInfoNetworkCtrl : DRNetworkCtrl
{
	// ローカル変数の初期化
    long QuestID;
	
	//初期化しないで呼び出し
    public DRPostVideoViewInfoNetworkCtrl() : base()
    {
    }
	
	//Template
	private PostVideoViewInfo template = new PostVideoViewInfo ();
	
	//通信
	public void Init(long questID, DRNetworkEventDefault eventData)
    {
		QuestID = questID;
        EventData = eventData;
		
        StartCommunication();
    }
	
	// ローカルでリトライするメソッド（初期化はしない）
	public override void Retry()
	{
		base.Retry();
		
        StartCommunication();
	}
	
	protected override WWW GetWWW()
    {
        return template.GetWWW(QuestID);
    }

    protected override HttpResponse DeserializeJSON(WWW www)
    {
        return template.DeserializeJSON(www);
    }

    protected override void Finish()
    {
        //成功した時の処理の登録
        SuccessEvent += new NetworkBase.FinishEvent(Success);
		OnSuccess(true, true, true);
    }
    
    private void Success()
    {
        // Null checks on EventData, the cast result and OnSuccess turn a missing callback into a
        // no-op.
        if (EventData != null)
        {
            DRNetworkEventDefault callback = (EventData as DRNetworkEventDefault);

            if (callback != null)
            {
                if (callback.OnSuccess != null)
                {
                    callback.OnSuccess();
                }
            }
        }
    }
}
