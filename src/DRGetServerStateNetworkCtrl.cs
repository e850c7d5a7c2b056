/*
 * Sends the master-table update check and reports the outcome through a success/failure callback
 * pair. Unlike the other requests here, Finish accepts any response that is not an error instead
 * of requiring one response type. On failure it attaches Failed before OnFailed, so the caller's
 * OnFailed runs inside the base failure path.
 */
using UnityEngine;
using WebApi;

/// <summary>
/// サーバの状態確認（マスター更新チェック）
/// どのレスポンスにも載る last_master_update で IsMasterDataUpdate が更新される
/// </summary>
public class DRGetServerStateNetworkCtrl : DRNetworkCtrl
{
	private WWWTemplete.MasterTableUpdate template = new WWWTemplete.MasterTableUpdate();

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
		if (json != null && !json.isError())
		{
			SuccessEvent += Success;
			OnSuccess(true, false, false);
		}
		else
		{
			FailedEvent += Failed;
			OnFailed();
		}
	}

	private void Success()
	{
		if ((EventData as DRNetworkEventFailed).OnSuccess != null)
			(EventData as DRNetworkEventFailed).OnSuccess();
	}

	private void Failed()
	{
		if ((EventData as DRNetworkEventFailed).OnFailed != null)
			(EventData as DRNetworkEventFailed).OnFailed();
	}
}
