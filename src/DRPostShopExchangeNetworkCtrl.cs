/*
 * Runs a shop exchange as two requests on one command. The first request begins the exchange and
 * returns a transaction ID; Finish stores it, sets IsBegun and starts a second request that
 * completes the exchange with that ID. GetWWW and DeserializeJSON pick the begin or complete
 * template from IsBegun, so Retry resends whichever step was last attempted. After completion,
 * Success reloads user, unit, friend-limit, currency and party data before calling OnSuccess.
 */
using UnityEngine;
using System.Collections;
using DRData;
using WebApi;

/// <summary>
/// 魔法石でショップの商品（ユニット・装備・フレンド・パーティの枠拡張）と交換する
/// 交換開始でトランザクションIDを受け取り、それを使って交換を完了させる
/// </summary>
public class DRPostShopExchangeNetworkCtrl : DRNetworkCtrl
{
	private WWWTemplete.ShopBegin beginTemplate = new WWWTemplete.ShopBegin();
	private WWWTemplete.ShopComplete completeTemplate = new WWWTemplete.ShopComplete();

	private long ShopItemID;
	private int Amount;

	/// <summary>
	/// 交換開始で受け取ったトランザクションID（完了で送る）
	/// </summary>
	private long TransactionID;

	/// <summary>
	/// 交換開始が済んでいるか（済んでいれば完了を送る）
	/// </summary>
	private bool IsBegun;

	public void Init(long shopItemId, int amount, DRNetworkEventDefault eventData)
	{
		ShopItemID = shopItemId;
		Amount = amount;
		EventData = eventData;
		// Resetting IsBegun makes each Init start with the begin step.
		IsBegun = false;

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
		return IsBegun ? completeTemplate.GetWWW(TransactionID) : beginTemplate.GetWWW(ShopItemID, Amount);
	}

	protected override HttpResponse DeserializeJSON(WWW www)
	{
		return IsBegun ? completeTemplate.DeserializeJSON(www) : beginTemplate.DeserializeJSON(www);
	}

	protected override void Finish()
	{
		if (json != null && json.isOk<PostShopExchangeBegin>())
		{
			// 交換開始できたので完了を送る
			TransactionID = (json as PostShopExchangeBegin).transaction_id;
			IsBegun = true;
			StartCommunication();
		}
		else if (json != null && json.isOk<PutShopExchangeComplete>())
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
		PutShopExchangeComplete resp = json as PutShopExchangeComplete;

		// 魔法石が減り、枠が増えたユーザレコードで置き換える
		DRDataManager.Instance.UserManager.ReplacePlayerRecord(resp.users);
		// Unit data, the friend limit and the currency values are all re-read after the user
		// record is replaced.
		DRDataManager.Instance.UnitManager.InitializeFromDBUser();
		DRDataManager.Instance.UserManager.ResetFriendMyMax();
		DRDataManager.Instance.EconomyManager.ResetCurrencyParameters();

		// パーティ枠の拡張では増えたパーティが返る（今のパーティは消さない）
		DRDataManager.Instance.UnitManager.UpdateParties(resp.user_parties, resp.user_party_units, resp.user_support_slot_units, false);

		(EventData as DRNetworkEventDefault).OnSuccess();
	}
}
