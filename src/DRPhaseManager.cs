/*
 * Runs a battle as a sequence of phases by enabling one phase controller component and disabling
 * the one before it. At scene start it publishes itself as the static instance, creates a loading
 * indicator, resets time scales, sets the wave index to -1, enters the quest start demo phase and
 * starts loading the quest's sounds. A coroutine waits for battle initialization, then either
 * restores a resumed battle or starts fresh, plays the opening BGM and removes the indicator. The
 * public start methods switch phases through SetEnableCtrl, and StartInitialWavePhase advances
 * NowTournament, the index into the current route's wave list that NowWaveData reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;



/// <summary>
/// Bバトル時のフェーズ制御
/// </summary>
public class DRPhaseManager : MonoBehaviour
{
	#region public変数
	[SerializeField] DRBackgroundMove RefBgMove;

	/// <summary>
	/// 3Dカメラ
	/// </summary>
	public Camera Ref3DCamera;
	
	/// <summary>
	/// 2D共通UIカメラ
	/// </summary>
	public Camera Ref2DCommonUICamera;

	/// <summary>
	/// 読み込みロード画像のプレハブ
	/// </summary>
	public GameObject RefLoadingUIPf;

	#region フェーズごとの変数
	#region スタート演出
	[SerializeField] DRPhaseCtrlBase QuestStartDemoPhaseCtrl;
	
	/// <summary>
	/// テスト用のデモを配置する親オブジェクト
	/// </summary>
	public GameObject TestDemoParent;
	#endregion
	#region スタート
	[SerializeField] DRPhaseCtrlBase BattleStartPhaseCtrl;
	#endregion
	#region ウェーブ開始時初期化
	[SerializeField] DRPhaseCtrlBase InitialWavePhaseCtrl;
	#endregion
	#region 解説待機
	[SerializeField] DRPhaseCtrlBase StandbyPhaseCtrl;
	#endregion
	#region 戦闘待機・戦闘準備
	[SerializeField] DRPhaseCtrlBase WaitPhaseCtrl;
	#endregion
	#region 戦闘
	[SerializeField] DRPhaseCtrlBase ActivePhaseCtrl;
	#endregion
	#region フィーバーモード
	[SerializeField] DRPhaseCtrlBase FeverModePhaseCtrl;
	#endregion
	#region 撃破後
	[SerializeField] DRPhaseCtrlBase IntervalPhaseCtrl;
	#endregion
	#region 時間切れ
	[SerializeField] DRPhaseCtrlBase DeadlinePhaseCtrl;
	#endregion
	#region 結果等後の次ウェーブ
	[SerializeField] DRPhaseCtrlBase NextWavePhaseCtrl;
	#endregion
	#region 継続or終了確認
	[SerializeField] DRPhaseCtrlBase ContinuePhaseCtrl;
	#endregion
	#region チュートリアル継続確認
	[SerializeField] DRPhaseCtrlBase TutorialContinuePhaseCtrl;
	#endregion
	#region 結果
	[SerializeField] DRPhaseCtrlBase ResultPhaseCtrl;
	#endregion
	#endregion
	#endregion

	
	#region protected変数
	/// <summary>
	/// 現在のフェーズ
	/// </summary>
	protected DRConstant.PhaseType NowPhaseType = DRConstant.PhaseType.Nothing;

	/// <summary>
	/// 1つ前のフェーズ
	/// </summary>
	protected DRConstant.PhaseType PrePhaseType = DRConstant.PhaseType.Nothing;
	#endregion

	#region private変数
	/// <summary>
	/// サウンド読み込みラベル
	/// </summary>
	private string _soundLoadLabel = string.Empty;
	#endregion

	#region プロパティ
	/// <summary>
	/// Assigned in both OnEnable and OnStartScene; other battle code, such as the drop records,
	/// reaches this manager through it.
	/// </summary>
	public static DRPhaseManager Inst { get; protected set; }

	/// <summary>
	/// フェーズ動作に必要なものがまとめられているオブジェクト
	/// </summary>
	public GameObject CtrlsObj { get; protected set; }

	/// <summary>
	/// 現在のトーナメント数
	/// </summary>
	public int NowTournament { get; set; }

	/// <summary>
	/// 現在のフェーズ
	/// </summary>
	public DRPhaseCtrlBase NowPhaseCtrl { get; protected set; }
	
	/// <summary>
	/// 現在のフェーズのループ数（0始まり）
	/// </summary>
	public int NowPhaseLoopCount { get; protected set; }

	/// <summary>
	/// 読み込みロード画像
	/// </summary>
	public DRBattleLoadIconCtrl BattleLoadingCtrl { get; protected set; }
	

	#region バトル追加情報用変数初期化

	/// <summary>
	/// バトル用のイベント情報データ
	/// </summary>
	public DRData.DRDataQuestEvent NowQuestEventData { get; protected set; }

	#endregion

	/// <summary>
	/// 現在のクエストグループ情報
	/// </summary>
	public DRData.DRDataQuestGroup QuestGroupData
	{
		// With no current quest this falls back to quest group 1.
		get { return DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest == null ? DRData.DRDataManager.Instance.QuestManager.GetQuestGroup(1) : DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Group; }
	}

	/// <summary>
	/// 現在のクエスト情報
	/// </summary>
	public DRData.DRDataQuest QuestData
	{
		get
		{
			if (DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest == null)
			{
				if (QuestGroupData == null)
				{
					return null;
				}
				// With no current quest this falls back to the first quest of the fallback group,
				// or null if that group does not exist.
				return QuestGroupData.QuestList[0];
			}
			return DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Quest;
		}
	}

	/// <summary>
	/// 使用中のウェーブルート情報
	/// </summary>
	public DRData.DRDataRoute UseWaveRouteData
	{
		// No fallback here, so this needs a current quest.
		get { return DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest.Route; }
	}

	/// <summary>
	/// 現在のウェーブ情報
	/// </summary>
	public DRData.DRDataWave NowWaveData
	{
		// Returns null for -1; any other value indexes the wave list directly and must be below
		// WaveList.Count.
		get { return NowTournament >= 0 ? UseWaveRouteData.WaveList[NowTournament] : null; }
	}

	/// <summary>
	/// 1つ前の前ウェーブ情報
	/// </summary>
	public DRData.DRDataWave PreviousWaveData
	{
		get
		{
			// For NowTournament 0, preNo is -1 and the result is null; for 3 it returns wave 2
			// when the list has at least three waves.
			int preNo = NowTournament - 1;
			if (preNo >= 0 && preNo < UseWaveRouteData.WaveList.Count)
			{
				return UseWaveRouteData.WaveList[preNo];
			}
			return null;
		}
	}

	/// <summary>
	/// 現在のフェーズ
	/// </summary>
	public DRConstant.PhaseType NowPhase
	{
		get { return NowPhaseType; }
		protected set { NowPhaseType = value; }
	}
	
	public bool IsLoadedSound
	{
		get
		{
			// Each call that finds the sound loaded while the indicator exists adds 10 to the
			// indicator's progress.
			bool result = SysGame.Sound.IsLoadedSound(_soundLoadLabel);
			if (result && BattleLoadingCtrl != null)
			{
				BattleLoadingCtrl.AddLoadedSound(10f);
			}
			return result;
		}
	}
	#endregion

	void Awake()
	{
		// Battle cameras stay off from the moment the component wakes until the scene sets them
		// up.
		CameraOff();
	}
	
	#region イベント

	/// <summary>
	/// バトルシーン開始時
	/// 
	///			外部からマージしたため内部で初期化されていない変数を初期化
	/// </summary>
	void OnStartScene()
	{
		// Set first so the static refers to this instance for the rest of start-up.
		Inst = this;

		// ユーザーが調整できるようにタイムスケールや残機表示位置を初期化する。
		DRBattleUtility.Inst.InitializeCommonUIBattleSetting();

		// The indicator must exist before AddLoadCount, which does nothing without it.
		GameObject ctrl = DRUtility.Instantiate(RefLoadingUIPf, DRBattleUtility.Inst.Ref2DForegroundUIPanel.transform);
		BattleLoadingCtrl = ctrl.GetComponent<DRBattleLoadIconCtrl>();
		AddLoadCount();

		//タイムスケールリセット
		for (int i = 0; i < DRTime.GroupCount; i++)
		{
			// Resets each time group, index 0 through GroupCount - 1, to normal speed.
			DRTime.SetTimeScale((DRTime.Group)i, 1.0f);
		}

		CtrlsObj = this.gameObject.transform.parent.gameObject;

		// Starting at -1 makes the first increment in StartInitialWavePhase land on wave 0.
		NowTournament = -1;

		DRConstant.UnitChangeTimeFreeze = true;

		DRShieldSkillManager.Inst.AllReset();

		// The active event is resolved once, from server time at scene start.
		NowQuestEventData = QuestGroupData.GetActiveEvent(DRServerTime.Time);

		DRBattleUtility.Inst.SpecialClearConditionManager.SetSpecialClearCondition();

		DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(false); 

		StartQuestStartDemoPhase();

		// Cleared before LoadSound stores the new label.
		_soundLoadLabel = string.Empty;
		LoadSound();

		SysGame.Sound.StartBattle();
	}

	void OnEnable()
	{
		Inst = this;
	}

	void OnFinishScene()
	{
		NowPhaseType = DRConstant.PhaseType.Nothing;
		PrePhaseType = DRConstant.PhaseType.Nothing;

		// Disables the current controller directly, so a phase must be active here; SetDisableCtrl
		// below then finds no controller and returns early.
		NowPhaseCtrl.enabled = false;
		NowPhaseCtrl = null;

		// Returns the loop count and the wave index to their pre-battle values.
		NowPhaseLoopCount = -1;
		NowTournament = -1;

		CameraOff();

		SetDisableCtrl();

		RefBgMove.enabled = false;

		//フィールドで持っていた情報のリセット 現在 DRBattleUtility.Inst ないのものはフィールドにもどす
		DRBattleUtility.Inst.FinalizeCommonUIBattleSetting();

		SysGame.Sound.StopBGM("BGM_Battle_Fever_Enemy", SysSound.FadeTimeType.Middle);
		SysGame.Sound.EndBattle();
	}

	#endregion

	#region パブリックメソッド
	
	/// <summary>
	/// クエスト開始デモフェーズ開始
	/// </summary>
	public void StartQuestStartDemoPhase()
	{
		SetEnableCtrl(DRConstant.PhaseType.QuestStartDemo);
		// StartCoroutine runs the wait up to its first yield before CreateWave is called.
		StartCoroutine(InitializeSettingWait());

		DREnemyManager.Inst.CreateWave();
	}
	
	/// <summary>
	/// スタートフェーズ開始
	/// </summary>
	public void StartBattleStartPhase()
	{
		SetEnableCtrl(DRConstant.PhaseType.Start);
	}
	
	/// <summary>
	/// 戦闘開始前ウェーブ開始フェーズ
	/// </summary>
	public void StartInitialWavePhase()
	{
		// A resume restores the wave index and loop count from saved data and clears the flag, so
		// the next call advances normally.
		if (DRBattleResumeManager.IsResumeNowTournament)
		{
			NowTournament = DRBattleResumeManager.WaveData.NowTournament;
			NowPhaseLoopCount = DRBattleResumeManager.WaveData.NowLoopCount;
			DRPlayerManager.Inst.AlreadyStolen = DRBattleResumeManager.PlayerData.AlreadyStolen;
			DRBattleResumeManager.IsResumeNowTournament = false;
		}
		else
		{
			// From -1 this gives wave 0, and each later call moves one wave along the route.
			NowTournament++;

			NowPhaseLoopCount = -1;
		}
		SetEnableCtrl(DRConstant.PhaseType.InitialWave);
		// Read after NowTournament is updated, so the setting comes from the wave being entered.
		DRPlayerManager.Inst.SetNoChangeWave(NowWaveData.IsNoChange);
		SysGame.Sound.StopBGM("BGM_Battle_Fever_Enemy", SysSound.FadeTimeType.Middle);
	}

	/// <summary>
	/// 解説等実行フェーズ開始
	/// </summary>
	public void StartStandbyPhase(bool reset = false)
	{
		// With reset, the count goes from -1 to 0; otherwise it goes up by one on each re-entry,
		// for example 0 to 1.
		if (reset)
		{
			NowPhaseLoopCount = -1;
		}
		NowPhaseLoopCount++;
		SetEnableCtrl(DRConstant.PhaseType.Standby);
	}

	/// <summary>
	/// 戦闘待機フェーズ開始
	/// </summary>
	public void StartWaitPhase()
	{
		//チュートリアル終了してるならメニューボタン使える
		if (DRTutorialUtility.IsEndAllTutorial())
		{
			DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(true);
		}

		SetEnableCtrl(DRConstant.PhaseType.Wait);
	}

	/// <summary>
	/// フィーバーモードフェーズ開始
	/// </summary>
	/// <param name="ContinueAttack"></param>
	public void StartFeverModePhase(bool ContinueAttack)
	{
		// If FeverMode is already current, the running controller is returned and only
		// ContinueAttack changes.
		DRFeverModePhaseCtrl feverCtrl = SetEnableCtrl(DRConstant.PhaseType.FeverMode) as DRFeverModePhaseCtrl;
		feverCtrl.ContinueAttack = ContinueAttack;
	}

	/// <summary>
	/// 撃破後フェーズ開始
	/// </summary>
	public void StartIntervalPhase()
	{
		SetEnableCtrl(DRConstant.PhaseType.Interval);
	}

	/// <summary>
	/// 時間切れフェーズ開始
	/// </summary>
	public void StartDeadlinePhase()
	{
		SetEnableCtrl(DRConstant.PhaseType.Deadline);
	}

	/// <summary>
	/// 撃破後の次へなど実行後次ウェーブ開始フェーズ
	/// </summary>
	public void StartNextWavePhase()
	{
		// Adds the experience of the wave just cleared; NowTournament moves on only in
		// StartInitialWavePhase.
		DRPlayerManager.Inst.RefPlayerExp += Inst.NowWaveData.Experience;
		DRBGCtrl.Inst.ResetDeadline();
		DRPlayerManager.Inst.ClearShotConversionUsedNumAtWave();
		SetEnableCtrl(DRConstant.PhaseType.NextWave);
	}

	/// <summary>
	/// 継続・終了選択フェーズ
	/// </summary>
	public void StartContinuePhase()
	{
		SetEnableCtrl(DRConstant.PhaseType.Continue);
	}

	/// <summary>
	/// チュートリアル継続・終了選択フェーズ
	/// </summary>
	public void StartTutorialContinuePhase()
	{
		SetEnableCtrl(DRConstant.PhaseType.TutorialContinue);
	}

	/// <summary>
	/// 結果フェーズ開始
	/// </summary>
	public void StartResultPhase()
	{
		DRPlayerManager.Inst.SetResultPhaseUnitSize();
		SetEnableCtrl(DRConstant.PhaseType.Result);
	}

	/// <summary>
	/// 時間切れなどで戦いを終了する場合は、このメソッドを呼び出す
	/// 時間切れフェーズを開始する
	/// </summary>
	public void OnReachedDeadline()
	{
		StartDeadlinePhase();
	}

	/// <summary>
	/// バトルフェーズの終了
	/// </summary>
	public void OnFinishBattlePhase()
	{
	}

	/// <summary>
	/// プレイヤースキル選択開始
	/// </summary>
	/// <param name="playerCtrl"></param>
	public void StartSkillSelect(DRPlayerCtrl playerCtrl)
	{
		// Direction is skipped only when the battle is already Active and the skill belongs to the
		// active player; any other case switches to Active first.
		bool skipDirectionRequest = (NowPhase == DRConstant.PhaseType.Active && playerCtrl == DRPlayerManager.Inst.ActivePlayerCtrl);
		if (NowPhase != DRConstant.PhaseType.Active)
		{
			//フィーバー中でも即死等で終了時にスキルメニューを開くと止める
			SetEnableCtrl(DRConstant.PhaseType.Active);
		}
		DRActivePhaseCtrl ctrl = NowPhaseCtrl as DRActivePhaseCtrl;
		ctrl.TransitionToPlayerSkill(playerCtrl, skipDirectionRequest, null);
	}

	/// <summary>
	/// プレイヤーアイテムスキル選択開始
	/// </summary>
	/// <param name="battleItemCtrl"></param>
	public void StartBattleItemSelect(DRBattleItemCtrl battleItemCtrl)
	{
		bool skipDirectionRequest = false;
		if (NowPhase != DRConstant.PhaseType.Active)
		{
			SetEnableCtrl(DRConstant.PhaseType.Active);
		}
		// Item skills always go through the first player control.
		DRPlayerCtrl playerCtrl = DRPlayerManager.Inst.RefPlayerCtrls[0];
		DRActivePhaseCtrl ctrl = NowPhaseCtrl as DRActivePhaseCtrl;
		ctrl.TransitionToPlayerSkill(playerCtrl, skipDirectionRequest, battleItemCtrl);
	}

	/// <summary>
	/// プレイヤースキルメニューが開かれた。
	/// </summary>
	public void OnPlayerSkillMenuOpened()
	{
		DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(false);
	}

	/// <summary>
	/// プレイヤースキルメニューからのキャンセル動作完了
	/// </summary>
	public void OnPlayerSkillMenuCancelClosed()
	{
		DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(true);
	}

	/// <summary>
	/// プレイヤースキルメニューからのスキル発動動作完了
	/// </summary>
	public void OnPlayerSkillMenuSelectClosed()
	{
		DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(true);
	}
	
	/// <summary>
	/// プレイヤー攻撃フェーズ開始
	/// </summary>
	public void StartPlayerAttack()
	{
		// If Active is already current, the existing controller is used without being re-enabled.
		DRActivePhaseCtrl ctrl = SetEnableCtrl(DRConstant.PhaseType.Active) as DRActivePhaseCtrl;
		ctrl.StartPlayerAttack();
		DRBattleMenuButtonActiveCtrl.Inst.SetButtonActive(true);
	}
	
	public void AddLoadedValue(float val)
	{
		if (BattleLoadingCtrl == null)
		{
			return;
		}
		BattleLoadingCtrl.AddLoadedValue(val);
	}
	#endregion
	
	#region プロテクテッドメソッド
	/// <summary>
	/// 指定したプレイフェーズを実行させる
	/// </summary>
	/// <returns>実行させたPhaseCtrl。</returns>
	protected DRPhaseCtrlBase SetEnableCtrl(DRConstant.PhaseType phaseCtrlType)
	{
		// Requesting the current phase returns its controller untouched, so the controller is not
		// restarted.
		if (phaseCtrlType == NowPhase)
		{
			return NowPhaseCtrl;
		}
		// The previous controller is disabled before the new one is looked up.
		SetDisableCtrl();
		DRPhaseCtrlBase toEnableCtrl = null;

		switch (phaseCtrlType)
		{
			case DRConstant.PhaseType.QuestStartDemo:
				toEnableCtrl = QuestStartDemoPhaseCtrl;
				break;
			case DRConstant.PhaseType.Start:
				toEnableCtrl = BattleStartPhaseCtrl;
				break;
			case DRConstant.PhaseType.InitialWave:
				toEnableCtrl = InitialWavePhaseCtrl;
				break;
			case DRConstant.PhaseType.Standby:
				toEnableCtrl = StandbyPhaseCtrl;
				break;
			case DRConstant.PhaseType.Wait:
				toEnableCtrl = WaitPhaseCtrl;
				break;
			case DRConstant.PhaseType.Active:
				toEnableCtrl = ActivePhaseCtrl;
				break;
			case DRConstant.PhaseType.FeverMode:
				toEnableCtrl = FeverModePhaseCtrl;
				break;
			case DRConstant.PhaseType.Interval:
				toEnableCtrl = IntervalPhaseCtrl;
				break;
			case DRConstant.PhaseType.Deadline:
				toEnableCtrl = DeadlinePhaseCtrl;
				break;
			case DRConstant.PhaseType.NextWave:
				toEnableCtrl = NextWavePhaseCtrl;
				break;
			case DRConstant.PhaseType.Continue:
				toEnableCtrl = ContinuePhaseCtrl;
				break;
			case DRConstant.PhaseType.TutorialContinue:
				toEnableCtrl = TutorialContinuePhaseCtrl;
				break;
			case DRConstant.PhaseType.Result:
				toEnableCtrl = ResultPhaseCtrl;
				break;
		}

		// A type with no case or an unassigned field returns null and leaves the phase at Nothing,
		// because the old controller is already off.
		if (toEnableCtrl != null)
		{
			NowPhase = phaseCtrlType;
			NowPhaseCtrl = toEnableCtrl;
			NowPhaseCtrl.enabled = true;
		}
		return toEnableCtrl;
	}

	/// <summary>
	/// フェーズ実行を終了する
	/// </summary>
	protected void SetDisableCtrl()
	{
		if (NowPhaseCtrl == null)
		{
			return;
		}
		// Resetting to Nothing lets the next SetEnableCtrl call for the same type switch again
		// instead of taking the shortcut.
		NowPhase = DRConstant.PhaseType.Nothing;
		NowPhaseCtrl.enabled = false;
		NowPhaseCtrl = null;
	}

	/// <summary>
	/// 戦闘用の初期化設定の終了待ち
	/// </summary>
	/// <returns></returns>
	protected IEnumerator InitializeSettingWait()
	{
		while (!DRBattleUtility.Inst.IsEndAllInitializeSetting)
		{
			// Waits one frame per check.
			yield return 0; //終わるまで待機
		}
		DRUtility.UnloadUnusedAssets();

		bool isResume = false;
		// Runs on both the resume path and the fresh-battle path.
		DRPlayerManager.Inst.ResumeStealSkill();
		if (DRBattleResumeManager.IsResume)
		{
			// The saved wave index is set temporarily so NowWaveData and the resume calls below
			// see that wave; it is set back to -1 afterwards, and StartInitialWavePhase
			// establishes the index.
			NowTournament = DRBattleResumeManager.WaveData.NowTournament;
			DRPlayerManager.Inst.BattleResume();
			DREnemyManager.Inst.BattleResume();
			DRBattleItemManager.Inst.BattleResume();

			yield return StartCoroutine(DREnemyManager.Inst.ResumePopEnemy());
			
			//ウェーブ途中からの復帰でボスウェーブなら、そのウェーブのBGMを再生する
			if (DRBattleResumeManager.BattleResumeType != DRConstant.BattleResumeType.WaveStart && NowWaveData.IsBossWave())
			{
				SysGame.Sound.PlayBGM(UseWaveRouteData.WaveList[NowTournament].BGMID);
				isResume = true;
			}
			
			NowTournament = -1;
		}
		else
		{
			DRPlayerManager.Inst.ShowEnduranceIcon();
			// 新しいバトルは前のバトルの行動ログ（敗北の記録も）を持ち越さない
			DRTemporaryGameData.DRActionLogData.ClearTempActionLog();
		}
		
		if (!isResume)
		{
			SysGame.Sound.PlayBGM(UseWaveRouteData.WaveList[0].BGMID);
		}
		SysGame.Sound.PlaySE("SE_Btl_UI_Start_Quest", null, 0f); // クエスト開始ボタンのSEを再生

		// The indicator is removed once start-up is done; AddLoadedValue and IsLoadedSound check
		// for null afterwards.
		if (BattleLoadingCtrl != null)
		{
			Destroy(BattleLoadingCtrl.gameObject);
			BattleLoadingCtrl = null;
		}

		yield break;
	}

	#endregion

	#region プライベートメソッド
	private void CameraOff()
	{
		DRBattleUtility battleUtility = DRBattleUtility.Inst;
		battleUtility.Ref2DDefaultCamera.enabled = false;
		battleUtility.Ref2DMiddleCamera.enabled = false;
		battleUtility.Ref3DDefaultCamera.enabled = false;
		battleUtility.Ref3DMiddleCamera.enabled = false;
		battleUtility.Ref3DForegroundCamera.enabled = false;
		battleUtility.Ref3DBackgroundCamera.enabled = false;

		// The foreground 2D camera stays on and clears with a black background.
		battleUtility.Ref2DForegroundCamera.clearFlags = CameraClearFlags.Skybox;
		battleUtility.Ref2DForegroundCamera.backgroundColor = Color.black;
	}

	/// <summary>
	/// 読み込み割合バーのMaxをセットする
	/// </summary>
	private void AddLoadCount()
	{
		if (BattleLoadingCtrl == null)
		{
			return;
		}
		
		// Counts the non-null enemy slots across all waves, skipping waves without a formation,
		// then adds fixed counts that total 36; waves holding 3, 2 and 1 enemies give a maximum of
		// 42.
		int enemyNum = 0;
		for (int i = 0; i < UseWaveRouteData.WaveList.Count; i++)
		{
			DRData.DRDataBattleFormation battleFormation = UseWaveRouteData.WaveList[i].Formation;
			if (battleFormation == null)
			{
				continue;
			}
			for (int j = 0; j < battleFormation.EnemyPositionBattleInfoArray.Length; j++)
			{
				if (battleFormation.EnemyPositionBattleInfoArray[j] != null)
				{
					enemyNum++;
				}
			}
		}
		int basicCount = 6;
		int bgImageCount = 10;
		int playerModelCount = 10;
		int enemyModelCount = 10;
		
		int totalCount = enemyNum + basicCount + playerModelCount + enemyModelCount + bgImageCount;
		
		BattleLoadingCtrl.AddLoadMaxValue(totalCount);
	}
	
	private void LoadSound()
	{
		List<int> bgmIDs = new List<int>();
		// Only the first Boss or Elite wave's BGM is collected, because of the break.
		foreach (var waveData in UseWaveRouteData.WaveList)
		{
			if (waveData.Type == DRData.EWaveType.Boss || waveData.Type == DRData.EWaveType.Elite)
			{
				bgmIDs.Add(waveData.BGMID);
				break;
			}
		}
		
		List<int> bossRenditionIDs = new List<int>();
		List<int> bossRenditionAppearances = new List<int>();
		foreach (var waveData in UseWaveRouteData.WaveList)
		{
			// Every boss wave adds its start and appearance rendition IDs, kept in the same order
			// in two parallel lists.
			if (waveData.IsBossWave())
			{
				bossRenditionIDs.Add(waveData.StartRenditionID);
				bossRenditionAppearances.Add(waveData.AppearanceRendition);
			}
		}

		List<int> summonIDs = new List<int>();

		// The main party plus the selected helper unit, if one was chosen; voices use this same
		// list below.
		List<DRData.DRDataPlayerUnitInstance> unitList = new List<DRData.DRDataPlayerUnitInstance>();
		{
			DRData.DRDataUnitManager manager = DRData.DRDataManager.Instance.UnitManager;
			foreach (DRData.DRDataPlayerUnitInstance unit in manager.PlayerMainParty.PlayerUnitList)
			{
				unitList.Add(unit);
			}
			if (DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData != null)
			{
				unitList.Add(DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData);
			}
		}
		foreach (DRData.DRDataPlayerUnitInstance unit in unitList)
		{
			if (unit.ActiveSkill == null)
			{
				continue;
			}
			
			// Summon IDs come from damage skills directly and from the normal skills of a random
			// skill; repeated IDs are kept.
			if (unit.ActiveSkill.Type == DRData.EPlayerSkillType.Damage)
			{
				DRData.DRDataActiveSkillActionPlayerDamage action = unit.ActiveSkill.Action as DRData.DRDataActiveSkillActionPlayerDamage;
				if (action.IsSummon)
				{
					summonIDs.Add(action.SummonID.Value);
				}
			}
			else if (unit.ActiveSkill.Type == DRData.EPlayerSkillType.Random)
			{
				DRData.DRDataActiveSkillActionPlayerRandom randomAction = DRData.DRDataManager.Instance.SkillManager.GetPlayerActiveSkillAction(unit.ActiveSkill.ID) as DRData.DRDataActiveSkillActionPlayerRandom;
				List<DRData.DRDataActiveSkillPlayer> skillPlayers = randomAction.GetNormalSkills();
				foreach (DRData.DRDataActiveSkillPlayer randomSkill in skillPlayers)
				{
					if (randomSkill.Type == DRData.EPlayerSkillType.Damage)
					{
						DRData.DRDataActiveSkillActionPlayerDamage action = (DRData.DRDataActiveSkillActionPlayerDamage)randomSkill.Action;
						if (action.IsSummon)
						{
							summonIDs.Add(action.SummonID.Value);
						}
					}
				}
			}
		}
		// Equipped battle items add their summon IDs the same way; empty item slots are skipped.
		foreach (var info in DRData.DRDataManager.Instance.BattleItemManager.CurrentFormationItems)
		{
			if (info == null)
			{
				continue;
			}

			if (info.Item.Skill.Type == DRData.EPlayerSkillType.Damage)
			{
				DRData.DRDataActiveSkillActionPlayerDamage action = info.Item.Skill.Action as DRData.DRDataActiveSkillActionPlayerDamage;
				if (action.IsSummon)
				{
					summonIDs.Add(action.SummonID.Value);
				}
			}
		}

		// Every voice type gets an empty list first, so all types are present even when voices are
		// switched off.
		var voiceIDsTable = new DRData.DRDataDictionary<DRData.EVoiceType, List<int>>();
		foreach (DRData.EVoiceType voiceType in Enum.GetValues(typeof(DRData.EVoiceType)))
		{
			voiceIDsTable[voiceType] = new List<int>();
		}

		// 戦闘中に鳴るボイスをすべて設定
		DRBattleUtility.Inst.InitIsPlayVoiceFromReductionOption();
		// Voices are gathered only when the option allows them, from party units and from every
		// enemy unit the manager lists, for the types IsLoadVoiceTypeOnBattleScene accepts.
		if (DRBattleUtility.Inst.IsPlayVoiceFromReductionOption)
		{
			var enemyList = DRData.DRDataManager.Instance.UnitManager.GetEnemyUnitList();
			foreach (DRData.EVoiceType voiceType in Enum.GetValues(typeof(DRData.EVoiceType)))
			{
				//戦闘中に出ないタイプならスキップ
				if (!IsLoadVoiceTypeOnBattleScene(voiceType))
				{
					continue;
				}
				
				foreach (DRData.DRDataPlayerUnitInstance unit in unitList)
				{
					foreach (DRData.DRDataVoice voice in unit.PlayerUnitBase.GetVoiceList(voiceType))
					{
						if (!voice.HasVoiceID)
						{
							continue;
						}
						voiceIDsTable[voiceType].Add(voice.VoiceID);
					}
				}
				
				foreach (DRData.DRDataEnemyUnit unit in enemyList)
				{
					foreach (DRData.DRDataVoice voice in unit.GetVoiceList(voiceType))
					{
						if (!voice.HasVoiceID)
						{
							continue;
						}
						voiceIDsTable[voiceType].Add(voice.VoiceID);
					}
				}
			}
		}
		
		// Empty lists are passed as -1 or null; the returned label is what IsLoadedSound later
		// checks.
		_soundLoadLabel = SysGame.Sound.LoadQuestSound(
			UseWaveRouteData.WaveList[0].BGMID, 
			bgmIDs.Count == 0 ? -1 : bgmIDs[0], 
			bossRenditionIDs.Count == 0 ? null : bossRenditionIDs.ToArray(),
			bossRenditionAppearances.Count == 0 ? null : bossRenditionAppearances.ToArray(),
			summonIDs.Count == 0 ? null : summonIDs.ToArray(),
			voiceIDsTable,
			QuestData.WinBgmId);
	}

	private bool IsLoadVoiceTypeOnBattleScene(DRData.EVoiceType voiceType)
	{
		// Returns true only for the listed battle voice types; every other type is left unloaded.
		switch (voiceType)
		{
			case DRData.EVoiceType.SkillCutin:
			case DRData.EVoiceType.SuperSkillCutin:
			case DRData.EVoiceType.MoveWave:
			case DRData.EVoiceType.SkillAttack:
			case DRData.EVoiceType.FeverStart:
			case DRData.EVoiceType.FeverCheer:
			case DRData.EVoiceType.QuestClear:

			case DRData.EVoiceType.EnemySkillCharge:
			case DRData.EVoiceType.EnemySkill:
			case DRData.EVoiceType.EnemySuperSkill:
			case DRData.EVoiceType.EnemyFeverCharge:
			case DRData.EVoiceType.EnemyFeverStart:
			case DRData.EVoiceType.EnemyHelpCharge:
			case DRData.EVoiceType.EnemyHelp:
			case DRData.EVoiceType.EnemyComeOn:
			case DRData.EVoiceType.EnemyBossHelper:
			case DRData.EVoiceType.EnemyDamage:
			case DRData.EVoiceType.EnemyDead:
				return true;
			default:
				break;
		}
		return false;
	}


	#endregion
}
