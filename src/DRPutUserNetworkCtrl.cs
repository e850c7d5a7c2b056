/*
 * Registers or changes the user name. Init stores the name and sends it at once with no master
 * data check, and a retry resends the same name. On an OK response the returned player record
 * replaces the stored one before the caller's callback runs; currency parameters are not reset
 * here.
 */
using UnityEngine;
using DRData;
using WebApi;

/// <summary>
/// ユーザ名の登録・変更
/// </summary>
public class DRPutUserNetworkCtrl : DRNetworkCtrl
{
	private WWWTemplete.PutUser template = new WWWTemplete.PutUser();

	private string Name;

	public void Init(string name, DRNetworkEventDefault eventData)
	{
		Name = name;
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
		return template.GetWWW(Name);
	}

	protected override HttpResponse DeserializeJSON(WWW www)
	{
		return template.DeserializeJSON(www);
	}

	protected override void Finish()
	{
		if (json != null && json.isOk<WebApi.PutUser>())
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
		WebApi.PutUser resp = json as WebApi.PutUser;

		// 名前が変わったユーザレコードで置き換える
		DRDataManager.Instance.UserManager.ReplacePlayerRecord(resp.user);

		(EventData as DRNetworkEventDefault).OnSuccess();
	}
}
