/*
 * Posts a quest's video upload details, with one flag per sharing service, and then runs the
 * caller's success callback. Init copies the quest ID and the four flags into fields that GetWWW
 * passes to a PostVideoUploadInfo template, so a retry resends the same values. Finish does not
 * inspect the parsed reply: it registers Success and reports success every time it runs.
 */
using DRData;
using WebApi;
using static WWWTemplete;
using UnityEngine;


public class DRPostVideoUploadInfoNetworkCtrl : DRNetworkCtrl
{
	// ローカル変数の初期化
    long QuestID;
    bool ShareYoutube;
    bool ShareNicovideo;
    bool ShareTwitter;
    bool ShareFacebook;
	
	//初期化しないで呼び出し
    public DRPostVideoUploadInfoNetworkCtrl() : base()
    {
    }
	
	//Template
	private PostVideoUploadInfo template = new PostVideoUploadInfo ();
	
	//通信
	public void Init(long questID, bool shareYoutube, bool shareNicovideo, bool shareTwitter, bool shareFacebook, DRNetworkEventDefault eventData)
    {
		QuestID = questID;
        ShareYoutube = shareYoutube;
        ShareNicovideo = shareNicovideo;
        ShareTwitter = shareTwitter;
        ShareFacebook = shareFacebook;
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
        return template.GetWWW(QuestID, ShareYoutube, ShareNicovideo, ShareTwitter, ShareFacebook);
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
        // EventData, the cast result and OnSuccess are each checked for null, so a missing
        // callback ends quietly instead of throwing.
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
