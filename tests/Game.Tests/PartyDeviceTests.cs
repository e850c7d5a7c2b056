using System.Collections.Generic;
using System.Linq;
using DRData;
using UnityEngine;
using Xunit;
using static DRConstant;
using static ServerFixture;
using static SceneObjects;

/// <summary>
/// What the device keeps of the party edit and the push option, each through the game's own screen or
/// controller against the server stand-in.
/// </summary>
[Collection("engine")]
public class PartyDeviceTests : IClassFixture<ServerFixture>
{
	/// <summary>
	/// Shared by all tests of the class; xUnit builds a new class instance per test, so the
	/// constructor's tables are written again before each one.
	/// </summary>
	readonly ServerFixture server;

	public PartyDeviceTests(ServerFixture server)
	{
		this.server = server;
		// A single option row; the push test later reads the stored push notification setting back
		// from the server.
		server.WriteTable("options", "id,name\n1,'Push'\n");
		// a new user's party of two (the initial units of group Fire); the units cost 3, so that three fit in a new user's party cost (10)
		server.WriteTable("initial_units", "id,unit_id,trademark\n1,1001,1\n2,13,1\n");
		// Both unit rows carry the same stats, cost and growth types and differ only in id and
		// base_unit_id.
		server.WriteTable("units", "id,base_unit_id,over_rank,max_level,hp,attack,recovery_capacity,cost,growth_up_exp_type,growth_up_hp_type,growth_up_attack_type," +
			"growth_up_recovery_capacity_type,price,price_plus,growth_up_price_type,composition_exp,growth_up_composition_gold_type,growth_up_composition_exp_type," +
			"over_max_level_wildcard\n1001,1001,0,50,100,10,10,3,1,1,1,1,100,0,1,10,1,1,0\n13,3,0,50,100,10,10,3,1,1,1,1,100,0,1,10,1,1,0\n");
	}

	/// <summary>A unit card's objects (DRSelectableUnitIconBase.UnitData): its icon, labels, frame and the button with its two
	/// messages.</summary>
	static DRSelectableUnitIconBase.CardUnitData CardObjects(GameObject card)
	{
		// The button gets two UIButtonMessage components, one for each message the card sends.
		GameObject button = Child(card, "Button");
		button.AddComponent<UIButtonMessage>();
		button.AddComponent<UIButtonMessage>();
		// The frame is reached through its TweenAlpha's own object, so the frame object holds the
		// tween.
		return new DRSelectableUnitIconBase.CardUnitData { NoCardDataObj = Child(card, "NoCard"), UnitIconTexture = Add<UITexture>(card, "Icon"),
			UnitDataLabel = Add<UILabel>(card, "Level"), UnitSkillLevelLabel = Add<UILabel>(card, "SkillLevel"), UnitSelectButtonObj = button,
			UnitSelectFrameObj = Add<TweenAlpha>(card, "Frame").gameObject, QuestionIconObj = Child(card, "Question") };
	}

	/// <summary>A sort button with its closed window and labels.</summary>
	static DRSortButtonManager SortButton(GameObject root, string name)
	{
		DRSortButtonManager sort = Add<DRSortButtonManager>(root, name);
		sort.RefSortWindow = Add<DRSortPopUpWindow>(sort.gameObject, "SortWindow");
		// Inactive from the start, as a closed window is in the scene.
		sort.RefSortWindow.gameObject.SetActive(false);
		sort.RefSortTitleLabel = Add<UILabel>(sort.gameObject, "Title");
		sort.RefSortTypeLabel = Add<UILabel>(sort.gameObject, "Type");
		sort.RefSortOrderLabel = Add<UILabel>(sort.gameObject, "Order");
		sort.RefSortTitleTweenAlpha = sort.RefSortTitleLabel.gameObject.AddComponent<TweenAlpha>();
		sort.RefUIButton = sort.gameObject.AddComponent<UIButton>();
		// The collider lets the button take hits.
		sort.gameObject.AddComponent<BoxCollider2D>();
		sort.RefBackgroundSprite = Add<UISprite>(sort.gameObject, "Background");
		return sort;
	}

