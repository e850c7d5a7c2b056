/*
 * Drives the game's own network controllers and shop button against a server fixture and checks
 * each result twice: in the client's managers and in the server's rows, read through Scalar. The
 * first test covers a soul exchange whose presents are listed, received into the stone balance,
 * refused a second time, and followed by a mission read. The second test covers a stone purchase
 * through billing, then a unit box expansion paid with those stones. Each test writes the master
 * tables it needs, starts a session, and sends requests through Run and Ctrl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prime31;
using UnityEngine;
using Xunit;
using static DRConstant;
using static SceneObjects;
using static ServerFixture;

/// <summary>
/// The present box, the missions, the stone purchase and the shop exchange, through the game's own controllers against the
/// server stand-in.
/// </summary>
[Collection("engine")]
public class ServerShopTests : IClassFixture<ServerFixture>
{
	/// <summary>
	/// Shared by every test of the class: xUnit builds the fixture once and passes it to each new
	/// instance.
	/// </summary>
	readonly ServerFixture fixture;

	public ServerShopTests(ServerFixture fixture)
	{
		this.fixture = fixture;
		// xUnit constructs the class again for every test, so this reset and the items table below
		// run before each test.
		fixture.ResetClient();
		// Item 7 is the stones reward and item 19 the yell in the first test; item 9 is the unit
		// box that the shop sells in the second.
		fixture.WriteTable("items", "id,name,body,icon_id\n7,'Stone','',1\n9,'Unit box','',1\n19,'Yell','',1\n");
	}

	[Fact]
	public void A_soul_exchange_brings_presents_that_are_listed_and_received_into_the_users_row_and_the_missions_come_from_the_master()
	{
		// exchange reward 4, for no souls: reward set 1, 30 stones and a yell
		fixture.WriteTable("fragment_soul_exchange_rewards", "id,exchange_type,priority,reward_set_id,banner_id,consume_fragment_soul,max_exchange_count," +
			"period_type,period_count\n4,1,1,1,1,0,3,0,1\n");
		fixture.WriteTable("reward_sets", "id,name\n1,'Soul exchange'\n");
		// Reward set 1 holds two rewards, so the exchange brings two presents, each carrying the
		// set's name as its message.
		fixture.WriteTable("rewards", "id,reward_set_id,parent_type,parent_id,amount\n1,1,1001,7,30\n2,1,1001,19,1\n");
		// Mission 1 needs a count of 3; nothing here counts towards it, so its stored value is
		// still 0 at the end.
		fixture.WriteTable("missions", "id,name,term,type,target_id,target_count,reward_set_id,description,next_mission_id\n1,'Clear three',1,1,0,3,1,'',NULL\n");
		Assert.True(fixture.StartSession());
		var economy = DRData.DRDataManager.Instance.EconomyManager;
		Assert.Equal(new[] { "Soul exchange", "Soul exchange" }, ExchangeSouls(4).ConvertAll(p => p.Message));
		// One exchange so far, against a max_exchange_count of 3.
		Assert.Equal(1L, Convert.ToInt64(Scalar("SELECT exchange_count FROM user_fragment_soul_exchange_rewards WHERE fragment_soul_exchange_reward_id = 4")));

		Assert.True(Run(ok => Ctrl<DRGetUserPresentsNetworkCtrl>(ECommunicationType.GetUserPresents).Init(Event(ok))));
		// The two presents are counted apart: the stones in PresentCount, the yell in YellCount.
		Assert.Equal(1, DRTemporaryGameData.Network.PresentCount);
		Assert.Equal(1, DRTemporaryGameData.Network.YellCount);
		// The stones present is picked out by its amount of 30, because the yell's amount is 1.
		long stones = economy.PresentBox.Values.Single(p => p.Reward.Amount == 30).ID;

		DRPutUserPresentReceiveNetworkCtrl.Result result = null;
		var received = new DRNetworkEvent<DRPutUserPresentReceiveNetworkCtrl.Result>();
		// Run succeeds only when ok is called, and only the success handler calls it.
		Assert.True(Run(ok => {
			received.OnSuccess = r => { result = r; ok(); };
			Ctrl<DRPutUserPresentReceiveNetworkCtrl>(ECommunicationType.PutUserPresentsReceive).Init(new List<long> { stones }, received);
		}));
		Assert.Equal(30, result.Rewards.Single().Amount);
		Assert.Equal(30, economy.MagicStones);
		// Receiving removes the present from the client's box, while the yell stays behind.
		Assert.Null(economy.GetPresent(stones, false));
		Assert.Equal(0, DRTemporaryGameData.Network.PresentCount);
		Assert.Equal(1, DRTemporaryGameData.Network.YellCount);

		// a present that the box no longer holds is refused: no success, the stones stay
		Assert.False(Run(ok => {
			// The same event object is reused; only its handler changes, so success would still
			// end Run.
			received.OnSuccess = r => ok();
			Ctrl<DRPutUserPresentReceiveNetworkCtrl>(ECommunicationType.PutUserPresentsReceive).Init(new List<long> { stones }, received);
		}));
		Assert.Equal(30, economy.MagicStones);

		Assert.True(Run(ok => Ctrl<DRGetUserMissionNetworkCtrl>(ECommunicationType.GetUserMission).Init(Event(ok))));
		// 0 because no quest was cleared.
		Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT value FROM user_missions WHERE mission_id = 1")));
	}

	[Fact]
	public void Stones_bought_through_the_billing_pay_for_a_unit_expansion_in_the_shop()
	{
		// Item 1 costs 120 by consume_type 1 under product stones.10; item 2 costs 4 by
		// consume_type 2, which the end of the test shows is paid in stones.
		fixture.WriteTable("shop_items", "id,shop_id,platform_type,name,display_type,consume_type,consume_amount,product_id,priority\n" +
			"1,1,'android','10 stones',0,1,120,'stones.10',1\n2,2,'android','10 units',0,2,4,'units.10',1\n");
		fixture.WriteTable("shop_item_sets", "id,shop_item_id,item_id,amount\n1,1,7,10\n2,2,9,10\n");
		Assert.True(fixture.StartSession());
		var economy = DRData.DRDataManager.Instance.EconomyManager;

		// the shop's purchase button: the billing stand-in lets only this queued purchase through
		GoogleIAB.QueuePurchaseForTest(new GooglePurchase { productId = "stones.10", signature = "signature", originalJson = "{\"productId\":\"stones.10\"}" });
		bool bought = false;
		var purchase = new DRNetworkEventPurchase();
		purchase.OnSuccess = () => bought = true;
		// The Android product list's first entry is shop item 1, whose set gives 10 of item 7.
		Ctrl<DRPostMagicStonePurchaseNetworkCtrl>(ECommunicationType.PostMagicStonePurchase).Init(economy.ShopPaidCurrency.ProductListDict[DRData.EPlatformType.Android][0], purchase);
		// the receipt goes last: its acceptance ends the purchase (PaymentController.transaction_notify_getPoint_success)
		EngineHost.Run(3000, () => PlayerPrefs.GetInt("drif_transaction_status") == 82);
		Assert.True(bought);
		// Status 82 is checked again, since the wait above also ends when its limit runs out.
		Assert.Equal(82, PlayerPrefs.GetInt("drif_transaction_status"));
		// the receipt's reply brings the stones
		Assert.Equal(10, economy.MagicStones);
		// Stones bought this way count as paid stones as well as in the total.
		Assert.Equal(10, economy.PaidMagicStones);

		// the shop's unit box button, the player answering yes on its pop-up: 4 stones for 10 more units
		DRPopUpUIManager popUps = CommonUI();
		GameObject shop = new GameObject("MagicStoneShopScene");
		DRBootPurchaseUnitButton button = Add<DRBootPurchaseUnitButton>(shop, "UnitBoxButton");
		button.RefButton = button.gameObject.AddComponent<UIButton>();
		button.RefIconSprite = Add<UISprite>(button.gameObject, "Icon");
		button.RefLabel = Add<UILabel>(button.gameObject, "Label");
		// Sends OnStartScene to the button as a scene start would; DontRequireReceiver lets
		// objects without that method pass silently.
		shop.BroadcastMessage("OnStartScene", SendMessageOptions.DontRequireReceiver);
		// Writes the named member on the button, setting the pop-up's answer to Yes before the
		// close handler reads it.
		Set(button, "PushButtonYesNo", DRBootPurchaseButtonBase.EMSPopUpPushButtonYesNo.Yes);
		button.OnPurchasePopUpClose();
		EngineHost.Run(3000, () => popUps.IsCreatedSystemPopUp());
		// the success pop-up reads the box size when it opens
		Assert.True(popUps.IsCreatedSystemPopUp());
		// 100 plus the 10 units of item set 2 gives 110.
		Assert.Equal(110, DRData.DRDataManager.Instance.UnitManager.UnitCountMyMax);
		// 10 bought stones minus the unit box's cost of 4 leaves 6, all of them paid.
		Assert.Equal(6, economy.MagicStones);
		Assert.Equal(6, economy.PaidMagicStones);
	}
}
