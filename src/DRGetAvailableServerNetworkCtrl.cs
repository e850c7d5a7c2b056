/*
 * Asks which API, resource and master hosts to use and switches WWWTemplete to them. Init takes a
 * force-success flag, a callback pair and a timeout that TimeoutDiration returns. Finish has three
 * outcomes. A valid response runs Success. A failure with IsForceSuccess calls the caller's
 * OnFailed directly and stops communication, skipping the base failure path. Any other failure
 * goes through OnFailed with Failed attached.
 */
using UnityEngine;
using WebApi;

/// <summary>
/// 接続先のサーバ（API・リソース・マスター）を取得して切り替える
/// </summary>
public class DRGetAvailableServerNetworkCtrl : DRNetworkCtrl
{
	private WWWTemplete.AvailableServer template = new WWWTemplete.AvailableServer();

	/// <summary>
	/// 失敗しても呼び出し元で成功として扱うのでダイアログを出さない
	/// </summary>
	private bool IsForceSuccess;

	/// <summary>
	/// タイムアウト時間
	/// </summary>
	private float DisconnectTime;

	/// <summary>
	/// Returns the timeout passed to Init. Before Init it is 0.
	/// </summary>
	protected override float? TimeoutDiration { get { return DisconnectTime; } }

	/// <summary>
	/// コマンドの初期化
	/// </summary>
	public void Init(bool isForceSuccess, DRNetworkEventFailed eventData, float disconnectTime)
	{
		IsForceSuccess = isForceSuccess;
		EventData = eventData;
		DisconnectTime = disconnectTime;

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
		if (json != null && json.isOk<GetAvailableServer>())
		{
			SuccessEvent += Success;
			OnSuccess(true, false, false);
		}
		else if (IsForceSuccess)
		{
			// 呼び出し元が成功として進めるのでダイアログは出さずに終わる
			Failed();
			DRCommunicationManager.StopCommunication(this);
		}
		else
		{
			FailedEvent += Failed;
			OnFailed();
		}
	}

	/// <summary>
	/// 受け取った接続先に切り替える
	/// </summary>
	private void Success()
	{
		GetAvailableServer resp = json as GetAvailableServer;
		// All three hosts are switched before the callback, so the caller continues with the new
		// hosts.
		WWWTemplete.ChangeServer(resp.endpoint_app_host);
		WWWTemplete.ChangeResourceServer(resp.endpoint_resource_host);
		WWWTemplete.ChangeMasterServer(resp.endpoint_masters_host);

		if ((EventData as DRNetworkEventFailed).OnSuccess != null)
			(EventData as DRNetworkEventFailed).OnSuccess();
	}

	private void Failed()
	{
		if ((EventData as DRNetworkEventFailed).OnFailed != null)
			(EventData as DRNetworkEventFailed).OnFailed();
	}
}