	/// <summary>A scroll list: its view (moving as given) with the scroll bar and the wrap content that lays its rows out.</summary>
	static DRScrollListData ScrollList(GameObject root, string name, UIScrollView.Movement movement)
	{
		UIScrollView view = Add<UIScrollView>(root, name);
		// An NGUI scroll view moves the panel on its own object, so the panel must sit beside it.
		view.gameObject.AddComponent<UIPanel>();
		view.movement = movement;
		var list = new DRScrollListData { ListScrollView = view, ListScrollBar = Add<UIScrollBar>(view.gameObject, "ScrollBar"),
			WrapContent = Add<UIWrapContent>(view.gameObject, "Grid"), DammyElementWidget = Add<UIWidget>(view.gameObject, "Dummy") };
		// The bar's two widgets are made before the bar is attached to the view.
		list.ListScrollBar.backgroundWidget = Add<UISprite>(list.ListScrollBar.gameObject, "Background");
		list.ListScrollBar.foregroundWidget = Add<UISprite>(list.ListScrollBar.gameObject, "Foreground");
		view.verticalScrollBar = list.ListScrollBar;
		return list;
	}

	/// <summary>The unit select scene's objects as its start (DRFormationDataListManager, DRSelectPartyListManager) and a party
	/// edit read them: the list manager with its tabs, slide, closed equipment list and back button to the formation; the unit select
	/// with its sort button, the five unit lists and the card row (five cards) that the party unit list copies; the banner's party
	/// page of five unit places with the closed support menu and navi window.</summary>
	static DRUnitSelectUIManager UnitSelect(GameObject root)
	{
		// the common UI's tweens that the cards' labels and icons follow
		foreach (string tween in new[] { "RefUnitDataSyncTweenAlpha", "RefUnitSetIconSyncTweenAlpha", "RefNewIconLowSpeedSyncTweenAlpha" })
		{
			// Set writes the named field on the existing Inst, so CommonUI, which creates the
			// global calculate manager, must run before this, as OpenPartyEdit does.
			Set(DRGlobalCalculateManager.Inst, tween, Add<TweenAlpha>(DRGlobalCalculateManager.Inst.gameObject, tween));
		}
		DRFormationDataListManager listManager = Add<DRFormationDataListManager>(root, "FormationDataList");
		DRFormationListTabManager tabs = Add<DRFormationListTabManager>(root, "Tabs");
		DRUIMoveSceneStart slide = Add<DRUIMoveSceneStart>(root, "Slide");
		DREquipmentListManager equipment = Add<DREquipmentListManager>(root, "EquipmentList");
		// The equipment list gets its own sort button, separate from the unit select's.
		equipment.RefSortButtonManager = SortButton(root, "EquipmentSort");
		Set(equipment, "RefListTabManager", tabs);
		Set(equipment, "RefPossessionEquipmentListObj", Child(root, "PossessionEquipment"));
		Set(equipment, "RefSaleEquipmentListObj", Child(root, "SaleEquipment"));
		Set(equipment, "RefPossessionEquipmentListData", ScrollList(root, "PossessionEquipmentList", UIScrollView.Movement.Vertical));
		Set(equipment, "RefSaleEquipmentListData", ScrollList(root, "SaleEquipmentList", UIScrollView.Movement.Vertical));
		DRSelectedEquipmentDataBanner equipmentBanner = Add<DRSelectedEquipmentDataBanner>(root, "EquipmentBanner");
		equipmentBanner.RefSaleEquipmentDataBannerData = new DRSelectedEquipmentDataBanner.SaleEquipmentDataBannerData { SaleOptionObj = Child(root, "EquipmentSale") };
		equipmentBanner.NaviWindow = new DRSelectedEquipmentDataBanner.NaviWindowData { NaviWindowDataObj = Child(root, "EquipmentNavi") };
		Set(equipment, "RefSelectedEquipmentDataBanner", equipmentBanner);

		DRUnitSelectUIManager screen = Add<DRUnitSelectUIManager>(root, "UnitSelectUI");
		foreach (string obj in new[] { "RefOptionDarkObj", "RefCostUIObj", "RefFormationButtonsObj", "RefNormalUnitListObj", "RefSelectUnitListObj",
			"RefPartyUnitListObj", "RefEquipmentUnitListObj", "RefPossessionUnitListObj" })
		{
			// Each named reference is a bare child object named after its field.
			Set(screen, obj, Child(root, obj));
		}
		screen.RefTitleLabel = Add<UILabel>(root, "Title");
		screen.RefSlideFadeUIData = slide;
		screen.RefListTabManager = tabs;
		screen.RefSortButtonManager = SortButton(root, "SortButton");
		// The sort window data shares the screen's sort button manager.
		screen.RefSortWindowData = new DRUnitSelectUIManager.SortData { SortButtonManager = screen.RefSortButtonManager };
		// One scene change object serves both the screen and the list manager's back button.
		screen.RefSceneChange = Add<DRSceneChange>(root, "Back");
		foreach (string list in new[] { "RefNormalUnitListData", "RefSelectUnitListData", "RefPartyUnitListData", "RefEquipmentUnitListData", "RefPossessionUnitListData" })
		{
			Set(screen, list, ScrollList(root, list, UIScrollView.Movement.Vertical));
		}
		// A saved asset, not a scene object, so the cards shown in the lists are copies of these
		// five; the first test finds them under the party list's wrap content.
		screen.RefUnitIconGroupData = EngineHost.CreateAsset("UnitIconGroup").AddComponent<DRUnitIconGroupData>();
		for (int i = 0; i < 5; i++)
		{
			DRSelectUnitData card = Add<DRSelectUnitData>(screen.RefUnitIconGroupData.gameObject, "Card" + i);
			Set(card, "UnitData", CardObjects(card.gameObject));
			Set(card, "OptionUnitData", new DRSelectUnitData.OptionCardUnitData { RarityIconSprite = Add<UISprite>(card.gameObject, "Rarity"),
				RarityLabel = Add<UILabel>(card.gameObject, "RarityValue"), CostLabel = Add<UILabel>(card.gameObject, "Cost"),
				CostBackgroundObj = Child(card.gameObject, "CostBackground"), CostOverIconSprite = Add<UISprite>(card.gameObject, "CostOver") });
			// The card is added to the group's list, which the lists copy from.
			screen.RefUnitIconGroupData.RefUnitIconList.Add(card);
		}

		// the banner: the party page of five places under the party list object, the closed support unit menu and navi window
		screen.SelectedUnitDataBanner = Add<DRSelectedUnitDataBanner>(root, "Banner");
		GameObject partyListObj = Child(screen.SelectedUnitDataBanner.gameObject, "PartyList");
		// The party list manager sits under the banner's party list object, the one the tests
		// search for the page.
		DRSelectPartyListManager partyList = Add<DRSelectPartyListManager>(partyListObj, "PartyListManager");
		screen.SelectedUnitDataBanner.SoloPartyBanner = new DRSelectedUnitDataBanner.SoloPartyBannerData { PartyListObj = partyListObj, SelectPartyListManager = partyList };
		screen.SelectedUnitDataBanner.SyntheticMaterialBanner = new DRSelectedUnitDataBanner.SyntheticMaterialBannerData { OptionObj = Child(root, "Synthetic") };
		screen.SelectedUnitDataBanner.SaleBanner = new DRSelectedUnitDataBanner.SaleBannerData { OptionObj = Child(root, "Sale") };
		screen.SelectedUnitDataBanner.SelectSupportUnitMenu = new DRSelectedUnitDataBanner.SelectSupportUnitMenuData { SelectUnitMenuObj = Child(root, "SupportMenu") };
		screen.SelectedUnitDataBanner.NaviWindow = new DRSelectedUnitDataBanner.NaviWindowData { NaviWindowDataObj = Child(root, "Navi") };
		partyList.RefCostValueLabel = Add<UILabel>(partyListObj, "Cost");
		partyList.RefUnitSelectUIManager = screen;
		partyList.RefSortButtonManager = screen.RefSortButtonManager;
		// The party pages scroll horizontally, unlike the vertical unit lists.
		DRScrollListData pages = ScrollList(partyListObj, "Pages", UIScrollView.Movement.Horizontal);
		Set(partyList, "RefScrollListData", pages);
		Set(partyList, "RefPartyListObj", pages.ListScrollView.gameObject);
		Set(partyList, "RefUICenterOfChild", pages.WrapContent.gameObject.AddComponent<UICenterOnChild>());
		// The page dot is a saved asset with a sprite.
		Set(partyList, "RefDotIconObj", EngineHost.CreateAsset("PageDot").AddComponent<UISprite>().gameObject);
		Add<PathologicalGames.SpawnPool>(root, "UIDataPool");
		Set(partyList, "RefDotIconParentTransform", Child(partyListObj, "Dots").transform);
		foreach (string tween in new[] { "RefLeftButtonArrowTweenPosition", "RefRightButtonArrowTweenPosition", "RefSlideMoveTweenPosition" })
		{
			Set(partyList, tween, Add<TweenPosition>(partyListObj, tween));
		}
		foreach (string button in new[] { "RefPartyDissolveButtonObj", "RefSupportDissolveButtonObj", "RefAutoSupportFormationButtonObj" })
		{
			Set(partyList, button, Child(partyListObj, button));
		}
		// The only party page; the tests find it with GetComponentInChildren under the party list
		// object.
		DRSelectPartyListData page = Add<DRSelectPartyListData>(pages.WrapContent.gameObject, "Party");
		page.RefPartyOrderLabel = Add<UILabel>(page.gameObject, "Order");
		Set(page, "RefPartyLeaderIconSprite", Add<UISprite>(page.gameObject, "Leader"));
		page.RefSortieData = new DRSelectPartyListData.SortieData();
		// Five places, filled left to right; index 2 is the empty third place of a new user's
		// party of two.
		for (int i = 0; i < 5; i++)
		{
			DRSelectPartyUnitData place = Add<DRSelectPartyUnitData>(page.gameObject, "Unit" + i);
			Set(place, "UnitData", CardObjects(place.gameObject));
			// Each place points back to its page, whose list the tests read through
			// GetSoloPartyUnitDataList.
			place.SelectPartyListData = page;
			place.RefCostLabel = Add<UILabel>(place.gameObject, "Cost");
			place.RefCostOverIconObj = Child(place.gameObject, "CostOver");
			place.RefRarityIconSprite = Add<UISprite>(place.gameObject, "Rarity");
			place.RefRarityLabel = Add<UILabel>(place.gameObject, "RarityValue");
			place.RefEmptyLabelSprite = Add<UISprite>(place.gameObject, "Empty");
			place.RefCollider = place.gameObject.AddComponent<BoxCollider2D>();
			page.RefPartyUnitDataList.Add(place.gameObject);
			// The support count button and label at index i belong to place i.
			page.RefSupportUnitNumDataList.Add(new DRSelectPartyListData.SupportUnitNumData { SupportUnitNumButtonObj = Child(page.gameObject, "Supports" + i),
				SupportUnitNumLabel = Add<UILabel>(page.gameObject, "SupportCount" + i) });
		}
		Set(partyList, "RefPartyList", new List<DRSelectPartyListData> { page });

		// The list manager gets the same tabs, slide, back button and screen, so its back button
		// click leaves through these objects.
		Set(listManager, "RefListTabManager", tabs);
		Set(listManager, "RefSlideFadeUIData", slide);
		Set(listManager, "RefSceneChange", screen.RefSceneChange);
		Set(listManager, "RefUnitSelectManager", screen);
		Set(listManager, "RefEquipmentListManager", equipment);
		return screen;
	}

