/*
 * Drives what the development build adds through the engine host. It starts Program.Main offline
 * in development mode, builds the SysDebug overlay and taps its buttons by their text, and wires
 * the account select screen to hand-made referenced objects. It also runs a DRObjectRecycleManager
 * pooled effect until it is returned. The constructor resets the engine and closes the overlay
 * before each test. Several tests put static settings back in finally blocks (communication,
 * overlay drawing, UUID settings), so the next test in the shared engine collection starts from
 * the usual values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static SceneObjects;
using Object = UnityEngine.Object;

// What the development build adds: the start keeps the test menu and the debug menu's entries do their
// work, the debug account select switches the server, and a pooled effect goes back to its pool when
// its particles end.
[Collection("engine")]
public class DebugTests
{
	/// <summary>
	/// Runs before each test; SysDebug.Activate is static, so it is cleared here to keep an open
	/// menu from carrying into the next test.
	/// </summary>
	public DebugTests()
	{
		TestSetup.ResetEngine("debug-tests");
		SysDebug.Activate = false;
	}

	// The debug overlay as a scene holds it: its gesture object set before it becomes active.
	static SysDebug MakeDebugMenu()
	{
		GameObject go = new GameObject("SysDebug");
		go.SetActive(false);
		SysDebug debug = go.AddComponent<SysDebug>();
		// The gesture object gets a GestureDetector; the overlay turns this object off while its
		// menu is open and back on when the menu closes, as the second test checks.
		Set(debug, "GestureData", new GameObject("GestureData").AddComponent<GestureDetector>().gameObject);
		go.SetActive(true);
		return debug;
	}

	static void Tap(string text)
	{
		// The click is followed by one frame step, so the button's handlers have run before the
		// caller asserts.
		EngineHost.ClickButton(text);
		EngineHost.Step();
	}

	[Fact]
	public void The_development_start_keeps_the_test_menu_and_a_debug_menu_entry_does_its_work()
	{
		// Saved and put back in finally, so whatever Main leaves in this static flag does not
		// reach later tests.
		bool communication = SysGame.CommunicationEnabled;
		try
		{
			// Returns 0 after five frames offline; the development flag is what the SysTestMenu
			// check below depends on.
			Assert.Equal(0, Program.Main(new[] { "--offline", "--development", "--frames", "5" }));
		}
		finally
		{
			SysGame.CommunicationEnabled = communication;
		}
		Assert.NotNull(Object.FindObjectOfType<SysGame>().GetComponent<SysTestMenu>());
		// Within those five frames the start has already moved past the splash scene.
		Assert.NotEqual("SplashScene", Application.loadedLevelName);

		MakeDebugMenu();
		// Seeded so that the delete entry has a key to remove.
		DRPlayerPrefs.SetString("TutorialProgress", "3");
		// DBG opens the overlay menu and sets SysDebug.Activate.
		Tap("DBG");
		Assert.True(SysDebug.Activate);
		// An entry of the shipped menu's first tab.
		Tap("チュートリアル進捗削除");
		Assert.False(DRPlayerPrefs.HasKey("TutorialProgress"));
		// A toggle of the second tab: a tap on its text switches the log display on, another switches it off.
		Tap("表示");
		Tap(" ログ表示");
		Assert.True(SysDebugLog.LogDrawSw);
		Tap(" ログ表示");
		Assert.False(SysDebugLog.LogDrawSw);
	}

	[Fact]
	public void Hiding_the_overlay_while_the_menu_is_open_gives_the_game_its_gesture_input_back()
	{
		// Set on the engine host, since this test does not start through Program.Main with
		// --development.
		EngineHost.DevelopmentBuild = true;
		MakeDebugMenu();
		Tap("DBG");
		Assert.True(SysDebug.Activate);
		// While the menu is open the gesture object is inactive, so the game receives no gesture
		// input.
		Assert.False(SysDebug.GestureDataObj.activeSelf);

		try
		{
			// Draw is static, so it is reset to true in finally even if the assertions fail.
			SysDebug.Draw = false;
			EngineHost.Step();
			Assert.False(SysDebug.Activate);
			Assert.True(SysDebug.GestureDataObj.activeSelf);
		}
		finally
		{
			SysDebug.Draw = true;
		}
	}

	[Fact]
	public void The_account_select_lists_the_shipped_accounts_and_a_server_button_switches_to_that_server()
	{
		EngineHost.DevelopmentBuild = true;
		// A fresh Preferences supplies the SERVER list that the Local button's URL is compared
		// against.
		SysGame.Config = new Preferences();
		SysGame.Config.Init();
		// Points the client at another URL first, so the later URL check shows that the button
		// made the switch.
		WWWTemplete.ChangeServer("http://127.0.0.1:1/");
		MakeDebugMenu();
		// The scene manager and the common UI that a scene change starts with.
		new GameObject("SceneManager").AddComponent<DRSceneManager>();
		new GameObject("03_CommonFadeUIRoot").AddComponent<DRFadeManager>();
		new GameObject("TalkSystem").AddComponent<DRTalkSystemController>();
		new GameObject("GlobalCalculate").AddComponent<DRGlobalCalculateManager>().enabled = false;
		new GameObject("DebugAccountNamePool").AddComponent<PathologicalGames.SpawnPool>();
		GameObject label = EngineHost.CreateAsset("AccountName");
		label.AddComponent<UILabel>();

		GameObject screen = new GameObject("AccountSelect");
		screen.SetActive(false);
		SysDebugAccountSelect select = screen.AddComponent<SysDebugAccountSelect>();
		select.RefAccountNameListObj = new GameObject("List");
		select.RefAccountNameListObj.AddComponent<UIPanel>();
		select.RefAccountNameLabelObj = label;
		select.RefGridObj = new GameObject("Grid");
		select.RefUICenterOfChild = select.RefGridObj.AddComponent<UICenterOnChild>();
		select.RefAccountCheck = new GameObject("AccountCheck").AddComponent<UISprite>();
		select.RefUUIDCheck = new GameObject("UUIDCheck").AddComponent<UISprite>();
		select.RefCoveringAccountObj = new GameObject("Cover");
		select.RefNowUUIDLabel = new GameObject("NowUUID").AddComponent<UILabel>();
		// One button per EURL value, each with a Background child sprite; the final check reads
		// the sprite name on the Local button.
		select.RefServerButtons = new GameObject[Enum.GetValues(typeof(DRWWWConstant.EURL)).Length];
		for (int i = 0; i < select.RefServerButtons.Length; i++)
		{
			select.RefServerButtons[i] = new GameObject("Server" + i);
			GameObject background = new GameObject("Background");
			background.transform.parent = select.RefServerButtons[i].transform;
			background.AddComponent<UISprite>();
		}
		// Activated only after every reference is set, then stepped once before OnStartScene is
		// sent, as a scene start would send it.
		screen.SetActive(true);
		EngineHost.Step();
		screen.SendMessage("OnStartScene");

		try
		{
			// The grid's labels list the two shipped test accounts in order.
			Assert.Equal(new[] { "TestUser01", "TestUser02" }, select.RefGridObj.GetComponentsInChildren<UILabel>().Select(l => l.text).ToArray());
			select.OnChangeAccountSelect();
			// Selecting Local sets WWWTemplete.url from the config, saves the choice under
			// DebugSelectedServerSaveKey, and requests the title scene.
			select.OnSelectLocalButtonClick();
			Assert.Equal("BootTitleScene", DRSceneTransCtrl.Inst.NextSceneName);

			Assert.Equal(SysGame.Config.SERVER[(int)DRWWWConstant.EURL.Local], WWWTemplete.url);
			// After the switch the identifier comes from the debug UUID settings, which the
			// finally block clears.
			Assert.Equal("00000000-0000-0000-0000-000000000001", UniqueIdentifier.GetUniqueIdentifier());
			Assert.Equal((int)DRWWWConstant.EURL.Local, DRPlayerPrefs.GetInt(DRCommonUIUtility.DebugSelectedServerSaveKey));
			Assert.Equal("Cmn_Button_Default04", select.RefServerButtons[(int)DRWWWConstant.EURL.Local].GetComponentInChildren<UISprite>().spriteName);
		}
		finally
		{
			// Static settings changed by the account switch are cleared, so later tests use the
			// normal identifier again.
			SysDebugUUIDSetting.UseGUID = false;
			SysDebugUUIDSetting.PlayerUUID = null;
		}
	}

	[Fact]
	public void A_pooled_effect_goes_back_to_its_pool_when_its_particles_end()
	{
		GameObject managerObj = new GameObject("ObjectRecycleManager");
		// Inactive until RefCommonEffectData is set, so the manager starts with one shield effect
		// entry and one reserved instance.
		managerObj.SetActive(false);
		DRObjectRecycleManager manager = managerObj.AddComponent<DRObjectRecycleManager>();
		var data = new DRObjectRecycleManager.CommonEffectData { KEY = DRObjectRecycleManager.CommonEffectID.ShieldResistEffect, RefEffectPath = "Effect/ShieldResist", ReserveCount = 1 };
		Set(manager, "RefCommonEffectData", new[] { data });
		managerObj.SetActive(true);
		EngineHost.Step();

		// The effect prefab, once a battle's load has read it (prefabs are not in Resources here).
		GameObject prefab = EngineHost.CreateAsset("ShieldResist");
		GameObject particle = new GameObject("Particle");
		particle.transform.parent = prefab.transform;
		ParticleSystem ps = particle.AddComponent<ParticleSystem>();
		// A non-looping system lasting 1 s with 0.5 s particles finishes by itself, and that
		// finish is what sends the effect back.
		ps.loop = false;
		ps.duration = 1f;
		ps.startLifetime = 0.5f;
		// One empty instance list and one loaded prefab, index for index with the single effect
		// entry.
		Set(manager, "CommonEffectList", new List<List<DRRecycleEffect>> { new List<DRRecycleEffect>() });
		Set(manager, "LoadCommonEffectList", new List<GameObject> { prefab });

		// The slot's list is empty, so this instance is made from the prefab set just above.
		DRRecycleEffect effect = manager.GetCommonEffect(DRObjectRecycleManager.CommonEffectID.ShieldResistEffect);
		GameObject owner = new GameObject("Shield");
		// Attached to an owner, so the parent check below shows that the return moved it back
		// under the manager.
		effect.Setup(null, owner.transform, Vector3.zero);
		effect.Play();
		Assert.True(effect.Effect.activeSelf);

		// Allows up to 300 frames for the particles to finish.
		EngineHost.Run(300, () => !effect.Effect.activeSelf);
		Assert.False(effect.Effect.activeSelf);
		Assert.Same(manager.transform, effect.MyTransform.parent);
		// The next request returns the same instance, so it was put back in the pool rather than
		// destroyed.
		Assert.Same(effect, manager.GetCommonEffect(DRObjectRecycleManager.CommonEffectID.ShieldResistEffect));
	}
}
