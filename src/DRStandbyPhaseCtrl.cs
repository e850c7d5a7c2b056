/*
 * Runs the standby phase at the start of a wave through a five-state machine whose states are
 * picked by their position in StateList: 0 Idle, 1 MoveWave, 2 Demo, 3 Introduce, 4 InitialSkill.
 * Enabling shows the phase UI and enters MoveWave, which waits for OnStartEnemyMoved to set
 * IsCanTransIntroduction and then routes to the boss demo, the UI introduction or straight to the
 * initial skills. InitialSkill drains pending enemy skill users, schedules LateTrans 0.2 seconds
 * later and drops to Idle. LateTrans then starts the fever, continue or wait phase, unless Update
 * first sees every enemy dead while Idle and jumps to the interval phase.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRStandbyPhaseCtrl : DRPhaseCtrlBase {

	[SerializeField]
	protected UnityEngine.GameObject RefSkillLabel;
	[SerializeField]
	protected DRIntroductionWaveManager RefIntroductionMg;
	[SerializeField]
	protected DRIntroductionBossManager RefIntroductionBossMg;
	[SerializeField]
	protected TweenPosition RefDangerUnitUITweenPosition;	// 危険ユニットのTweenPosition.
	[SerializeField]
	protected TweenPosition RefWaveStartRenditionUITweenPosition;	// ウェーブ開始時演出の「真打登場」とかのやつのTweenPosition.
	[SerializeField]
	protected UILabel RefWaveStartRenditionUILabel;	// ウェーブ開始時演出のやつのラベル.

	/// <summary>
	/// Created once by InitializeStateMachine and kept across later enables.
	/// </summary>
	protected DRStateMachine<DRStandbyPhaseCtrl> StateMachine;

	/// <summary>
	/// Indexed directly by the ChangeState calls throughout this class, so the order of the Add
	/// calls in InitializeStateMachine must match those indices.
	/// </summary>
	protected List<DRState<DRStandbyPhaseCtrl>> StateList;

	private DRIntroductionDemo IntroductionDemo;
	public DRIntroductionDemo EnemyIntroduction
	{
		get
		{
			return IntroductionDemo;
		}
	}

	/// <summary>
	/// Set by OnStartEnemyMoved and consumed by MoveWave.Update, which clears it before choosing
	/// the next state.
	/// </summary>
	public bool IsCanTransIntroduction;

	protected override void Start() {
		base.Start();
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		// 画面設定.
		RefPhaseUIObj.SetActive( true );
		NGUITools.SetActive( RefSkillLabel, false );

		// ステートマシンの初期化(最初の設定).
		InitializeStateMachine();
		// 敵初回登場.
		StateMachine.ChangeState( StateList[ 1 ] );

		// 各コントロールへの通知.
		DRBattleUtility.Inst.BroadcastMessageForControllers( "OnStandbyStarted", SendMessageOptions.DontRequireReceiver );
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		NGUITools.SetActive( RefPhaseUIObj, false );
	}

	protected override void Update()
	{
		base.Update();
		// ChangeNextWaveState runs after the state update every frame, so an Idle state entered
		// during this update is checked at once.
		if( StateMachine != null ) StateMachine.Update();

		ChangeNextWaveState ();
   }
	
	public void OnStartEnemyMoved() {
		IsCanTransIntroduction = true;

		// The support-enemy and route-move resume flags are cleared after resuming, while
		// IsResumeEnemySkill is left as it is here.
		if (DRBattleResumeManager.IsResumeActiveSupportEnemy) {
			DREnemyManager.Inst.ResumeActiveSupportEnemy();
			DRBattleResumeManager.IsResumeActiveSupportEnemy = false;
		}
		if (DRBattleResumeManager.IsResumePopEnemyRouteMove) {
			DREnemyManager.Inst.EnemyPopManager.ResumePopEnemyRouteMove();
			DRBattleResumeManager.IsResumePopEnemyRouteMove = false;
		}
		if (DRBattleResumeManager.IsResumeEnemySkill) {
			DREnemyManager.Inst.ResumeSkill();
		}
	}

	//オブジェクトの機能が無効になった時
	void OnFinishScene()
	{
		RefIntroductionMg.SetActiveButtonLabel( false );
		IntroductionDemo.ClearDemo();
		// Only the introduction component is destroyed, and CancelInvoke drops a pending
		// LateTrans.
		Destroy( IntroductionDemo );
		CancelInvoke();
	}

	#region ステート
	private void InitializeStateMachine() {
		// Later enables reuse the existing machine and state objects instead of building new ones.
		if( StateMachine == null ) {
			StateMachine = new DRStateMachine<DRStandbyPhaseCtrl>( this );
		
			StateList = new List<DRState<DRStandbyPhaseCtrl>>();
			StateList.Add( new DRStateIdle() );
			StateList.Add( new DRStateMoveWave() );
			StateList.Add( new DRStateDemo() );
			StateList.Add( new DRStateIntroduce() );
			StateList.Add( new DRStateInitialSkill() );
		}
	}

	/// 待機中（初期スキル後の遷移待ち）に敵が全滅していたら、撃破後フェーズへ進む.
	protected void ChangeNextWaveState() {
		// Only acts in Idle, which is entered after InitialSkill has scheduled LateTrans;
		// cancelling that call keeps LateTrans from also running once the interval phase has
		// started.
		if( StateMachine == null || StateMachine.StateCurrent != StateList[ 0 ] ) {
			return;
		}
		if( !DREnemyManager.Inst.IsCreatedWave || !DREnemyManager.Inst.AreAllEnemiesDead ) {
			return;
		}
		CancelInvoke( "LateTrans" );
		DRPhaseManager.Inst.StartIntervalPhase();
	}

	/// フィーバーモードを中断するかの確認.
	protected bool IsStopFeverMode() {
		// ボス/エリートのウェーブは、フィーバーモードに入ることができない.
		if( DRPhaseManager.Inst.NowWaveData.Type == DRData.EWaveType.Boss ||
			DRPhaseManager.Inst.NowWaveData.Type == DRData.EWaveType.Elite
			) {
			return true;
		}

		// Reached only for waves other than Boss or Elite; such a wave still blocks fever when it
		// has an EnemyPopSet.
		if(DRPhaseManager.Inst.NowWaveData.EnemyPopSet != null )
		{
			return true;
		}
		return false;
	}

	/// フィーバーモードを中断する.
	protected void StopFeverMode() {
		// フィーバー中なら解除する.
		if( DRPlayerManager.Inst.CatchedFever == true ) {
			DRPlayerManager.Inst.CatchedFever = false;
			DRPlayerManager.Inst.IsInvincible = false;
			DRPlayerManager.Inst.IsFeverModeTakeOver = false;

			// The cast yields null when the current phase is not the fever phase, so KillingCount
			// is only reset on a running fever phase.
			DRFeverModePhaseCtrl phase = DRPhaseManager.Inst.NowPhaseCtrl as DRFeverModePhaseCtrl;
			if( phase ) {
				phase.KillingCount = 0;
			}

			for(int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; i++ ) {
				DRPlayerManager.Inst.RefPlayerCtrls[i].RefFeverAuraObj.SetActive( false );
			}
		}
	}

	/// <summary>
	/// Checks run in a fixed order: a fever resume is handled first and returns when fever can
	/// continue, then a game-over resume, then an ongoing fever takeover; only when none applies
	/// does the wait phase start.
	/// </summary>
	protected void LateTrans() {
		// フィーバー中からのリジューム.
		if ( DRBattleResumeManager.IsResumePlayerFeverMode ) {
			if ( IsStopFeverMode() ) {
				// フィーバー中断.
				DRBattleResumeManager.IsResumePlayerFeverMode = false;
			} else {
				// フィーバー.
				DRPhaseManager.Inst.StartFeverModePhase (false);
				return;
			}
		}

		// プレイヤー死亡からのリジューム.
		if ( DRBattleResumeManager.IsResumeGameOver ) {
			DRPhaseManager.Inst.StartContinuePhase();
			DRPlayerManager.Inst.UnitDead();
			DRBattleResumeManager.IsResumeGameOver = false;
			return;
		}

		// StopFeverMode clears IsFeverModeTakeOver only when CatchedFever is set, and in that case
		// the branch below goes to the wait phase instead of fever.
		if (DRPlayerManager.Inst.IsFeverModeTakeOver && IsStopFeverMode()) {
			StopFeverMode();
		}

		// フィーバーへ遷移.
		if ( DRPlayerManager.Inst.IsFeverModeTakeOver == true ) {
			DRPhaseManager.Inst.StartFeverModePhase(false);
		} else {
			DRPlayerManager.Inst.IsFeverModeTakeOver = false; // 念のためここでも.
			//カウンター可能な敵がいるなら
			if(DREnemyManager.Inst.WaveInfo.AppearedInfos.Find( data => 
				   {
						bool flag = true; //警告抑制
				   		// Find stops at the first appeared enemy whose unit data allows a counter,
				   		// so the danger tween plays once if any such enemy is present.
				   		return data != null && data.Ctrl != null && data.Ctrl.EnemyUnitData != null && data.Ctrl.EnemyUnitData.IsCanCounter == flag;
					}) != null)
			{
				//Tween再生
				this.RefDangerUnitUITweenPosition.ResetToBeginning();
				this.RefDangerUnitUITweenPosition.Play(true);
			}
			//殲滅戦の時
			if( DRPhaseManager.Inst.NowWaveData.Type == DRData.EWaveType.Annihilation )
			{
				//演出テキストの設定が設定されているなら
				if(DRPhaseManager.Inst.NowWaveData.StartRenditionText != null && 0 < DRPhaseManager.Inst.NowWaveData.StartRenditionText.Length )
				{
					//テキストを設定してTween再生
					this.RefWaveStartRenditionUILabel.text = DRPhaseManager.Inst.NowWaveData.StartRenditionText;
					// The wave-start text tween only plays on annihilation waves whose rendition
					// text is non-empty.
					this.RefWaveStartRenditionUITweenPosition.ResetToBeginning();
					this.RefWaveStartRenditionUITweenPosition.Play(true);
				}
			}

			// 各コントロールへの通知.
			DRBattleUtility.Inst.BroadcastMessageForControllers( "OnStandbyFinished", SendMessageOptions.DontRequireReceiver );
			DRPhaseManager.Inst.StartWaitPhase();
		}
	}

	// イントロダクション表示状態の確認.
	private bool CheckIntroductionDisplay() {
		bool isIntroductionDisplay = true;
		if (DRPlayerPrefs.HasKey(DRCommonUIUtility.IntroductionSaveKey))
		{
			// Defaults to true when nothing is saved; Boolean.Parse throws FormatException if the
			// stored string is not a boolean.
			isIntroductionDisplay = System.Boolean.Parse(DRPlayerPrefs.GetString (DRCommonUIUtility.IntroductionSaveKey));
		}

		return isIntroductionDisplay;
	}
	#endregion

	public void InitEnemyIntroduction() {
		// Adds a new DRIntroductionDemo component on each call; DRQuestStartDemoPhaseCtrl calls it
		// from its OnEnable and then waits for EnemyIntroduction.IsLoaded.
		IntroductionDemo = gameObject.AddComponent<DRIntroductionDemo>();
	}

	#region StandbyState
	// 待機状態.
	private class DRStateIdle : DRState<DRStandbyPhaseCtrl>
	{
		public DRStateIdle() : base( 0, "Idle" ) {}
		public override void Enter( DRStandbyPhaseCtrl owner )
		{
			base.Enter( owner );
		}
		public override void Update (DRStandbyPhaseCtrl owner)
		{
			base.Update (owner);
		}
	}
	// 出現演出移動中.
	private class DRStateMoveWave : DRState<DRStandbyPhaseCtrl>
	{
		public DRStateMoveWave() : base( 1, "MoveWave" ) {}
		public override void Enter( DRStandbyPhaseCtrl owner )
		{
			base.Enter(owner);
			DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive( true );

			// Skill gauge charge is applied only on the first loop of the phase; a player with
			// SpResetFlag drops to 0 and has the flag cleared instead of gaining charge.
			if( DRPhaseManager.Inst.NowPhaseLoopCount == 0 ) {
				CheckSkillGaugeCharge();
			}
		}
		public override void Update (DRStandbyPhaseCtrl owner)
		{
			base.Update (owner);

			//イントロ再生可能か
			if(owner.IsCanTransIntroduction)
			{
				owner.IsCanTransIntroduction = false;

				bool isBossWave = DRPhaseManager.Inst.NowWaveData.IsBossWave();
				bool isBossBGWaitDemo = false;

				// On a resume, the boss demo and UI introduction are skipped unless the resume
				// came from the enemy introduction, whose flag is cleared. Example: a resume with
				// IsResumeIntroductionEnemy false on a boss wave goes straight to InitialSkill.
				if ( DRBattleResumeManager.IsResume ) {
					if ( DRBattleResumeManager.IsResumeIntroductionEnemy ) {
						DRBattleResumeManager.IsResumeIntroductionEnemy = false;
					} else {
						isBossBGWaitDemo = true;
					}
				}

				if ( isBossWave && !isBossBGWaitDemo ) {
					owner.StateMachine.ChangeState(owner.StateList[ 2 ]);
				} else if ( owner.CheckIntroductionDisplay () && !isBossBGWaitDemo ) {
					owner.StateMachine.ChangeState(owner.StateList[ 3 ]);
				} else {
					owner.StateMachine.ChangeState(owner.StateList[ 4 ]);
				}

				DRPlayerManager.Inst.SetFaceAll( DRConstant.FacialAnimType.Default );
			}
		}

		private void CheckSkillGaugeCharge() {
			foreach( DRPlayerCtrl player in DRPlayerManager.Inst.RefPlayerCtrls ) {
				if( player.SpResetFlag ) {
					player.NowSPValue = 0;
					player.SpResetFlag = false;
				} else {
					player.NowSPValue += player.ReceivedSkillEffect.SkillGaugeCharge;
				}
			}
		}
	}
	// ボス演出中.
	private class DRStateDemo : DRState<DRStandbyPhaseCtrl>
	{
		public DRStateDemo() : base( 2, "Demo" ) {}
		public override void Enter( DRStandbyPhaseCtrl owner )
		{
			base.Enter(owner);

			DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive( false );

			// 紹介実行.
			owner.IntroductionDemo.StartDemo();

			// フィーバーモードの中断判定.
			if ( owner.IsStopFeverMode() ) {
				owner.StopFeverMode();
			}
		}
		public override void Update (DRStandbyPhaseCtrl owner)
		{
			base.Update(owner);

			// isBossBGWaitDemo is recomputed each frame and only becomes true while the demo is in
			// IntroduceMain with the boss UI active and finished.
			DRIntroductionDemo.IntroductionType type = owner.IntroductionDemo.GetIntroductionType();
			bool isBossBGWaitDemo = false;

			if ( type == DRIntroductionDemo.IntroductionType.IntroduceMain ) {

				//ボス演出ここ

				if(owner.RefIntroductionBossMg.gameObject.activeSelf == false) {

					// ボーナスウェーブか.
					if ( DRPhaseManager.Inst.NowWaveData.Type == DRData.EWaveType.BonusRareMonster
						|| DRPhaseManager.Inst.NowWaveData.Type == DRData.EWaveType.BonusSweep
						) {
						// 表示しない.
					} else {
						// Reached for every wave type except the two bonus types, which never show
						// the boss UI.
						NGUITools.SetActive( owner.RefIntroductionBossMg.gameObject, true );
					}
				}

				if (owner.RefIntroductionBossMg.gameObject.activeSelf) {
					isBossBGWaitDemo = owner.RefIntroductionBossMg.IsFinished;
				}

				// A finished boss UI skips the whole demo; otherwise, once skipping is allowed, a
				// touch or the boss UI's IsNext skips one step, with the button sound only for a
				// touch.
				if( isBossBGWaitDemo ) {
					owner.IntroductionDemo.SkipDemoAll();
				} else if ( owner.IntroductionDemo.IsAbleSkip() ) {
					if ( owner.IntroductionDemo.IsTouchEnded() || owner.RefIntroductionBossMg.IsNext ) {

						if ( owner.IntroductionDemo.IsTouchEnded() ) {
							SysGame.Sound.PlaySE( "SE_Cmn_Button_Default" );
						}

						// スキップ実行.
						owner.IntroductionDemo.SkipDemo();
					}
				} else {
					// スキップ可能まで時間を進める.
					owner.IntroductionDemo.UpdateSkipTime();
				}
			}

			// The state waits while the introduction component is enabled; once it is disabled, it
			// moves to Introduce, or to InitialSkill when the intro display setting is off or the
			// boss UI finished this frame.
			if(owner.IntroductionDemo.enabled == true )
			{
				return;
			}
			if ( !owner.CheckIntroductionDisplay() ) {
				owner.StateMachine.ChangeState(owner.StateList[ 4 ]);
			} else {
				if ( isBossBGWaitDemo ) {
					owner.StateMachine.ChangeState(owner.StateList[ 4 ]);
				} else {
					owner.StateMachine.ChangeState(owner.StateList[ 3 ]);
				}
			}
		}
		public override void Exit (DRStandbyPhaseCtrl owner)
		{
			base.Exit (owner);
			if ( owner.RefIntroductionBossMg.gameObject.activeSelf ) {
				NGUITools.SetActive( owner.RefIntroductionBossMg.gameObject, false );
			}
		}
	}
	// UI演出中.
	private class DRStateIntroduce : DRState<DRStandbyPhaseCtrl>
	{
		public DRStateIntroduce() : base( 3, "Introduce" ) {}
		public override void Enter( DRStandbyPhaseCtrl owner )
		{
			base.Enter(owner);

			DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive( false );

			NGUITools.SetActive( owner.RefIntroductionMg.gameObject, true );
		}
		public override void Update (DRStandbyPhaseCtrl owner)
		{
			base.Update(owner);

			if( owner.RefIntroductionMg.IsFinished ) {
				owner.StateMachine.ChangeState(owner.StateList[ 4 ]);
			}
		}
		public override void Exit (DRStandbyPhaseCtrl owner)
		{
			base.Exit (owner);
			NGUITools.SetActive( owner.RefIntroductionMg.gameObject, false );
		}
	}

	// 初期SKILL使用中.
	private class DRStateInitialSkill : DRState<DRStandbyPhaseCtrl>
	{
		public DRStateInitialSkill() : base( 4, "InitialSkill" ) {}
		public override void Enter (DRStandbyPhaseCtrl owner)
		{
			base.Enter (owner);
			DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive( true );

			// Each pass plays the skill user's animation and then removes it; the loop relies on
			// RemoveNewSkillUser lowering GetNewSkillCount.
			while (0 < DREnemyManager.Inst.GetNewSkillCount()) {
				SkillUserAnimPlay ();

				DestroySkillUser (owner);
			}

			if( DRBattleResumeManager.IsResumeCancelEnemyFeverSkill ) {
				DRBattleResumeManager.IsResumeCancelEnemyFeverSkill = false;
			}
			if ( DRBattleResumeManager.IsResumeCancelEnemyHelperEscapeSkill ) {
				DRBattleResumeManager.IsResumeCancelEnemyHelperEscapeSkill = false;
			}
				
			// LateTrans is scheduled before switching to Idle, where ChangeNextWaveState may
			// cancel it if the wave is already cleared.
			owner.Invoke("LateTrans", 0.2f);
			owner.StateMachine.ChangeState(owner.StateList[ 0 ]);
		}

		public override void Update (DRStandbyPhaseCtrl owner)
		{
			base.Update (owner);
		}

		private void SkillUserAnimPlay() {
			DREnemyManager.Inst.SkillUserPlayAnim ();
		}

		private void DestroySkillUser(DRStandbyPhaseCtrl owner)
		{
			DREnemyManager.Inst.RemoveNewSkillUser ();
		}
	}

	#endregion
}
