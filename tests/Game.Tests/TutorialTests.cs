using System;
using System.Collections.Generic;
using DRData;
using UnityEngine;
using Xunit;
using static SceneObjects;
using static ServerFixture;

/// <summary>
/// A new user's tutorial from the title's tap, through the screens' handlers and the tutorial's own event methods against
/// the server stand-in, in one session: the name and unit type screens; the three tutorial battles with the shipped enemies,
/// won by the unit's shots, each result sending the next progress with the gold, and its result screen; the Progress04
/// battle on its shipped route, with a tutorial continue after which the enemy walks back, and its result screen; the
/// tutorial draw paid with the stones of the results; then the title's requests, the download scene and HomeScene. The user
/// is the server's first, as the shipped tutorial rows say (user 1, party 1); the scenes hold the objects whose handlers are
/// called.
/// </summary>
[Collection("engine")]
public class TutorialTests : IClassFixture<ServerFixture>
{
	readonly ServerFixture server;
	readonly List<string> errors = new List<string>();

	public TutorialTests(ServerFixture server)
	{
		this.server = server;
		BattlePhaseTests.WriteBattleMasters(server);
		// The tutorial's quests: its first three and Progress04's quest 100101 (the user's secret type 1), whose routes,
		// waves and wave enemies are shipped; the shipped wave enemies' enemy 1.
		server.WriteTable("enemies", "id,base_unit_id,model_size,hp,attack,defense,hp_calculate_1,hp_calculate_2,attack_calculate_1,attack_calculate_2,defense_calculate_1,defense_calculate_2,enemy_battle_ability_id,move_type,move_speed,move_type_time,move_type_stop,drop_on_death_id,doping_unit_id,drop_on_hit_id,weapon_set_id,ellipse_radius_sin,ellipse_radius_cos,is_counterattack,is_invalid_penetrating,is_forced_battle_schedule,resistance_set_id,voice_set_id,params\n"
			+ "1,21,0,100,10,0,1000,0,1000,0,1000,0,1,0,0,0,0,NULL,NULL,NULL,NULL,0,0,0,0,0,1,NULL,NULL\n");
		server.WriteTable("quest_groups", "id,quest_category_id,order_number,name,kind,reward_set_id,url,trademark,time_condition_set_id,special_quest_type,icon_id,is_impossible_rec,ranking_url,hint_url,enemy_drop_texture_change_set_id,user_grade,params\n9001,90,1,'Tutorial',1,NULL,NULL,0,NULL,0,1,0,NULL,NULL,NULL,0,NULL\n");
		string quests = "id,name,difficulty,consumption_stamina,wave_count,reward_set_id,order_number,map_x,map_y,bg_id,secret_type,quest_group_id,technical,is_enemy_level_up,is_route_transformation,difficulty_coefficient,previous_quest_id,time_condition_set_id,is_continue_impossible,is_special_continue_impossible,level_up_limit,is_beginner,daily_clear_limit,quest_open_condition_set_id,quest_reward_condition_open_clear_count,review_type,review_title,review_description,time_limit,time_attack,is_super_unit_skill_impossible,trusty,win_bgm_id";
		foreach (long quest in new long[] { 900101, 900201, 900301, 100101 })
		{
			quests += "\n" + quest + ",'Tutorial',1,0,1,NULL,1,0,0,1,0,9001,0,0,0,1000,NULL,NULL,0,0,0,0,0,NULL,0,0,NULL,NULL,NULL,0,0,0,NULL";
		}
		server.WriteTable("quests", quests);
		// Progress04's quest's secret treasure, which its result gives (its group's reward: reward set 1).
		server.WriteTable("treasures", "id,name,quest_id,quest_group_id,treasure_group_id\n10010101,'Secret',100101,9001,10000101\n");
		server.WriteTable("quest_treasures", "treasure_id,quest_id\n10010101,100101\n");
		server.WriteTable("treasure_groups", "id,name,description,reward_set_id\n10000101,'Secrets','',1\n");
		// The tutorial draw's lottery: unit 1001. The tips that the title loads ahead.
		server.WriteTable("tips", "id,description\n1,'tip'\n");
		server.WriteTable("gacha_topics", "id,gacha_id,unit_id,order_number,image_id\n1,99999,1001,1,1\n");
	}

