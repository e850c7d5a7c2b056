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

	/// <summary>The unit select scene's objects that its back handler reads: the sort button with its closed window, the banner's
	/// closed support unit menu, the scene change back to the formation, and the five unit lists that it hooks when enabled.</summary>
	static DRUnitSelectUIManager UnitSelect(GameObject root)
	{
		DRUnitSelectUIManager screen = Add<DRUnitSelectUIManager>(root, "UnitSelectUI");
		DRSortButtonManager sort = Add<DRSortButtonManager>(root, "SortButton");
		sort.RefSortWindow = Add<DRSortPopUpWindow>(root, "SortWindow");
		sort.RefSortWindow.gameObject.SetActive(false);
		sort.RefSortTitleLabel = Add<UILabel>(sort.gameObject, "Title");
		sort.RefSortTypeLabel = Add<UILabel>(sort.gameObject, "Type");
		sort.RefSortOrderLabel = Add<UILabel>(sort.gameObject, "Order");
		sort.RefSortTitleTweenAlpha = sort.RefSortTitleLabel.gameObject.AddComponent<TweenAlpha>();
		screen.RefSortWindowData = new DRUnitSelectUIManager.SortData { SortButtonManager = sort };
		screen.SelectedUnitDataBanner = Add<DRSelectedUnitDataBanner>(root, "Banner");
		screen.SelectedUnitDataBanner.SelectSupportUnitMenu = new DRSelectedUnitDataBanner.SelectSupportUnitMenuData { SelectUnitMenuObj = Child(root, "SupportMenu") };
		screen.SelectedUnitDataBanner.SelectSupportUnitMenu.SelectUnitMenuObj.SetActive(false);
		screen.RefSceneChange = Add<DRSceneChange>(root, "Back");
		screen.RefSceneChange.NextSceneName = "FormationTopScene";
		foreach (string list in new[] { "RefNormalUnitListData", "RefSelectUnitListData", "RefPartyUnitListData", "RefEquipmentUnitListData", "RefPossessionUnitListData" })
		{
			Set(screen, list, new DRScrollListData { ListScrollView = Add<UIScrollView>(root, list) });
		}
		return screen;
	}

	[Fact]
	public void A_party_edited_in_the_unit_select_is_sent_when_the_user_leaves_it_and_is_the_party_after_a_restart()
	{
		Assert.True(server.NewUser("party-edit"));
		DRDataParty party = DRDataManager.Instance.UnitManager.PlayerMainParty;
		DRDataPlayerUnitInstance drawn = DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Values.First(unit => unit.ID != party.PlayerUnitList[0].ID);

		// The formation's working copy of the parties, the focused party's leader swapped for the drawn unit as the unit select's
		// taps leave it.
		DRFormationDataListUIUtility.SetUpUnitSelectUI(DRFormationDataListUIUtility.ListTypeID.Unit, DRFormationDataListUIUtility.UITypeID.PartyUnitSelect,
			DRFormationDataListUIUtility.SelectTypeID.SoloParty, "FormationTopScene", "Formation_UnitSelect_Deck");
		DRTemporaryGameData.SelectPartyUnitData.AllClear();
		DRTemporaryGameData.SelectPartyUnitData.CachePartyListData();
		DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = party;
		DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[0][0] = drawn;

		CommonUI();
		DRUnitSelectUIManager screen = null;
		SceneManager("UnitSelectSceneRoot", root => screen = UnitSelect(root));
		EngineHost.Run(300, () => DRSceneTransCtrl.Inst.NowSceneName == "UnitSelectScene" && !DRFadeUtility.CheckEnableFadeCollision());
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