	[Fact]
	public void A_party_edited_in_the_unit_select_is_sent_when_the_user_leaves_it_and_is_the_party_after_a_restart()
	{
		// Messages of logged exceptions, so failures inside engine callbacks, which would not
		// reach the test otherwise, fail it at the end.
		var exceptions = new List<string>();
		Application.RegisterLogCallback((message, stack, type) => { if (type == LogType.Exception) exceptions.Add(message); });
		DRDataParty party;
		DRDataPlayerUnitInstance drawn;
		try
		{
			DRUnitSelectUIManager screen = OpenPartyEdit("party-edit");
			party = DRDataManager.Instance.UnitManager.PlayerMainParty;
			// A new user's main party holds the two initial units.
			Assert.Equal(2, party.PlayerUnitList.Count);
			// Single requires exactly one owned unit outside the party and throws on none or
			// several.
			drawn = DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Values.Single(unit => !party.PlayerUnitList.Contains(unit));

			// a tap on the party page's empty third place, then the drawn unit's card in the list (copied from the card group prefab,
			// tapped through its own button) and the third place, which takes it
			DRSelectPartyListData page = screen.SelectedUnitDataBanner.SoloPartyBanner.PartyListObj.GetComponentInChildren<DRSelectPartyListData>();
			DRSelectPartyUnitData third = page.RefPartyUnitDataList[2].GetComponent<DRSelectPartyUnitData>();
			third.OnUnitSelectButtonClick();
			DRSelectUnitData card = screen.RefPartyUnitListData.WrapContent.GetComponentsInChildren<DRSelectUnitData>().Single(c => c.GetUnitData() == drawn);
			// SendMessage calls OnClick on every component of the button object, so both of its
			// UIButtonMessage components receive it.
			card.transform.FindChild("Button").gameObject.SendMessage("OnClick");
			third.OnUnitSelectButtonClick();
			// The page holds the drawn unit at index 2; nothing has been sent to the server yet.
			Assert.Same(drawn, page.GetSoloPartyUnitDataList()[2]);

			// the back button sends the party, and the scene fades out while the list refreshes every 0.1 s
			UnityEngine.Object.FindObjectOfType<DRFormationDataListManager>().OnBackButtonClick();
			// Run stops when the condition holds or its limit runs out; the next assert fails in
			// the second case.
			EngineHost.Run(3000, () => DRSceneTransCtrl.Inst.NextSceneName == "FormationTopScene");
			Assert.Equal("FormationTopScene", DRSceneTransCtrl.Inst.NextSceneName);
			// Further steps let the fade and list refresh run past the scene change, so exceptions
			// they log are caught before the check.
			EngineHost.Run(60);
			Assert.Empty(exceptions);
		}
		finally
		{
			// Unregisters the callback, so later tests log without touching this list.
			Application.RegisterLogCallback(null);
		}

		Assert.True(server.StartAs("party-edit"));
		// The old party object's IDs are compared with the reloaded party, with the drawn unit
		// third.
		Assert.Equal(new[] { party.PlayerUnitList[0].ID, party.PlayerUnitList[1].ID, drawn.ID },
			DRDataManager.Instance.UnitManager.PlayerMainParty.PlayerUnitList.Select(unit => unit.ID));
	}