	/// <summary>What a loaded scene holds: its root with the objects whose handlers the test calls.</summary>
	static void SupplyScene(string sceneName)
	{
		if (DRSceneManager.Inst == null)
		{
			// the start scene, the title: its tap, the common UI scene's objects with the header (its upper and lower bars
			// hidden until a scene shows them), and the scene manager
			DownloadSceneTests.SupplyScene(sceneName);
			DRSharedUIManager header = Add<DRSharedUIManager>(null, "01_CommonSharedUIRoot");
			Fill(header.gameObject, header);
			header.UpsideUIObj.SetActive(false);
			header.BottomUIObj.SetActive(false);
			return;
		}
		GameObject root = sceneName == "BattleScene" ? BattlePhaseTests.BuildScene() : new GameObject(sceneName + "Root");
		root.AddComponent<DRSceneRootComp>();
		FillScene(sceneName, root);
	}

	static void FillScene(string sceneName, GameObject root)
	{
		if (sceneName == "MainQuestCategoryScene")
		{
			// it empties the scene cache (the battle scene comes anew), and holds the quest screens' buttons to the sortie
			// screen and to the draw screen
			root.GetComponent<DRSceneRootComp>().IsAllCacheDestroy = true;
			Add<DRSceneChange>(root, "QuestButton").NextSceneName = "QuestSortieScene";
			Add<DRSceneChange>(root, "GachaButton").NextSceneName = "GachaTopScene";
		}
		else if (sceneName == "QuestSortieScene")
		{
			// the sortie button's menu, and the tutorial's handler of the same button, which goes to the battle
			DRQuestSortieBottomMenu menu = Add<DRQuestSortieBottomMenu>(root, "BottomMenu");
			menu.RefAndroidBackButtonInput = Add<DRAndroidBackButtonInput>(root, "BackKey");
			Fill(root, menu);
			menu.RefNormalSortieButtonObj.AddComponent<BoxCollider2D>();
			Add<DRQuestSortieTutorial>(root, "Tutorial");
		}
		else if (sceneName == "GachaTopScene")
		{
			// the draw buttons' pop-up and request controllers, and the tutorial's event methods
			GameObject buttons = Child(root, "Buttons");
			Set(buttons.AddComponent<DRGachaTopPopupController>(), "refGachaCommunicationController", buttons.AddComponent<DRGachaTopGachaCommunicationController>());
			Add<DRGachaTutorial>(root, "Tutorial");
		}
		else if (sceneName == "ResourceDownloadScene")
		{
			root.AddComponent<DRResourceDownloadSceneManager>();
		}
		else if (sceneName == "BattleResultScene")
		{
			// the result's presentation: its three groups, the drop list, and the tutorial's event methods (no conversations)
			DRBattleResultManager result = root.AddComponent<DRBattleResultManager>();
			result.RefBaseRenditionData = Add<DRBattleResultBaseRenditionGroup>(root, "Base");
			result.RefTreasureBoxRenditionData = Add<DRBattleResultTreasureBoxRenditionGroup>(root, "TreasureBox");
			result.RefGetRewardRenditionData = Add<DRBattleResultGetRewardRenditionGroup>(root, "GetReward");
			Add<DRBattleResultGetDropItemRendition>(result.RefBaseRenditionData.gameObject, "DropItems");
			Add<DRBattleResultTutorial>(root, "Tutorial").RefTutorialConversationDatas = new GameObject[0];
			result.RefTreasureBoxRenditionData.RefTreasureBoxPopUpObj = Prefab(root, "TreasureBoxPopUp", typeof(UIPanel), typeof(DRBattleResultTreasureBoxRewardPopUp));
			result.RefTreasureBoxRenditionData.RefMissionPopUpObj = Prefab(root, "MissionPopUp", typeof(UIPanel), typeof(DRBattleResultMissionPopUp));
			result.RefGetRewardRenditionData.RefBattleClearRewardPopUpObj = Prefab(root, "ClearRewardPopUp", typeof(UIPanel), typeof(DRBattleResultClearRewardPopUp));
			FillTree(root, root);
		}
		else if (sceneName == "UserNameRegistrationScene")
		{
			// the name's input and its button, which goes on to the unit type screen
			DRTutorialUserNameRegist name = Add<DRTutorialUserNameRegist>(root, "NameRegist");
			name.Button = Add<UIButton>(root, "Button");
			name.Button.gameObject.AddComponent<DRSceneChange>().NextSceneName = "UserCharacterRegistrationScene";
			name.Label = Add<UILabel>(name.Button.gameObject, "Label");
			name.InputName = Add<UIInput>(root, "Input");
		}
		else if (sceneName == "UserCharacterRegistrationScene")
		{
			// the three starter parties' cards on a scroll view (the first in view; a card's member icons as many as its
			// party's members besides the leader, none here), the dots, the arrows, the finish button to the quest screen,
			// and the registration pop-up's prefab
			DRTutorialUserCharacterRegist type = Add<DRTutorialUserCharacterRegist>(root, "CharacterRegist");
			type.RefStarterUnits = new List<DRUserCharacterSelectUnitData>();
			for (int i = 0; i < 3; i++)
			{
				DRUserCharacterSelectUnitData card = Add<DRUserCharacterSelectUnitData>(root, "Party" + i);
				card.RefPartyMemberTextures = new List<UITexture>();
				type.RefStarterUnits.Add(card);
			}
			Add<DRTutorialCharacterRegistDotSelector>(root, "Dots");
			type.RefFinishButton = Add<UIButton>(root, "FinishButton");
			type.RefFinishButton.gameObject.AddComponent<DRSceneChange>().NextSceneName = "MainQuestCategoryScene";
			type.RefRegistrationPopUpObj = Prefab(root, "RegistrationPopUp", typeof(UIPanel), typeof(DRTutorialRegistrationPopup));
			FillTree(root, root);
		}
	}

