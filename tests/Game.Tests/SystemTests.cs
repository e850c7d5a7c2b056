/*
 * Each test resets the engine and builds only the objects its system needs through the
 * SceneObjects helpers. It then advances the frame loop with Step, or with Run and a stop
 * condition under a frame cap, and checks the resulting state. Two small recorder components count
 * or log the messages they receive, so the assertions can check how many calls arrived and in what
 * order.
 */
using UnityEngine;
using Xunit;
using static SceneObjects;

// The game's systems: a scene change (loads the scene, moves the roots, sends OnFinishScene/OnStartScene),
// a common pop-up (shows its text, calls back the pressed button, closes), a fade (runs its time on
// the frame loop and calls back) and the tutorial flow, all driven by the engine stand-in's frame loop.
public class SystemTests
{
	/// <summary>Records the scene messages that DRSceneTransCtrl broadcasts to a scene root.</summary>
	public class SceneMessageRecorder : MonoBehaviour
	{
		/// <summary>
		/// The scene test expects exactly 1 for each count, so a doubled broadcast would fail it.
		/// </summary>
		public int StartCount;
		public int FinishCount;
		void OnStartScene() { StartCount++; }
		void OnFinishScene() { FinishCount++; }
	}

	/// <summary>Records the tutorial events sent to it.</summary>
	public class TutorialEventRecorder : MonoBehaviour
	{
		/// <summary>
		/// Names are appended in the order they arrive, so one string comparison checks both the
		/// calls and their order.
		/// </summary>
		public string Calls = "";
		void OnFirstEnd() { Calls += "FirstEnd;"; }
		void OnFocusPushed() { Calls += "FocusPushed;"; }
	}

	[Fact]
	public void CommonPopUpShowsItsTextAndCallsBackThePressedButton()
	{
		EngineHost.Reset();
		DRPopUpUIManager manager = CommonUI();

		DRCommonPopUpFrameBase pressedBox = null;
		DRCommonPopUpUIBase.EButtonType? pressed = null;
		bool closed = false;
		// The back key is mapped to Button2, the same button pressed below; the returned settings
		// carry the priority level that the counts use.
		DRCommonPopUpMessageBox.Settings settings = DRPopUpUtility.CreateYesNoPopup("Sale", "Sell this unit?",
			(box, buttonType) => { pressedBox = box; pressed = buttonType; box.Close(); },
			() => closed = true,
			DRCommonPopUpUIBase.EBackKeyButtonType.Button2);
		// The pop-up is looked up only after one frame has run.
		EngineHost.Step();

		DRCommonPopUpMessageBox shown = manager.RefPopupRootNormal.GetComponentInChildren<DRCommonPopUpMessageBox>();
		Assert.NotNull(shown);
		Assert.Equal("Sale", shown.RefTitleLabel.text);
		Assert.Equal("Sell this unit?", shown.RefMessageLabel.text);
		Assert.True(shown.RefButton2.gameObject.activeSelf);
		Assert.Equal(1, manager.Count(settings.PriorityLevel));
		Assert.True(DRPopUpUtility.IsCreatedPopUp);

		// The camera sends OnClick to the tapped button.
		shown.RefButton2.gameObject.SendMessage("OnClick");
		// SendMessage calls the handler at once, so the callback's results can be checked without
		// running a frame.
		Assert.Equal(DRCommonPopUpUIBase.EButtonType.Button2, pressed);
		Assert.Same(shown, pressedBox);

		// Closing takes frames; at most 30 are run, stopping once the close callback sets the
		// flag.
		EngineHost.Run(30, () => closed);
		Assert.True(closed);
		// The destroyed box is checked one frame later with Unity's overloaded ==, which reports a
		// destroyed object as null even though the reference is still held.
		EngineHost.Step();
		Assert.True(shown == null);
		Assert.Equal(0, manager.Count(settings.PriorityLevel));
		Assert.False(DRPopUpUtility.IsCreatedPopUp);
	}