	/// <summary>A new user's unit select scene, opened as the formation top's party edit button opens it on the main party.</summary>
	DRUnitSelectUIManager OpenPartyEdit(string uuid)
	{
		Assert.True(server.NewUser(uuid));
		// The list type, screen type, solo party selection, return scene and deck name match what
		// the formation top's party edit button uses.
		DRFormationDataListUIUtility.SetUpUnitSelectUI(DRFormationDataListUIUtility.ListTypeID.Unit, DRFormationDataListUIUtility.UITypeID.PartyUnitSelect,
			DRFormationDataListUIUtility.SelectTypeID.SoloParty, "FormationTopScene", "Formation_UnitSelect_Deck");
		// Clearing first drops selection state left by an earlier test before the party list is
		// cached and the main party focused.
		DRTemporaryGameData.SelectPartyUnitData.AllClear();
		DRTemporaryGameData.SelectPartyUnitData.CachePartyListData();
		DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = DRDataManager.Instance.UnitManager.PlayerMainParty;
		// The sound and bundle systems are fresh objects for each opened scene.
		SysGame.Sound = new GameObject("SysSound").AddComponent<SysSound>();
		SysGame.Bundle = new GameObject("SysBundle").AddComponent<SysBundle>();
		CommonUI();
		DRUnitSelectUIManager screen = null;
		// The root is filled before the scene manager becomes active, so the scene objects start
		// with their references set.
		SceneManager("UnitSelectSceneRoot", root => screen = UnitSelect(root));
		// Waits until the unit select is the current scene and no fade blocks taps.
		EngineHost.Run(300, () => DRSceneTransCtrl.Inst.NowSceneName == "UnitSelectScene" && !DRFadeUtility.CheckEnableFadeCollision());
		return screen;
	}