	/// <summary>Runs frames until the condition holds.</summary>
	static bool RunUntil(Func<bool> until, int frames = 3000)
	{
		EngineHost.Run(frames, until);
		return until();
	}

	static bool SceneIs(string name)
	{
		return DRSceneTransCtrl.Inst.NowSceneName == name;
	}

	/// <summary>A fresh client of a new user, with the common UI scene and a scene manager on the title.</summary>
	void StartClient()
	{
		const string firstScene = "BootTitleScene";
		Application.RegisterLogCallback(null);
		server.ResetClient();
		// The core object as the start makes it; it loads the start scene.
		GameObject core = new GameObject("SysGame");
		core.SetActive(false);
		Set(core.AddComponent<SysGame>(), "StartSceneName", firstScene);
		core.AddComponent<SysFile>();
		core.AddComponent<SysBundle>();
		core.AddComponent<SysSound>();
		core.SetActive(true);
		// The scene manager's preload caches the battle scene and runs it for one frame, before any quest; the exceptions
		// are collected from then on.
		Assert.True(RunUntil(() => DRSceneManager.Inst != null && SceneIs(firstScene) && DRSceneCachesCtrl.Inst.IsCached("BattleScene")
			&& DRSceneCachesCtrl.Inst.At("BattleScene").activeSelf));
		Assert.True(RunUntil(() => !DRSceneCachesCtrl.Inst.At("BattleScene").activeSelf));
		Application.RegisterLogCallback((msg, stack, type) => { if (type == LogType.Exception) errors.Add(msg); });
		PlayGames();
		// the player's option: no enemy introductions before the waves
		DRPlayerPrefs.SetString(DRCommonUIUtility.IntroductionSaveKey, "False");
	}

	/// <summary>
	/// The sortie screen's button on the tutorial's current quest with the current party, whose leader the helper select
	/// chose; then the battle: the unit tapped in each wait phase, until the result; then the clear window's button, whose
	/// result goes to the result scene.
	/// </summary>
	void Battle(Action fight = null)
	{
		DRDataManager data = DRDataManager.Instance;
		DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = data.UnitManager.GetPlayerParty(data.UserManager.Player.CurrentSelectParty);
		DRTemporaryGameData.DRHelperSelectData.SelectPlayerData = data.UserManager.Player;
		DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData = DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.PlayerUnitList[0];
		DRTemporaryGameData.DRQuestSelectData.SelectQuestData = data.QuestManager.GetQuest(data.MiscManager.Tutorial.CurrentTutorialQuestId);
		DRTemporaryGameData.DRQuestSelectData.SelectQuestGroupData = DRTemporaryGameData.DRQuestSelectData.SelectQuestData.QuestGroup;
		GameObject.Find("QuestButton").GetComponent<DRSceneChange>().OnSceneChange();
		Assert.True(RunUntil(() => SceneIs("QuestSortieScene")));
		Assert.True(errors.Count == 0, string.Join("\n", errors));
		UnityEngine.Object.FindObjectOfType<DRQuestSortieBottomMenu>().OnQuestSortieButtonClick();
		UnityEngine.Object.FindObjectOfType<DRQuestSortieTutorial>().SortieBattleScene();
		// The battle scene holds the party's one unit: no helper comes along.
		DRTemporaryGameData.DRHelperSelectData.SelectPlayerData = null;
		DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData = null;
		// The loaded battle scene's objects run a frame before its start, as the preload's do; the exceptions are collected
		// from its start on. The battle has the tutorial's enemies.
		Assert.True(RunUntil(() => SceneIs("BattleScene")));
		errors.Clear();
		Assert.True(RunUntil(() => DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Wait));
		Assert.NotEmpty(DREnemyManager.Inst.WaveInfo.AppearedLesserInfos);
		(fight ?? (() => Assert.True(Attack(DRConstant.PhaseType.Result))))();
		// The quest end demo shows the clear window; its button works once the window's text shows.
		DRBattleClearWindowManager clear = UnityEngine.Object.FindObjectOfType<DRBattleClearWindowManager>();
		Assert.True(RunUntil(() => clear.RefTextPrefab.activeSelf));
		clear.OnClearButtonClick();
		Assert.True(RunUntil(() => SceneIs("BattleResultScene")));
	}

