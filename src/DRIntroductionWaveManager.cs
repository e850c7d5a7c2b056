/*
 * Runs the enemy introduction at the start of a wave as a five-state machine: Idle, RareEnemy,
 * Demo, IntroduceEnemy and WaitForInput. Each state's entry is broadcast to every child
 * DRIntroductionWaveCtrlBase. Enabling the object collects those children, builds the event list,
 * resets the background tweens and enters RareEnemy. RareEnemy marks sacrifice-class enemies and
 * waits 1.5 s, then Demo groups lesser enemies by unit ID. IntroduceEnemy waits for the message
 * window to display, and WaitForInput waits for the next button or a tap, then either loops back
 * to IntroduceEnemy or finishes in Idle.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRIntroductionWaveManager : MonoBehaviour
{
	public delegate void IntroductionEventHandler();

	/// <summary>
	/// One entry per distinct enemy unit ID, holding every controller in the wave with that ID.
	/// </summary>
	public class DREnemyIntroductionData
	{
		public int MasterID;
		public List<DREnemyCtrlBase> RefCtrls;

		public DREnemyIntroductionData()
		{
			RefCtrls = new List<DREnemyCtrlBase>();
		}
	}

	[SerializeField] protected GameObject[] RefRootObservers;
	[SerializeField] protected TweenAlpha RefTweenBG;
	[SerializeField] protected TweenAlpha RefTweenMsgBG;
	[SerializeField] protected UILabel RefSkipButtonLabel;
	[SerializeField] protected UILabel RefNextButtonLabel;
	[SerializeField] public GameObject RefRareEnemyEffectPf;
	[SerializeField] public GameObject RefRareEnemyLabelPf;

	/// <summary>紹介対象敵表示用のデータ情報</summary>
	public List<DREnemyIntroductionData> IntroductionEnemyDatas { get; protected set; }
	/// <summary>全てのIntroduction用のController</summary>
	public DRIntroductionWaveCtrlBase[] IntroductionCtrls { get; protected set; }
	/// <summary>イベント送信用リスト</summary>
	public List<IntroductionEventHandler> EventHandler { get; protected set; }

	/// <summary>タップに反応して進まないかどうか</summary>
	public bool IgnoreAdvanceByTouch
	{
		get { return _ignoreAdvanceByTouch; }
		set { _ignoreAdvanceByTouch = value; }
	}
	/// <summary>紹介UI監視用オブジェクト(Active)</summary>
	public GameObject[] RefObservers
	{
		get { return RefRootObservers; }
		protected set { RefRootObservers = value; }
	}
	/// <summary>紹介演出が終了しているかどうか</summary>
	public bool IsFinished
	{
		// Reading this clears the flag, so a second read returns false until the introduction
		// finishes again.
		get
		{
			var isFinished = IsIntroductionFinished;
			IsIntroductionFinished = false;
			return isFinished;
		}
	}
	protected DRStateMachine<DRIntroductionWaveManager> StateMachine;
	protected List<DRState<DRIntroductionWaveManager>> StateList;
	/// <summary>同じWaveで何度も開かないようにする</summary>
	protected bool MsgBGFadedIn;
	/// <summary>演出終了フラグ</summary>
	protected bool IsIntroductionFinished;
	/// <summary>ActionBar等の操作がかぶって開いてしまうのを制御する</summary>
	protected bool _ignoreAdvanceByTouch;
	/// <summary>ボタンが押されたかのフラグ</summary>
	protected bool IsPushNextButton;

	DRIntroductionWaveManager()
	{
	}

	protected void Start()
	{
		// OnEnable runs before Start, so this second lookup only refreshes the list already
		// gathered there; it also fills in the localized button texts.
		IntroductionCtrls = gameObject.GetComponentsInChildren<DRIntroductionWaveCtrlBase>();
		RefSkipButtonLabel.text = Localization.Get("Battle_Introduction_Skip");
		RefNextButtonLabel.text = Localization.Get("Battle_Introduction_Next");
	}

	protected void OnEnable()
	{
		IntroductionCtrls = gameObject.GetComponentsInChildren<DRIntroductionWaveCtrlBase>();
		// States call EventHandler[ID], so this order must match the EState values, just as the
		// order of StateList does.
		EventHandler = new List<IntroductionEventHandler>();
		EventHandler.Add(SendIntroductionWaveIdleStarted);
		EventHandler.Add(SendIntroductionWaveRareEnemyStarted);
		EventHandler.Add(SendIntroductionWaveDemoStarted);
		EventHandler.Add(SendIntroductionWaveIntroduceEnemyStarted);
		EventHandler.Add(SendIntroductionWaveWaitForInputStarted);

		// Cleared on each enable so the background fade plays once per enable and not on every
		// enemy loop.
		MsgBGFadedIn = false;

		foreach (var curr in IntroductionCtrls)
			curr.OnManagerStarted(this);

		RefTweenBG.enabled = false;
		RefTweenBG.ResetToBeginning();
		RefTweenMsgBG.enabled = false;
		RefTweenMsgBG.ResetToBeginning();

		// The machine is built only on the first enable; later enables reuse the same state
		// objects.
		InitializeStateMachine();
		StateMachine.ChangeState(StateList[(int)EState.RareEnemy]);
	}

	protected void OnDisable()
	{
		// Hides any observer left active before the machine is forced back to Idle, which also
		// disables every child controller.
		for (int i = 0; i < RefObservers.Length; ++i)
		{
			if (RefObservers[i].gameObject.activeSelf)
			{
				RefObservers[i].gameObject.SetActive(false);
			}
		}

		StateMachine.ChangeState(StateList[(int)EState.Idle]);
	}

	protected void Update()
	{
		if (StateMachine != null)
			StateMachine.Update();
	}

	/// <summary>
	/// Used both by the skip button and by Demo when there is nothing to introduce; it restores
	/// enemy layers, finishes in Idle and hides the buttons.
	/// </summary>
	protected void OnIntroductionSkip()
	{
		IsIntroductionFinished = true;
		foreach (var curr in IntroductionCtrls)
		{
			var enemyCtrl = curr as DRIntroductionWaveEnemyCtrl;
			if (enemyCtrl != null)
				enemyCtrl.ResetLayer();
		}
		StateMachine.ChangeState(StateList[(int)EState.Idle]);
		SetActiveButtonLabel(false);
	}

	protected void OnIntroductionNext()
	{
		// This flag is consumed and cleared by WaitForInput's Update.
		IsPushNextButton = true;
	}

	public void NextIntroduceEnemy()
	{
		// Ignored outside WaitForInput, so early taps or presses do nothing.
		if (StateMachine.StateCurrent.ID != (int)EState.WaitForInput)
			return;

		foreach (var curr in IntroductionCtrls)
		{
			var enemyCtrl = curr as DRIntroductionWaveEnemyCtrl;
			if (enemyCtrl != null)
			{
				// Each enemy controller decides: if it has another enemy to show, the flow returns
				// to IntroduceEnemy; otherwise the introduction finishes in Idle.
				if (enemyCtrl.IsCanNextIntroduction)
				{
					StateMachine.ChangeState(StateList[(int)EState.IntroduceEnemy]);
				}
				else
				{
					SetActiveButtonLabel(false);
					IsIntroductionFinished = true;
					StateMachine.ChangeState(StateList[(int)EState.Idle]);
				}
			}
		}
	}

	public void SetActiveButtonLabel(bool isActive)
	{
		// Toggles the labels' parents, meaning the whole button objects.
		RefSkipButtonLabel.transform.parent.gameObject.SetActive(isActive);
		RefNextButtonLabel.transform.parent.gameObject.SetActive(isActive);
	}

	public void SendIntroductionWaveIdleStarted()
	{
		foreach(var curr in IntroductionCtrls)
			curr.OnIntroductionWaveIdleStarted();
	}

	public void SendIntroductionWaveRareEnemyStarted()
	{
		foreach(var curr in IntroductionCtrls)
			curr.OnIntroductionWaveRareEnemyStarted();
	}

	public void SendIntroductionWaveDemoStarted()
	{
		foreach(var curr in IntroductionCtrls)
			curr.OnIntroductionWaveDemoStarted();
	}

	public void SendIntroductionWaveIntroduceEnemyStarted()
	{
		foreach(var curr in IntroductionCtrls)
			curr.OnIntroductionWaveIntroduceEnemyStarted();
	}

	public void SendIntroductionWaveWaitForInputStarted()
	{
		foreach(var curr in IntroductionCtrls)
			curr.OnIntroductionWaveWaitForInputStarted();
	}

	public void InitIntroductionData()
	{
		var enemyIDs = new List<long>();
		foreach (var curr in DREnemyManager.Inst.WaveInfo.AppearedLesserInfos)
		{
			var Info = curr;
			if (enemyIDs.Count <= 0)
			{
				enemyIDs.Add(Info.Ctrl.EnemyUnitData.ID);
			}

			// List.Find returns 0 when nothing matches, so an ID not yet in the list fails this
			// equality and is added. For IDs 5, 7, 5 the result is [5, 7]. The empty-list seed
			// above keeps the first ID from being added twice.
			if (enemyIDs.Find(v => v == Info.Ctrl.EnemyUnitData.ID) != Info.Ctrl.EnemyUnitData.ID)
			{
				enemyIDs.Add(Info.Ctrl.EnemyUnitData.ID);
			}
		}

		IntroductionEnemyDatas = new List<DREnemyIntroductionData>();
		// The second pass collects the controllers for each ID, keeping the order in which IDs
		// first appeared.
		foreach(int curr in enemyIDs)
		{
			var data = new DREnemyIntroductionData();
			data.MasterID = curr;

			foreach(var currInfo in DREnemyManager.Inst.WaveInfo.AppearedLesserInfos)
			{
				if(curr == currInfo.Ctrl.EnemyUnitData.ID)
					data.RefCtrls.Add(currInfo.Ctrl);
			}
			IntroductionEnemyDatas.Add(data);
		}

		SetActiveButtonLabel(true);
	}

	private void InitializeStateMachine()
	{
		// Guarded so repeated enables keep a single machine and state list.
		if (StateMachine == null)
		{
			StateMachine = new DRStateMachine<DRIntroductionWaveManager>(this);
			StateList = new List<DRState<DRIntroductionWaveManager>>();
			StateList.Add(new DRStateIdle());
			StateList.Add(new DRStateRareEnemy());
			StateList.Add(new DRStateDemo());
			StateList.Add(new DRStateIntroduceEnemy());
			StateList.Add(new DRStateWaitForInput());
		}
	}

	private class DRStateIdle : DRState<DRIntroductionWaveManager>
	{
		public DRStateIdle() : base((int)EState.Idle, "Idle")
		{
		}

		public override void Enter(DRIntroductionWaveManager owner)
		{
			base.Enter(owner);

			// Broadcasts first, then disables every child controller, so they stop updating while
			// idle.
			owner.EventHandler[ID]();

			foreach (var curr in owner.IntroductionCtrls)
				curr.enabled = false;
		}

		public override void Update(DRIntroductionWaveManager owner)
		{
			base.Update(owner);
		}
	}

	private class DRStateRareEnemy : DRState<DRIntroductionWaveManager>
	{
		private float WaitTime;
		private bool IsRare;

		public DRStateRareEnemy() : base((int)EState.RareEnemy, "RareEnemy")
		{
		}

		public override void Enter(DRIntroductionWaveManager owner)
		{
			base.Enter(owner);
			owner.EventHandler[ID]();

			// Reset on every entry so each wave starts with a fresh 1.5 s wait.
			WaitTime = 1.5f;
			IsRare = false;

			foreach (var curr in DREnemyManager.Inst.WaveInfo.AppearedInfos)
			{
				if (curr.Ctrl == null)
					continue;

				// Only GoldSacrifice and ReinforcementSacrifice enemies get the effect, label,
				// animation and sound; every other class is skipped.
				switch (curr.Ctrl.EnemyUnitData.Class)
				{
					case DRData.EClass.GoldSacrifice:
					case DRData.EClass.ReinforcementSacrifice:
						break;
					default:
						continue;
				}

				GameObject Effect = DRUtility.Instantiate(owner.RefRareEnemyEffectPf, curr.Ctrl.transform);
				Effect.transform.position = curr.Ctrl.transform.position;
				if (curr.Ctrl.EnemyUnitData.Size == DRData.EUnitSize.L)
				{
					//Lは1.5倍
					var particleSystems = Effect.GetComponentsInChildren<ParticleSystem>();
					foreach (var p in particleSystems)
					{
						p.startSize *= 1.5f;
					}
				}

				// The effect and the label each destroy themselves after 2 s, which is longer than
				// the 1.5 s wait in this state.
				MonoBehaviour.Destroy(Effect, 2.0f);

				GameObject Label = DRUtility.Instantiate(owner.RefRareEnemyLabelPf, DRBattleUtility.Inst.RefTemp2DMiddleObj.transform);
				var pos = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, curr.Ctrl.transform.position);
				// The label is placed at the enemy's screen position and raised 65 for size M, or
				// 130 for any other size.
				pos.y += (curr.Ctrl.EnemyUnitData.Size == DRData.EUnitSize.M) ? 65.0f : 130.0f;
				Label.transform.localPosition = pos;

				if (curr.Ctrl.EnemyUnitData.Size == DRData.EUnitSize.L)
				{
					//Lは1.5倍
					var tween = Label.GetComponentInChildren<TweenScale>();
					tween.to *= 1.5f;
				}

				MonoBehaviour.Destroy(Label, 2.0f);

				curr.Ctrl.AnimCtrl.PlayHighPriorityAnim(DRConstant.AnimType.Rare, false);

				SysGame.Sound.PlaySE("SE_Btl_UI_Rare");

				IsRare = true;
			}
		}

		public override void Update(DRIntroductionWaveManager owner)
		{
			base.Update(owner);
			// With no rare enemy the state moves to Demo on its first update; otherwise it counts
			// down 1.5 s of frame time, about 90 frames at 60 fps.
			if (IsRare)
			{
				WaitTime -= Time.deltaTime;
				if (WaitTime > 0.0f)
					return;

				IsRare = false;
			}

			owner.StateMachine.ChangeState(owner.StateList[(int)EState.Demo]);
		}
	}

	private class DRStateDemo : DRState<DRIntroductionWaveManager>
	{
		public DRStateDemo() : base((int)EState.Demo, "Introduction")
		{
		}

		public override void Enter(DRIntroductionWaveManager owner)
		{
			base.Enter(owner);

			owner.EventHandler[ID]();

			// The data is built and the state changes straight away inside Enter, so Demo never
			// reaches its own Update.
			owner.InitIntroductionData();
			if (owner.IntroductionEnemyDatas.Count > 0)
			{
				owner.StateMachine.ChangeState(owner.StateList[(int)EState.IntroduceEnemy]);
			}
			else
			{
				owner.OnIntroductionSkip();
			}
		}

		public override void Update(DRIntroductionWaveManager owner)
		{
			base.Update(owner);
		}
	}

	private class DRStateIntroduceEnemy : DRState<DRIntroductionWaveManager>
	{
		public DRStateIntroduceEnemy() : base((int)EState.IntroduceEnemy, "IntroduceEnemy")
		{
		}

		public override void Enter(DRIntroductionWaveManager owner)
		{
			base.Enter(owner);

			owner.EventHandler[ID]();

			// The fade-ins play only on the first entry; later loops back from WaitForInput leave
			// the backgrounds as they are.
			if (!owner.MsgBGFadedIn)
			{
				{
					owner.RefTweenBG.enabled = true;
					owner.RefTweenBG.ResetToBeginning();
					owner.RefTweenBG.Play(true);
				}

				{
					owner.RefTweenMsgBG.enabled = true;
					owner.RefTweenMsgBG.ResetToBeginning();
					owner.RefTweenMsgBG.Play(true);
				}

				owner.MsgBGFadedIn = true;
			}

			// Re-enables the controllers that Idle disabled.
			foreach (var curr in owner.IntroductionCtrls)
				curr.enabled = true;
		}

		public override void Update(DRIntroductionWaveManager owner)
		{
			base.Update(owner);

			// Moves on once any message-window controller reports that it has finished displaying.
			foreach (var curr in owner.IntroductionCtrls)
			{
				var msgCtrl = curr as DRIntroductionWaveMsgWindowCtrl;
				if (msgCtrl != null)
				{
					if (msgCtrl.IsDisped)
					{
						owner.StateMachine.ChangeState(owner.StateList[(int)EState.WaitForInput]);
					}
				}
			}
		}
	}

	protected class DRStateWaitForInput : DRState<DRIntroductionWaveManager>
	{
		public DRStateWaitForInput() :
			base((int)EState.WaitForInput, "WaitForInput")
		{
		}

		public override void Enter(DRIntroductionWaveManager owner)
		{
			base.Enter(owner);

			owner.EventHandler[ID]();
		}

		public override void Update(DRIntroductionWaveManager owner)
		{
			base.Update(owner);

			// While this is set, neither the button nor a tap advances the flow.
			if (owner.IgnoreAdvanceByTouch)
				return;

			DRIntroductionWaveTouchScrCtrl touchCtrl = null;
			foreach (var curr in owner.IntroductionCtrls)
			{
				touchCtrl = curr as DRIntroductionWaveTouchScrCtrl;
				if (touchCtrl != null)
					break;
			}

			// A button press takes priority over a tap and is cleared after use; a tap also plays
			// the button sound before advancing.
			if (owner.IsPushNextButton)
			{
				owner.NextIntroduceEnemy();
				owner.IsPushNextButton = false;
			}
			else if (touchCtrl != null && touchCtrl.IsTouched)
			{
				SysGame.Sound.PlaySE("SE_Cmn_Button_Default");
				owner.NextIntroduceEnemy();
			}
		}
	}
}
