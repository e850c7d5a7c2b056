using System.Linq;
using DRData;
using UnityEngine;
using WebApi;
using Xunit;
using static DRConstant;
using static ServerFixture;
using static SceneObjects;

/// <summary>
/// What the device keeps of the party edit, the friend delete and the push option, each through the game's own screen or
/// controller against the server stand-in.
/// </summary>
[Collection("engine")]
public class PartyFriendDeviceTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;

	public PartyFriendDeviceTests(ServerFixture server)
	{
		this.server = server;
		server.WriteTable("options", "id,name\n1,'Push'\n");
	}

	static DRDataUserManager Users { get { return DRDataManager.Instance.UserManager; } }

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
	public void A_deleted_friend_leaves_the_devices_table_and_stays_gone_when_the_data_start_again_from_it()
	{
		Assert.True(server.NewUser("keep-b"));
		long b = DRDataUserManager.PlayerID;
		string code = Users.Player.InviteCode;
		// A finds B by its invite code and asks to be friends
		Assert.True(server.StartAs("keep-a"));
		long a = DRDataUserManager.PlayerID;
		Assert.True(Run(ok => Ctrl<DRGetUserSearchByInviteCodeNetworkCtrl>(ECommunicationType.GetUserSearchByInviteCode)
			.Init(code, new DRNetworkEvent<DRDataPlayer> { OnSuccess = p => ok() })));
		Assert.True(Run(ok => Ctrl<DRPostFriendRequestNetworkCtrl>(ECommunicationType.PostFriendRequest).Init(b, new DRNetworkEventFriend { OnSuccess = () => ok() })));

		// B accepts; the game has no controller for the answer, so its template goes out as it is
		Assert.True(server.StartAs("keep-b"));
		var accept = new WWWTemplete.UserFriendsRequestAccept();
		WWW www = accept.GetWWW(Users.FriendRequestOutgoingList[0].ID);
		EngineHost.Run(3000, () => www.isDone);
		Assert.True(accept.DeserializeJSON(www).isOk<PutFriendRequestAccept>());

		Assert.True(server.StartAs("keep-b"));
		Assert.True(Run(ok => Ctrl<DRDeleteFriendNetworkCtrl>(ECommunicationType.DeleteFriend).Init(a, Event(ok))));
		// the data managers start again from the device's tables, as the end of the download scene starts them
		DRDataManager.Instance.Initialize();
		Assert.False(Users.FriendDict.ContainsKey(a));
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