	[Fact]
	public void A_tap_on_a_party_place_and_then_on_another_swaps_their_units()
	{
		DRUnitSelectUIManager screen = OpenPartyEdit("party-swap");
		DRSelectPartyListData page = screen.SelectedUnitDataBanner.SoloPartyBanner.PartyListObj.GetComponentInChildren<DRSelectPartyListData>();
		// ToList takes a copy, so the later taps do not change the before list.
		List<DRDataPlayerUnitInstance> before = page.GetSoloPartyUnitDataList().ToList();
		page.RefPartyUnitDataList[0].GetComponent<DRSelectPartyUnitData>().OnUnitSelectButtonClick();
		page.RefPartyUnitDataList[1].GetComponent<DRSelectPartyUnitData>().OnUnitSelectButtonClick();
		// Only the two swapped places are compared; the rest of the list stays unchecked.
		Assert.Equal(new[] { before[1], before[0] }, page.GetSoloPartyUnitDataList().Take(2));
	}

	[Fact]
	public void A_unit_card_tapped_in_the_list_still_opens_its_detail_screen()
	{
		DRUnitSelectUIManager screen = OpenPartyEdit("unit-detail");
		// Any card will do; the first one under the party list's wrap content.
		DRSelectUnitData card = screen.RefPartyUnitListData.WrapContent.GetComponentsInChildren<DRSelectUnitData>().First();
		// The card is tapped first, as in the party edit, before its detail button is pressed.
		card.transform.FindChild("Button").gameObject.SendMessage("OnClick");
		card.OnUnitDetailButtonClick();
		// The detail button still leads to the unit detail scene.
		Assert.Equal("UnitDetailScene", DRSceneTransCtrl.Inst.NextSceneName);
	}

