/*
 * Sends device user information with no master data check and no local data update. Any response
 * that parsed and is not an error counts as success.
 */
using UnityEngine;
using WebApi;

/// <summary>
/// 端末のユーザ情報（User-Agent 等のヘッダ）をサーバに送る
/// </summary>
public class DRPutUserInformationNetworkCtrl : DRNetworkCtrl
{
	private WWWTemplete.PutUserInformation template = new WWWTemplete.PutUserInformation();

	public void Init(DRNetworkEventDefault eventData)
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
		if (json != null && !json.isError())
		{
			SuccessEvent += Success;
			OnSuccess(true, false, false);
		}
		else
		{
			OnFailed();
		}
	}

	private void Success()
	{
		// The success callback is optional and is null-checked, so callers may pass an event
		// without one.
		if ((EventData as DRNetworkEventDefault).OnSuccess != null)
			(EventData as DRNetworkEventDefault).OnSuccess();
	}
}
