using DRData;
using UnityEngine;
using WebApi;

/// ステータスポイントリセット操作
public class DRPutResetStatusPointNetworkCtrl : DRNetworkCtrl
{
	/// <summary>
	/// Payload handed to the caller's success event; it holds the unit row string exactly as the
	/// server returned it.
	/// </summary>
	public class Result
	{
		public string user_unit;

		public Result( WebApi.PutResetStatusPoint resp )
		{
			this.user_unit = resp.user_unit;
		}
	}

	/// <summary>
	/// Target unit of the reset; GetWWW reads it on the first send and on every retry.
	/// </summary>
	private long							_userUnitId;

	private WWWTemplete.ResetStatusPoint	template = new WWWTemplete.ResetStatusPoint();
	
	public DRPutResetStatusPointNetworkCtrl()
	{
	}
	
	// 初期化
	public void Init( long userUnitId, DRNetworkEvent<Result> eventData )
    {
		// communication lock.
		if ( !GetLock() ) {
			// If it is Connection.
			if ( !HasLock() ) {
				// Communication cancel.
				DRCommunicationManager.StopCommunication(this);
			}
			// A second Init while a reset is in flight never starts another request; a controller
			// that lost the race stops itself and the lock holder keeps running.
			return;
		}
        //
        EventData = eventData;
        // Connection errors are retried instead of failed, so Retry below decides when to give up.
        ConnectionErrorBefavior = EConnectionErrorBehavior.Retry;	// リトライさせる

		_userUnitId = userUnitId;

        // マスターデータの更新が必要な場合には、通信はしない
        if ( IsMasterDataUpdate ) {
            // With the lock already taken, this path keeps the lock until OnDestroy releases it.
            OnFailed( FailMode.MasterUpdate );
		} else {
			//retry統一
			DRNetworkUtility.Transaction.SaveCommunicationTime("ResetStatusPointTime");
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
        //retry
        if (DRNetworkUtility.Transaction.IsOverTimeFromBeforeCommunication("ResetStatusPointTime"))
        {
            //リトライに失敗しましたのみ表示して処理しない
            OnFailedFatal(Localization.Get("Communication_Retry_Expire"));
            // Once the time saved in Init has run out, the user only sees the expiry message and
            // no further request is sent.
            DRCommunicationManager.StopCommunication(this);
            return;
        }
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
		// IsRetry is passed so the server can tell a resend apart from a new request.
		return template.GetWWW( _userUnitId, IsRetry );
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
        // 成功した場合
        if (json != null && json.isOk<WebApi.PutResetStatusPoint>())
        {
            // Success runs only after OnSuccess, so the local data updates happen on the base
            // class's success path.
            SuccessEvent += Success;
            OnSuccess( true, false, false );
        }
        else
        {
            OnFailed();
        }
    }

	private void Success()
	{
        WebApi.PutResetStatusPoint resp = json as WebApi.PutResetStatusPoint;
		var result = new Result( resp );

        // ユーザー情報更新
        DRDataManager.Instance.UserManager.ReplacePlayerRecord(resp.user);

		// ユーザーユニット情報更新
		DRDataManager.Instance.UnitManager.ReplacePlayerUnit( result.user_unit );

		// 通貨情報更新
		DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();
		
		// 結果出力
		( EventData as DRNetworkEvent<Result> ).OnSuccess( result );
	}
	#endregion
	
	#region 副処理
	/// <summary>
	/// The static lock is cleared only here, so a controller that is never destroyed blocks every
	/// later reset.
	/// </summary>
	protected void OnDestroy()
	{
		// ロック解除
		this.ReleaseLock();
	}



	/// -------------------------------------------------------------------------------------------
	/// lock :: ロック関数
	/// -------------------------------------------------------------------------------------------
	// static
	private static DRPutResetStatusPointNetworkCtrl CommunicationLockedObj = null;

	/// <summary>
	/// True only for the controller that currently owns the static lock.
	/// </summary>
	private bool HasLock() { return ( CommunicationLockedObj == this ); }

	// wwwロック
	/// <summary>
	/// ロック取得
	/// </summary>
	/// <returns>
	/// true  : 新規取得
	/// false : 既取得
	/// </returns>
	private bool GetLock()
	{
		// If it locked by other.
		if ( CommunicationLockedObj != null ) {
			// Any owner, even this instance, makes this false, so a second Init on the same object
			// reads as already locked.
			return false;
		}

		CommunicationLockedObj = this;
		return true;
	}

	/// <summary>
	/// ロック解除
	/// </summary>
	/// <returns>
	/// 解放成功 : true
	/// 解放失敗 : false
	/// </returns>
	private bool ReleaseLock()
	{
		// 管理していない
		if ( CommunicationLockedObj != this ) { return false; }

		// Only the owner can clear the lock; other instances return false and leave it untouched.
		CommunicationLockedObj = null;
		return true;
	}
	
	#endregion
}
