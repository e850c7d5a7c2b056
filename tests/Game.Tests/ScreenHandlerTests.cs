using System;
using System.Collections.Generic;
using DRData;
using UnityEngine;
using Xunit;
using static SceneObjects;
using static ServerFixture;

/// <summary>
/// Screens' handlers, each run as its screen calls it, on objects made as the scene holds them, after the start's session
/// with the server stand-in: the notice pop-up's list, the main quest category scene's list and a refused stone purchase.
/// </summary>
[Collection("engine")]
public class ScreenHandlerTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture fixture;

	public ScreenHandlerTests(ServerFixture fixture)
	{
		this.fixture = fixture;
		fixture.ResetClient();
	}

	[Fact]
	public void The_notice_pop_up_lists_the_notices_of_now_for_this_device_newest_first()
	{
		fixture.WriteTable("messages", "id,description,start_at,end_at,platform_type\n" +
			"1,'Old news',  '2020/01/01 00:00:00','2099/01/01 00:00:00','all'\n" +
			"2,'Ended',     '2020/01/01 00:00:00','2020/02/01 00:00:00','all'\n" +
			"3,'iOS only',  '2021/01/01 00:00:00','2099/01/01 00:00:00','ios'\n" +
			"4,'Fresh\\nnews','2022/01/01 00:00:00','2099/01/01 00:00:00','android'\n");
		Assert.True(fixture.StartSession());

		DRServerTime.Time = new DateTime(2026, 1, 1);
		CommonUI();
		GameObject entry = EngineHost.CreateAsset("NoticeData");
		DRNoticeData notice = entry.AddComponent<DRNoticeData>();
		notice.RefDateLabel = Add<UILabel>(entry, "Date");
		notice.RefMessageLabel = Add<UILabel>(entry, "Message");
		notice.RefMessageLabelTransform = notice.RefMessageLabel.transform;
		notice.RefUnderLineTransform = Add<UISprite>(entry, "UnderLine").transform;
		PathologicalGames.SpawnPool pool = Add<PathologicalGames.SpawnPool>(null, "NoticeDataPool");

		DRNoticePopUpWindow window = Add<DRNoticePopUpWindow>(null, "NoticePopUp");
		window.NoticeData = entry.transform;
		window.NoticeLabelListTransform = pool.transform;
		EngineHost.Run(30, () => pool.transform.childCount > 0);

		DRNoticeData[] shown = pool.GetComponentsInChildren<DRNoticeData>();
		Assert.Equal(new[] { "Fresh\nnews", "Old news" }, Array.ConvertAll(shown, n => n.RefMessageLabel.text));
		Assert.Equal("2022/01/01", shown[0].RefDateLabel.text);
		Assert.Equal(window.StartHeight, shown[0].transform.localPosition.y);
		Assert.Equal(window.StartHeight + shown[0].GetNoticeDataHeight(), shown[1].transform.localPosition.y);

		window.OnCloseButtonClick();
		Assert.All(shown, n => Assert.False(n.gameObject.activeSelf));
	}

	[Fact]
	public void The_main_quest_category_scene_lists_the_main_categories_that_have_a_quest_open()
	{
		// quest 101 (ServerFixture) in the Forest and one in each other category, Ruins 1 after Cave 1
		fixture.WriteTable("quest_categories", "id,name,kind,order_number\n1,'Forest',1,1\n2,'Cave',1,2\n3,'Ruins',1,3\n4,'Friends',4,4\n");
		fixture.WriteTable("quest_groups", "id,quest_category_id,order_number,name,kind,trademark\n" +
			"11,1,1,'Forest',1,3\n20,2,1,'Cave',1,1\n30,3,1,'Ruins',1,1\n40,4,1,'Friends',4,1\n");
		fixture.WriteTable("quests", "id,name,quest_group_id,order_number,difficulty,consumption_stamina,wave_count,map_x,map_y,bg_id,previous_quest_id\n" +
			"101,'Forest 1',11,1,1,3,1,0,0,1,NULL\n201,'Cave 1',20,1,1,3,1,0,0,1,NULL\n301,'Ruins 1',30,1,1,3,1,0,0,1,201\n401,'Friends 1',40,1,1,3,1,0,0,1,NULL\n");
		// the user's open quests: the Forest's and the Cave's, whose quests follow none
		Assert.True(fixture.NewUser("categories"));

		// The row prefab of the list and the scene's list objects.
		GameObject row = EngineHost.CreateAsset("QuestCategoryData");
		DRQuestCategoryDataWindow window = row.AddComponent<DRQuestCategoryDataWindow>();
		DRQuestDataSpecialMover mover = row.AddComponent<DRQuestDataSpecialMover>();
		mover.RefQuestDataWindow = window;
		Set(window, "RefTweenPos", row.AddComponent<TweenPosition>());
		Set(window, "RefSceneChanger", row.AddComponent<DRSceneChange>());
		Set(window, "RefSpecialMover", mover);
		Set(window, "RefQuestHeadNameLabel", Add<UILabel>(row, "Head"));
		Set(window, "RefQuestNameLabel", Add<UILabel>(row, "Name"));

		GameObject scene = new GameObject("MainQuestCategoryScene");
		DRQuestCategoryDataManager list = Add<DRQuestCategoryDataManager>(scene, "QuestList");
		list.RefQuestListType = DRQuestDataListManagerBase.QuestDataListType.QuestCategory;
		list.RefQuestDataObj = row;
		list.RefScrollData = Add<UIScrollBar>(scene, "ScrollBar");
		list.RefSlideFadeUIData = Add<DRUIMoveSceneStart>(scene, "SlideFade");
		list.RefQuestPanel = Add<UIPanel>(scene, "QuestPanel");
		list.RefScrollView = list.RefQuestPanel.gameObject.AddComponent<UIScrollView>();
		list.PoolName = "QuestCategoryDataPool";
		PathologicalGames.SpawnPool pool = Add<PathologicalGames.SpawnPool>(list.RefQuestPanel.gameObject, list.PoolName);
		EngineHost.Step();

		// DRSceneTransCtrl broadcasts this to the loaded scene.
		scene.BroadcastMessage("OnStartScene", SendMessageOptions.DontRequireReceiver);

		// Each row shows its category's name (first letter apart), the last category at the top.
		List<string> shown = new List<string>();
		foreach (DRQuestCategoryDataWindow entry in pool.GetComponentsInChildren<DRQuestCategoryDataWindow>())
		{
			UILabel[] name = entry.GetComponentsInChildren<UILabel>();
			shown.Add(name[0].text + name[1].text + "@" + entry.transform.localPosition.y);
		}
		Assert.Equal(new[] { "Cave@255", "Forest@133" }, shown.ToArray());
	}

	[Fact]
	public void A_refused_purchase_shows_its_failure_and_ends()
	{
		fixture.WriteTable("shop_items", "id,shop_id,platform_type,name,display_type,consume_type,consume_amount,product_id,priority\n" +
			"7,1,'android','50 stones',0,1,120,'stone.7',1\n");
		fixture.WriteTable("shop_item_sets", "id,shop_item_id,item_id,amount\n1,7,7,50\n");
		Assert.True(fixture.StartSession());

		// The stone shop's entry for the product: its buy button, then yes on the confirm pop-up; billing refuses.
		DRPopUpUIManager popUps = CommonUI();
		DRBootPurchaseMagicStoneButton button = Add<DRBootPurchaseMagicStoneButton>(null, "MagicStoneButton");
		button.MagicStoneLabel = Add<UILabel>(button.gameObject, "Name");
		button.MagicStoneNumLabel = Add<UILabel>(button.gameObject, "Amount");
		button.ValueLabel = Add<UILabel>(button.gameObject, "Value");
		Set(button, "ShopProductData", DRDataManager.Instance.EconomyManager.ShopPaidCurrency.ProductListDict[EPlatformType.Android][0]);
		button.OnClickPurchaseButton();
		popUps.RefPopupRootCommunication.GetComponentInChildren<DRCommonPopUpMessageBox>().RefButton1.gameObject.SendMessage("OnClick");
		Func<DRCommonErrorPopUpWindow> failure = () => popUps.RefPopupRootCommunication.GetComponentInChildren<DRCommonErrorPopUpWindow>();
		Func<DRPostMagicStonePurchaseNetworkCtrl> purchase = () => UnityEngine.Object.FindObjectOfType<DRPostMagicStonePurchaseNetworkCtrl>();
		EngineHost.Run(600, () => failure() != null && purchase() == null);

		// The failure is shown and the purchase has ended: its communication stopped (freeing its lock), so the next one may start.
		Assert.Equal("Communication_Purchase_Failed", failure().RefErrorMessageLabel.text.Split('\n')[0]);
		Assert.Null(purchase());
	}
}
