/*
 * Posts which SNS links (Facebook, Twitter) qualify for a reward. On an OK empty response it
 * reports success to the event data. Init stores the two flags and starts the request; GetWWW
 * sends them, and Retry sends the same flags again.
 */
using UnityEngine;

using WebApi;
using DRData;

public class DRPostCooperationIncentiveNetworkCtrl : DRNetworkCtrl
{
	private bool CooperateFacebook;
	private bool CooperateTwitter;

	//--------------------------
	//--- 初期化メソッド
	//--------------------------
	
	WWWTemplete.PostCooperationIncentives template = new WWWTemplete.PostCooperationIncentives();
	
	/// <summary>
	///  コマンドの初期化
	/// </summary>
	/// <param name="facebook">報酬対象SNS連携(facebook)</param>
	/// <param name="twitter">報酬対象SNS連携(twitter)</param>
	public void Init ( bool facebook, bool twitter, DRNetworkEventDefault eventData )
	{
		// Stored in fields so that Retry sends the same flags again.
		CooperateFacebook = facebook;
		CooperateTwitter = twitter;
		EventData = eventData;

		// Starts immediately, with no master-update check before the request.
		StartCommunication();
	}

	public override void Retry ()
	{
		base.Retry ();
		StartCommunication();
	}
	
	protected override WWW GetWWW ()
	{
	    // Both flags go into the request exactly as passed to Init.
	    return template.GetWWW(CooperateFacebook, CooperateTwitter);
	}
	
	protected override WebApi.HttpResponse DeserializeJSON (WWW www)
	{
		return template.DeserializeJSON(www);
	}

	/// <summary>
	/// エラー処理結果によって呼ばれるメソッドの選択
	/// </summary>
	protected override void Finish ()
	{
		// コマンドの結果確認
		// WebAPI上の失敗は無いのだけど確認しておく
		if (json != null && json.isOk<HttpResponse.EmptyResponse> ())
		{
			// Success runs when the base class handles OnSuccess and notifies the event data.
			SuccessEvent += Success;
			OnSuccess (true, true, true);
		}
		else
		{
			// Any response that is not OK, or a missing response, goes to the base failure path.
			OnFailed ();
		}
	}

	/// <summary>
	/// 成功時に呼ばれる
	/// </summary>
	private void Success ()
	{
		(EventData as DRNetworkEventDefault).OnSuccess();
	}
}
