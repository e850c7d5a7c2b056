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
	readonly ServerFixture server;

	public PartyDeviceTests(ServerFixture server)
	{
		this.server = server;
		server.WriteTable("options", "id,name\n1,'Push'\n");
	}

	/// <summary>The unit select scene's objects: the list screen that starts it (tabs, equipment list and banner, slide), the party
	/// page (its list panel and page dot prefab, the UI pool), the unit select screen with its sort button (a collider on its
	/// button) and closed window, the scene change back to the formation, and the card group prefab that the unit list copies:
	/// five cards, each with its select button (press and click messages) and select frame; every other reference its own object.</summary>
	static DRUnitSelectUIManager UnitSelect(GameObject root)
	{
		root.AddComponent<DRFormationDataListManager>();
		Add<DRFormationListTabManager>(root, "Tabs");
		Add<DREquipmentListManager>(root, "EquipmentList");
		Add<DRSelectedEquipmentDataBanner>(root, "EquipmentBanner");
		Add<DRUIMoveSceneStart>(root, "Slide");
		DRSelectPartyListManager page = Add<DRSelectPartyListManager>(root, "PartyPage");
		GameObject pageList = Add<UIPanel>(page.gameObject, "PartyList").gameObject;
		DRScrollListData pageScroll = new DRScrollListData { ListScrollView = pageList.AddComponent<UIScrollView>() };
		Fill(root, pageScroll, page.gameObject);
		Set(page, "RefScrollListData", pageScroll);
		Set(page, "RefPartyListObj", pageList);
		Set(page, "RefDotIconObj", Prefab(root, "PageDot", typeof(UISprite)));
		Add<PathologicalGames.SpawnPool>(root, "UIDataPool");
		DRUnitSelectUIManager screen = Add<DRUnitSelectUIManager>(root, "UnitSelectUI");
		DRSortButtonManager sort = Add<DRSortButtonManager>(root, "SortButton");
		sort.RefSortWindow = Add<DRSortPopUpWindow>(root, "SortWindow");
		sort.RefSortWindow.gameObject.SetActive(false);
		sort.RefUIButton = Add<UIButton>(sort.gameObject, "Button");
		sort.RefUIButton.gameObject.AddComponent<BoxCollider2D>();
		screen.RefSortWindowData = new DRUnitSelectUIManager.SortData { SortButtonManager = sort };
		screen.SelectedUnitDataBanner = Add<DRSelectedUnitDataBanner>(root, "Banner");
		screen.RefSceneChange = Add<DRSceneChange>(root, "Back");
		screen.RefSceneChange.NextSceneName = "FormationTopScene";

		screen.RefUnitIconGroupData = EngineHost.CreateAsset("UnitIconGroup").AddComponent<DRUnitIconGroupData>();
		for (int i = 0; i < 5; i++)
		{
			DRSelectUnitData card = Add<DRSelectUnitData>(screen.RefUnitIconGroupData.gameObject, "Card" + i);
			GameObject button = Child(card.gameObject, "SelectButton");
			button.AddComponent<UIButtonMessage>();
			button.AddComponent<UIButtonMessage>();
			GameObject frame = Child(card.gameObject, "SelectFrame");
			frame.AddComponent<TweenAlpha>();
			Set(card, "UnitData", new DRSelectableUnitIconBase.CardUnitData { UnitSelectButtonObj = button, UnitSelectFrameObj = frame });
			Fill(root, card);
			screen.RefUnitIconGroupData.RefUnitIconList.Add(card);
		}
		foreach (Component c in root.GetComponentsInChildren<Component>(true))
		{
			Fill(root, c);
		}
		return screen;
	}

	[Fact]
	public void A_party_edited_in_the_unit_select_is_sent_when_the_user_leaves_it_and_is_the_party_after_a_restart()
	{
		Assert.True(server.NewUser("party-edit"));
		DRDataParty party = DRDataManager.Instance.UnitManager.PlayerMainParty;
		DRDataPlayerUnitInstance drawn = DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Values.First(unit => unit.ID != party.PlayerUnitList[0].ID);

		// The formation's working copy of the parties, the main party focused.
		DRFormationDataListUIUtility.SetUpUnitSelectUI(DRFormationDataListUIUtility.ListTypeID.Unit, DRFormationDataListUIUtility.UITypeID.PartyUnitSelect,
			DRFormationDataListUIUtility.SelectTypeID.SoloParty, "FormationTopScene", "Formation_UnitSelect_Deck");
		DRTemporaryGameData.SelectPartyUnitData.AllClear();
		DRTemporaryGameData.SelectPartyUnitData.CachePartyListData();
		DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = party;

		CommonUI();
		// The cards load their icons through the core object's bundles, play its sounds and follow the common UI's shared tweens.
		SysGame.Bundle = new GameObject("SysBundle").AddComponent<SysBundle>();
		SysGame.Sound = new GameObject("SysSound").AddComponent<SysSound>();
		Fill(DRGlobalCalculateManager.Inst.gameObject, DRGlobalCalculateManager.Inst);
		DRUnitSelectUIManager screen = null;
		SceneManager("UnitSelectSceneRoot", root => screen = UnitSelect(root));
		EngineHost.Run(300, () => DRSceneTransCtrl.Inst.NowSceneName == "UnitSelectScene" && !DRFadeUtility.CheckEnableFadeCollision());
		// The drawn unit's card, copied from the card group prefab into the unit list: a tap on its own select button picks it.
		DRSelectUnitData card = screen.RefPartyUnitListData.WrapContent.GetComponentsInChildren<DRSelectUnitData>().First(c => c.GetUnitData() == drawn);
		card.transform.FindChild("SelectButton").gameObject.SendMessage("OnClick");
		Assert.Same(drawn, DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList);
		Assert.True(card.transform.FindChild("SelectFrame").gameObject.activeSelf);
		// The working copy as the party page's leader slot leaves it once it takes the picked unit.
		DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[0][0] = drawn;
		screen.BackScene();
		EngineHost.Run(3000, () => DRSceneTransCtrl.Inst.NextSceneName == "FormationTopScene");
		Assert.Equal("FormationTopScene", DRSceneTransCtrl.Inst.NextSceneName);

		Assert.True(server.StartAs("party-edit"));
		Assert.Equal(drawn.ID, Assert.Single(DRDataManager.Instance.UnitManager.PlayerMainParty.PlayerUnitList).ID);
	}

	[Fact]
	public void The_push_option_is_switched_on_once_the_device_token_arrives()
	{
		Assert.True(server.NewUser("push"));
		// the options screen's push toggle: on (1) from the start, a tap turns it off and the next on again
		var options = new GameObject("Option").AddComponent<DROptionManager>();
		options.RefPushNoticeButtonSprite = new GameObject("Sprite").AddComponent<UISprite>();
		options.OnActivatePushNoticeButtonClick();
		EngineHost.Run(3000, () => options.RefPushNoticeButtonSprite.spriteName == "Option_Checkbox_Off");
		options.OnActivatePushNoticeButtonClick();
		EngineHost.Run(3000, () => options.RefPushNoticeButtonSprite.spriteName == "Option_Checkbox_On");
		Assert.Equal("Option_Checkbox_On", options.RefPushNoticeButtonSprite.spriteName);
		Assert.NotEmpty(DRGetDeviceCtrl.NowDeviceID);

		Assert.True(server.StartAs("push"));
		Assert.Equal(1, DRDataManager.Instance.MiscManager.PlayerOptionSettingDict[EOptionSettingType.PushNotification].Value);
	}
}