	[Fact]
	public void FadeRunsItsTimeOnTheFrameLoopAndCallsBack()
	{
		EngineHost.Reset();
		DRFadeManager fade = new GameObject("03_CommonFadeUIRoot").AddComponent<DRFadeManager>();
		// The curtain sprite is the widget whose alpha the assertions read at the end of each
		// fade.
		fade.RefFadeWidget = Child(fade.gameObject, "Curtain").AddComponent<UISprite>();

		bool fadedOut = false;
		fade.StartFadeOut(DRFadeManager.FadeType.DarkFadeLong, () => fadedOut = true);
		Assert.True(DRFadeUtility.CheckFadeOutStarted());
		Assert.True(DRFadeUtility.CheckEnableFadeCollision());

		// Half of the fade time: still fading, the curtain part way.
		float half = DRFadeManager.LongFadeTime * 0.5f;
		EngineHost.Run(1000, () => Time.time >= half);
		Assert.False(fadedOut);
		Assert.True(fade.FadeAlpha > 0.0f && fade.FadeAlpha < 1.0f);

		// Run returns the number of frames it stepped; more than one shows the fade was spread
		// over frames rather than finished in a single call.
		int frames = EngineHost.Run(1000, () => fadedOut);
		Assert.True(fadedOut);
		Assert.True(Time.time >= DRFadeManager.LongFadeTime);
		Assert.True(frames > 1);
		Assert.Equal(1.0f, fade.RefFadeWidget.alpha);
		Assert.False(DRFadeUtility.CheckFadeOutStarted());

		bool fadedIn = false;
		// The fade in starts from the full alpha left by the fade out and must end at 0 with the
		// collision off.
		fade.StartFadeIn(() => fadedIn = true);
		EngineHost.Run(1000, () => fadedIn);
		Assert.True(fadedIn);
		Assert.Equal(0.0f, fade.RefFadeWidget.alpha);
		Assert.False(DRFadeUtility.CheckEnableFadeCollision());
	}

	[Fact]
	public void SceneChangeLoadsTheSceneAndSendsTheSceneMessages()
	{
		EngineHost.Reset();

		// The common UI scene's objects that a transition goes through.
		CommonUI();
		// This is read after CommonUI, which creates the fade manager.
		DRFadeManager fade = DRFadeManager.Inst;

		// The scene manager with the first scene's root under NowScene.
		SceneMessageRecorder top = null;
		// The callback adds the recorder to the root it is given, so top is set once the helper
		// returns.
		DRSceneManager sceneManager = SceneManager("TopSceneRoot", root => top = root.AddComponent<SceneMessageRecorder>());
		GameObject topRoot = top.gameObject;

		// OnStartScene arrives on a frame, not during setup, so frames are run until it has
		// counted.
		EngineHost.Run(30, () => top.StartCount > 0);
		Assert.Equal(1, top.StartCount);
		Assert.Equal("TopScene", DRSceneTransCtrl.Inst.NowSceneName);

		// What the loaded scene holds: its root.
		GameObject questRoot = new GameObject("QuestSceneRoot");
		questRoot.AddComponent<DRSceneRootComp>();
		SceneMessageRecorder quest = questRoot.AddComponent<SceneMessageRecorder>();

		DRSceneChange button = new GameObject("QuestButton").AddComponent<DRSceneChange>();
		button.NextSceneName = "QuestScene";
		button.FadeType = DRFadeManager.FadeType.DarkFade;
		button.OnSceneChange();
		Assert.True(DRFadeUtility.CheckFadeOutStarted());

		// Waiting for both conditions covers the whole transition: the fade out, the load, and the
		// fade in afterwards, capped at 300 frames.
		EngineHost.Run(300, () => DRSceneTransCtrl.Inst.NowSceneName == "QuestScene" && !fade.IsFadeInStarted);
		Assert.Equal("QuestScene", DRSceneTransCtrl.Inst.NowSceneName);
		Assert.Equal(1, top.FinishCount);
		Assert.Equal(1, quest.StartCount);
		Assert.Same(sceneManager.NowSceneObj.transform, questRoot.transform.parent);
		Assert.True(topRoot == null);
		Assert.Equal("QuestScene", DRTemporaryGameData.DRSceneNameHistory.NowSceneName);
		Assert.Equal(0.0f, fade.FadeAlpha);
		Assert.False(DRFadeUtility.CheckEnableFadeCollision());
	}

