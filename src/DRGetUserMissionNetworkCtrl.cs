/*
 * Fetches the player's mission progress and replaces the local missions with the server's list.
 * When IsMasterDataUpdate is set, Init fails at once with FailMode.MasterUpdate and sends no
 * request. Otherwise Finish requires a GetUserMission response. Success then resets the missions
 * through EconomyManager and calls the caller's OnSuccess without a null check.
 */
using UnityEngine;
using DRData;
using WebApi;

/// <summary>
/// ミッションの達成状況を取得する
/// </summary>
public class DRGetUserMissionNetworkCtrl : DRNetworkCtrl
{
	private WWWTemplete.UserMission template = new WWWTemplete.UserMission();

	public void Init(DRNetworkEventDefault eventData)
	{
		EventData = eventData;

		if (IsMasterDataUpdate)
		{
			OnFailed(FailMode.MasterUpdate);
		}
		else
		{
			StartCommunication();
		}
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
		if (json != null && json.isOk<GetUserMission>())
		{
			SuccessEvent += Success;
			OnSuccess(true, true, true);
		}
		else
		{
			OnFailed();
		}
	}

	private void Success()
	{
		GetUserMission resp = json as GetUserMission;

		// ミッションの状況はサーバのもので置き換える
		DRDataManager.Instance.EconomyManager.ResetUserMissions(resp.user_missions);

		(EventData as DRNetworkEventDefault).OnSuccess();
	}
}
