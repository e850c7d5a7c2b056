/*
 * Sends a quest continue request that spends a given amount of magic stones, then writes the new
 * stone count back into the local user record. A static lock lets only one instance run at a time:
 * Init takes it and OnDestroy releases it. Init also saves a "QuestContinueTime" timestamp, and
 * Retry fails fatally once too much time has passed since then. The request reuses the quest key
 * held in DRTemporaryGameData.Network.QuestKey, which the quest prepare controller sets after a
 * successful prepare.
 */
using UnityEngine;
using DRData;
using WebApi;
using static WWWTemplete;

public class DRPutQuestContinueNetworkCtrl : DRNetworkCtrl
{
    public DRPutQuestContinueNetworkCtrl() : base()
    {
    }

    // ========================================
    // QuestContinue Template Method
    // （2014/8/8時点：クエスト準備処理に多くの時間を費やしているため非同期化させたくない。一部使用制限する。）
    // ========================================
    private long QuestId;
    private int ConsumeMagicStoneAmount;

    /// <summary>
    /// 特定の機能間でロックすることによって複数同時実行を防ぐ
    /// </summary>
    private static DRPutQuestContinueNetworkCtrl CommunicationLockedObj = null;

    private QuestContinue template = new QuestContinue();

    // ========================================
    // Popupウインドウ追加描画処理
    // ========================================
    protected override void OpenPopup()
    {
        // ClosePopup runs before the base opening, so a popup this controller already shows is
        // closed before the next one opens.
        ClosePopup();
        base.OpenPopup();
    }

    // ========================================
    // Entry Point
    // ========================================
    public void Init(long questId, int consumeMagicStoneAmount, DRNetworkEventDefault eventData)
    {
        //（2014/8/8時点：クエスト準備処理に多くの時間を費やしているため非同期化させたくない。一部使用制限する。）
        if (!GetLock())
        {
            // The lock is held elsewhere. An instance that does not hold it is stopped, while a
            // repeated Init on the holder just returns without resending.
            if (!HasLock())
            {
                DRCommunicationManager.StopCommunication(this);
            }
            return;
        }

        QuestId = questId;
        ConsumeMagicStoneAmount = consumeMagicStoneAmount;
        EventData = eventData;

        ConnectionErrorBefavior = EConnectionErrorBehavior.Retry;

        //通信処理の時間保存
        DRNetworkUtility.Transaction.SaveCommunicationTime("QuestContinueTime");

        StartCommunication();
    }

    public override void Retry()
    {
        // The timestamp saved in Init limits retries. Once it is too old, the expire message is
        // shown and communication stops instead of resending.
        if (DRNetworkUtility.Transaction.IsOverTimeFromBeforeCommunication("QuestContinueTime"))
        {
            OnFailedFatal(Localization.Get("Communication_Retry_Expire"));
            DRCommunicationManager.StopCommunication(this);
            return;
        }

        base.Retry();

        StartCommunication();
    }

    protected override WWW GetWWW()
    {
        string questKey = DRTemporaryGameData.Network.QuestKey;

        // IsRetry is forwarded with the request, so a resend is marked as one.
        return template.GetWWW(QuestId, questKey, ConsumeMagicStoneAmount, IsRetry);
    }

    protected override HttpResponse DeserializeJSON(WWW www)
    {
        return template.DeserializeJSON(www);
    }

    protected override void Finish()
    {
        // 成功した時の処理の登録
        if (json != null && json.isOk<PutQuestContinue>())
        {
            SuccessEvent += new NetworkBase.FinishEvent(UpdateData);
            OnSuccess(true, false, false);
        }
        else
        {
            OnFailed();
        }
    }

    private void UpdateData()
    {
        // UpdateData is registered only after json has passed isOk<PutQuestContinue>, and this
        // cast relies on that.
        PutQuestContinue resp = (PutQuestContinue)json;

        DRDataDictionary<string, string> param = new DRDataDictionary<string,string>();
        param.Add("magic_stone_amount", resp.magic_stone_amount.ToString());
        
        long player_id = DRDataUserManager.PlayerID;
        DRDataManager.Instance.UserManager.UpdateRecord("users", player_id, param);
        // This runs after the users row is updated, so it works from the new stone amount.
        DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();
    
        // --------------------

        (EventData as DRNetworkEventDefault).OnSuccess();
    }

    protected void OnDestroy()
    {
        // ロック開放
        ReleaseLock();
    }

    private bool HasLock()
    {
        // ロック済み確認
        return (CommunicationLockedObj == this);
    }

    private bool GetLock()
    {
        // 排他ロックされている場合
        if (CommunicationLockedObj != null)
        {
            // Any holder, this instance included, makes GetLock fail, so Init never takes the lock
            // twice.
            return false;
        }
        // ロック
        CommunicationLockedObj = this;
        return true;
    }

    private bool ReleaseLock()
    {
        // ロック済み確認
        if (CommunicationLockedObj != this)
        {
            return false;
        }
        // ロック解除
        CommunicationLockedObj = null;
        return true;
    }
}
