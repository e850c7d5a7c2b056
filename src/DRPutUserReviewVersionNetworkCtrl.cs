/*
 * Records the reviewed app version on the server, sent straight from Init without a master data
 * check. On an OK response the returned player record replaces the stored one. Otherwise Failed is
 * hooked to FailedEvent before OnFailed is called. Both callbacks on the DRNetworkEventFailed
 * argument are null-checked, so a caller can supply only the one it needs.
 */
using UnityEngine;
using DRData;
using WebApi;

/// <summary>
/// ストアレビューをしたアプリのバージョンを記録する
/// </summary>
public class DRPutUserReviewVersionNetworkCtrl : DRNetworkCtrl
{
	private WWWTemplete.PutUserReview template = new WWWTemplete.PutUserReview();

	public void Init(DRNetworkEventFailed eventData)
	{
		EventData = eventData;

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
		if (json != null && json.isOk<WebApi.PutUserReview>())
		{
			SuccessEvent += Success;
			OnSuccess(true, true, true);
		}
		else
		{
			FailedEvent += Failed;
			OnFailed();
		}
	}

	private void Success()
	{
		WebApi.PutUserReview resp = json as WebApi.PutUserReview;

		// レビューしたバージョンが入ったユーザレコードで置き換える
		DRDataManager.Instance.UserManager.ReplacePlayerRecord(resp.user);

		if ((EventData as DRNetworkEventFailed).OnSuccess != null)
			(EventData as DRNetworkEventFailed).OnSuccess();
	}

	private void Failed()
	{
		if ((EventData as DRNetworkEventFailed).OnFailed != null)
			(EventData as DRNetworkEventFailed).OnFailed();
	}
}