	/// <summary>
	/// The result screen's presentation, with its taps: the drop list's screen once it shows; the box's skip button once it
	/// shows (the gold box, or Progress04's secret treasure, whose pop-up and mission pop-up are closed by their buttons);
	/// the clear reward pop-up's close button; then it goes on to the quest screen.
	/// </summary>
	void Result(bool secretTreasure)
	{
		DRBattleResultManager result = UnityEngine.Object.FindObjectOfType<DRBattleResultManager>();
		Assert.True(RunUntil(() => result.GetNowRenditionData() != null && result.GetNowRenditionData().RenditionTypeID == DRBattleResultManager.ResultRenditionTypeID.GetDropItem));
		result.RefBaseRenditionData.OnGetDropItemRenditionScreenClick();
		DRBattleResultManager.ResultRenditionTypeID box = secretTreasure ? DRBattleResultManager.ResultRenditionTypeID.GetTreasureInTreasureBox : DRBattleResultManager.ResultRenditionTypeID.GetGoldInTreasureBox;
		Assert.True(RunUntil(() => result.GetNowRenditionData().RenditionTypeID == box && result.RefTreasureBoxRenditionData.RefSkipButtonObj.activeSelf));
		result.RefTreasureBoxRenditionData.OnSkipButtonClick();
		if (secretTreasure)
		{
			Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<DRBattleResultTreasureBoxRewardPopUp>() != null));
			UnityEngine.Object.FindObjectOfType<DRBattleResultTreasureBoxRewardPopUp>().ClosePopUpWindow();
			Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<DRBattleResultMissionPopUp>() != null));
			UnityEngine.Object.FindObjectOfType<DRBattleResultMissionPopUp>().ClosePopUpWindow();
		}
		Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<DRBattleResultClearRewardPopUp>() != null));
		UnityEngine.Object.FindObjectOfType<DRBattleResultClearRewardPopUp>().OnPushCloseButton();
		Assert.True(RunUntil(() => SceneIs("MainQuestCategoryScene")));
		Assert.True(errors.Count == 0, string.Join("\n", errors));
	}

	/// <summary>Taps the unit in each wait phase once it stands in its place, until the battle reaches the phase.</summary>
	static bool Attack(DRConstant.PhaseType until)
	{
		return RunUntil(() =>
		{
			if (DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Wait && DRPlayerManager.Inst.LinedUp())
			{
				DRPlayerManager.Inst.OnPressedPlayerAttack(DRPlayerManager.Inst.RefPlayerCtrls[0].gameObject);
			}
			return DRPhaseManager.Inst.NowPhase == until;
		}, 20000);
	}

	[Fact]
	public void A_new_user_from_the_title_tap_goes_through_the_tutorial_battles_continue_and_draw_to_the_home_scene()
	{
		EngineHost.SceneLoading += SupplyScene;
		try
		{
			StartClient();
			// The title's tap: the new user's login, the tables and the download scene, which goes on to the name screen.
			UnityEngine.Object.FindObjectOfType<DRBootTitleStartTap>().TapScreen();
			Assert.True(RunUntil(() => SceneIs("UserNameRegistrationScene")));
			Assert.True(errors.Count == 0, string.Join("\n", errors));

			// The name screen: the name typed, its button sends it and goes on to the unit type screen.
			DRTutorialUserNameRegist nameScreen = UnityEngine.Object.FindObjectOfType<DRTutorialUserNameRegist>();
			nameScreen.InputName.value = "Tester";
			nameScreen.OnChangeInput();
			nameScreen.OnPushButton();
			Assert.True(RunUntil(() => SceneIs("UserCharacterRegistrationScene")));
			Assert.Equal("Tester", DRDataManager.Instance.UserManager.Player.Name);

			// The unit type screen: the first party (Fire) in view, its select button opens the registration pop-up, whose
			// button sends the choice; the finish button goes on to the quest screen.
			DRTutorialUserCharacterRegist typeScreen = UnityEngine.Object.FindObjectOfType<DRTutorialUserCharacterRegist>();
			// a frame, in which the screen's update takes the party in view
			EngineHost.Step();
			typeScreen.OnPushSelectButton();
			DRTutorialRegistrationPopup popUp = UnityEngine.Object.FindObjectOfType<DRTutorialRegistrationPopup>();
			Assert.Equal(EInitialUnitsType.Fire, popUp.SelectType);
			popUp.OnPushRegistButton();
			Assert.True(RunUntil(() => SceneIs("MainQuestCategoryScene")));
			DRDataTutorial tutorial = DRDataManager.Instance.MiscManager.Tutorial;
			Assert.Equal(ETutorialProgress.Progress01, tutorial.TutorialProgress);
			Assert.True(errors.Count == 0, string.Join("\n", errors));

			// The three tutorial battles; each result sends the next progress with the gold before the result scene, and gives
			// its stones (1, 1, 3); its result screen ends on the quest category scene.
			foreach (int stones in new[] { 1, 2, 5 })
			{
				ETutorialProgress progress = tutorial.TutorialProgress;
				Battle();
				Assert.Equal(progress + 1, tutorial.TutorialProgress);
				Assert.Equal(stones, DRDataManager.Instance.EconomyManager.MagicStones);
				Result(false);
			}

			Assert.Equal(ETutorialProgress.Progress04, tutorial.TutorialProgress);
			Assert.Equal(300, DRDataManager.Instance.EconomyManager.Gold);

			// Progress04's battle, on its shipped route (the user's secret type 1) and wave: the party falls at the first deadline;
			// the tutorial continue restores it and the enemy walks back to its start line; then the unit's shots beat it.
			Battle(() =>
			{
				Assert.Equal(10010106L, DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Route.ID);
				DREnemyCtrlBase enemy = DREnemyManager.Inst.WaveInfo.AppearedLesserInfos[0].Ctrl;
				float startLine = enemy.MyTransform.localPosition.z;
				Assert.True(Attack(DRConstant.PhaseType.TutorialContinue));
				Assert.True(RunUntil(() => DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Standby));
				Assert.True(enemy.MyTransform.localPosition.z >= startLine);
				Assert.Equal(DRPlayerManager.Inst.PlayerHPMax, DRPlayerManager.Inst.PlayerHP);
				Assert.True(Attack(DRConstant.PhaseType.Result));
			});
			Assert.Equal(ETutorialProgress.Progress04, tutorial.TutorialProgress);
			Assert.Equal(6, DRDataManager.Instance.EconomyManager.MagicStones);
			Result(true);

			// The draw screen: the single rare draw's button asks to pay (no shortage); its yes draws the tutorial's unit.
			GameObject.Find("GachaButton").GetComponent<DRSceneChange>().OnSceneChange();
			Assert.True(RunUntil(() => SceneIs("GachaTopScene")));
			UnityEngine.Object.FindObjectOfType<DRGachaTopPopupController>().SendMessage("OnClickOnceRareGachaButton");
			DRPopUpUIManager popUps = DRPopUpUIManager.Inst;
			Assert.True(RunUntil(() => popUps.GetComponentInChildren<DRCommonPopUpMessageBox>() != null));
			DRCommonPopUpMessageBox confirm = popUps.GetComponentInChildren<DRCommonPopUpMessageBox>();
			Assert.Equal("Gacha_PopUpRare_Title", confirm.RefTitleLabel.text);
			int units = DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Count;
			confirm.RefButton1.gameObject.SendMessage("OnClick");
			Assert.True(RunUntil(() => DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Count > units));

			// The tutorial's end: the title's requests, the download scene, HomeScene.
			UnityEngine.Object.FindObjectOfType<DRGachaTutorial>().GotoTitleScene();
			Assert.True(RunUntil(() => SceneIs("HomeScene")));
			Assert.True(DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial);
			Assert.True(errors.Count == 0, string.Join("\n", errors));
		}
		finally
		{
			EngineHost.SceneLoading -= SupplyScene;
			Application.RegisterLogCallback(null);
		}
	}
}