	[Fact]
	public void TutorialAdvancesThroughItsConversationsAndCallsTheirEvents()
	{
		EngineHost.Reset();
		GameObject root = new GameObject("04_CommonTutorialRoot");
		DRTutorialUIManager manager = root.AddComponent<DRTutorialUIManager>();
		manager.RefWindowObj = Child(root, "Window");
		manager.RefMessageLabel = Child(manager.RefWindowObj, "Message").AddComponent<UILabel>();
		manager.RefNextButtonObj = Child(manager.RefWindowObj, "Next");
		manager.RefFocusArrowObj = Child(root, "Arrow");

		TutorialEventRecorder listener = new GameObject("Listener").AddComponent<TutorialEventRecorder>();
		GameObject focusButton = new GameObject("FocusButton");
		DRTutorialData data = new GameObject("TutorialData").AddComponent<DRTutorialData>();
		DRTutorialData.TutorialConversationData first = new DRTutorialData.TutorialConversationData();
		first.MessageKey = "Tutorial_Welcome";
		// An End event fires when this conversation is left with the next button.
		first.CallEvents.Add(new DRTutorialData.TutorialEventFunction { EventListener = listener.gameObject, FunctionName = "OnFirstEnd", Timing = DRTutorialData.EventType.End });
		DRTutorialData.TutorialConversationData wait = new DRTutorialData.TutorialConversationData();
		wait.MessageKey = "Tutorial_Wait";
		// This step does not advance on the next button; only NextTutorial moves it on.
		wait.IsWaitProgram = true;
		DRTutorialData.TutorialConversationData focus = new DRTutorialData.TutorialConversationData();
		focus.MessageKey = "Tutorial_PushButton";
		focus.FocusButtonObj = focusButton;
		// A PushButton event fires when the focus button is pressed, not when the step ends.
		focus.CallEvents.Add(new DRTutorialData.TutorialEventFunction { EventListener = listener.gameObject, FunctionName = "OnFocusPushed", Timing = DRTutorialData.EventType.PushButton });
		data.ConversationDataList.Add(first);
		data.ConversationDataList.Add(wait);
		data.ConversationDataList.Add(focus);

		Assert.True(DRTutorialUtility.StartTutorial("HomeScene", data.ConversationDataList));
		Assert.True(DRTutorialUtility.IsTutorialMode);
		Assert.True(manager.RefWindowObj.activeSelf);
		Assert.Equal("Tutorial_Welcome", manager.RefMessageLabel.text);

		manager.OnClickNextButton();
		// The first step's End event runs before the second message is shown.
		Assert.Equal("FirstEnd;", listener.Calls);
		Assert.Equal("Tutorial_Wait", manager.RefMessageLabel.text);

		// A step that waits for the program ignores the next button until the program moves it on.
		manager.OnClickNextButton();
		Assert.Equal("Tutorial_Wait", manager.RefMessageLabel.text);
		DRTutorialUtility.NextTutorial();
		Assert.Equal("Tutorial_PushButton", manager.RefMessageLabel.text);
		// A focus step hides the next button and shows the arrow, so the only way forward is the
		// focus button.
		Assert.False(manager.RefNextButtonObj.activeSelf);
		Assert.True(manager.RefFocusArrowObj.activeSelf);

		// Pressing the focus button on the last conversation fires its event and then ends
		// tutorial mode.
		manager.OnClickFocusButton();
		Assert.Equal("FirstEnd;FocusPushed;", listener.Calls);
		Assert.False(DRTutorialUtility.IsTutorialMode);
		Assert.False(manager.RefWindowObj.activeSelf);
		Assert.True(manager.IsEndTutorialData());
	}
}
