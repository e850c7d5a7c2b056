/*
 * Reports tutorial progress and a gold amount to the server. Init writes the progress into local
 * misc data first, so the local value changes even if the later request fails. From
 * ETutorialProgress.Finished onward, no request is made: the caller is notified and the controller
 * is stopped at once. Otherwise the request is sent, and a PutTutorial success only forwards
 * OnSuccess to the caller, with no further local update.
 */
using DRData;
using UnityEngine;
using WebApi;

/// チュートリアル 進行状態とゴールドの更新
public class DRPutTutorialNetworkCtrl : DRNetworkCtrl
{
    private ETutorialProgress TutorialProgress;
    private int GoldAmount;
    private WWWTemplete.Tutorial template = new WWWTemplete.Tutorial();
    
    public DRPutTutorialNetworkCtrl()
    {
    }
    
    public void Init( ETutorialProgress progress, int goldAmount, DRNetworkEventDefault eventData  )
    {
        TutorialProgress = progress;
        GoldAmount = goldAmount;
        EventData = eventData;

        DRDataMiscManager mscMag = DRDataManager.Instance.MiscManager;
        mscMag.SetTutorialProgress( TutorialProgress );

        // 進行度05以降は通信せずに成功とする
        if ( TutorialProgress >= ETutorialProgress.Finished )
        {
            (EventData as DRNetworkEventDefault).OnSuccess();
            // Stopped here because no request, and so no Finish, follows on this path.
            DRCommunicationManager.StopCommunication( this );
        }
        else
        {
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
        // Progress is sent as its integer enum value, along with the gold amount passed to Init
        // unchanged.
        return template.GetWWW( (int)TutorialProgress, GoldAmount );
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
        
        if ( json != null && json.isOk<WebApi.PutTutorial>() ) {
            SuccessEvent += CallbackSuccess;
            OnSuccess( true, false, false );
        } else {
            OnFailed();
        }
    }
    #endregion
    
    #region 副処理
    private void CallbackSuccess()
    {
        ( EventData as DRNetworkEventDefault).OnSuccess();
    }
    #endregion
}
