/*
 * Spends status points of one kind on a player unit. Init stores the unit ID, kind and amount, and
 * fails at once with the master-update mode if master data must be updated. Otherwise it sends
 * them along with the retry flag. On a PutUseStatusPoint success, Success wraps the returned unit
 * data in a Result, replaces the local unit with it and hands the same Result to the caller.
 */
using DRData;
using UnityEngine;
using WebApi;

/// ステータスポイント使用操作
public class DRPutUseStatusPointNetworkCtrl : DRNetworkCtrl
{
	/// <summary>
	/// Carries only the updated unit data string returned by the server, not a unit instance.
	/// </summary>
	public class Result
	{
		public string user_unit;
		
		public Result( WebApi.PutUseStatusPoint resp )
		{
			this.user_unit = resp.user_unit;
		}
	}
	
	private long							_userUnitId;
	private int								_amount;
	private DRData.DRDataStatusPoint.EKind	_kind;
	
	private WWWTemplete.UseStatusPoint		template = new WWWTemplete.UseStatusPoint();
	
	public DRPutUseStatusPointNetworkCtrl()
	{
	}
	
	// 初期化
	public void Init( long userUnitId, DRData.DRDataStatusPoint.EKind kind, int amount, DRNetworkEvent<Result> eventData )
	{
		EventData = eventData;
		
		_userUnitId = userUnitId;
		_kind = kind;
		_amount = amount;
		
		// マスターデータの更新が必要な場合には、通信はしない
		if ( IsMasterDataUpdate ) {
			OnFailed( FailMode.MasterUpdate );
		} else {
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
		// IsRetry is passed so the server can tell a resend apart from a new request.
		return template.GetWWW( _userUnitId, _amount, _kind, IsRetry );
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
        if (json != null && json.isOk<WebApi.PutUseStatusPoint>())
        {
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
		// Finish has already checked the type, so the as-cast here yields a non-null response.
		WebApi.PutUseStatusPoint resp = json as WebApi.PutUseStatusPoint;
		var result = new Result( resp );
		
		// ユーザーユニット情報更新
		DRDataManager.Instance.UnitManager.ReplacePlayerUnit( result.user_unit );
		
		// 結果出力
		( EventData as DRNetworkEvent<Result> ).OnSuccess( result );
	}
	#endregion
}