	[Fact]
	public void The_push_option_is_switched_on_once_the_device_token_arrives()
	{
		Assert.True(server.NewUser("push"));
		// the options screen's push toggle: on (1) from the start, a tap turns it off and the next on again
		var options = new GameObject("Option").AddComponent<DROptionManager>();
		options.RefPushNoticeButtonSprite = new GameObject("Sprite").AddComponent<UISprite>();
		// The first tap turns the toggle off; the wait below lets its request finish.
		options.OnActivatePushNoticeButtonClick();
		EngineHost.Run(3000, () => options.RefPushNoticeButtonSprite.spriteName == "Option_Checkbox_Off");
		options.OnActivatePushNoticeButtonClick();
		EngineHost.Run(3000, () => options.RefPushNoticeButtonSprite.spriteName == "Option_Checkbox_On");
		// After the second tap the toggle is on again.
		Assert.Equal("Option_Checkbox_On", options.RefPushNoticeButtonSprite.spriteName);
		// The device ID is set once the token has arrived.
		Assert.NotEmpty(DRGetDeviceCtrl.NowDeviceID);

		Assert.True(server.StartAs("push"));
		// The restarted client reads the push setting as 1 (on) from the server.
		Assert.Equal(1, DRDataManager.Instance.MiscManager.PlayerOptionSettingDict[EOptionSettingType.PushNotification].Value);
	}
}
