/*
 * Measures active battle time with a Stopwatch and shows it as a countdown for time-limit quests
 * or as a count-up otherwise. Awake builds a two-state machine that Update steps each frame. Stop
 * waits for CheckEnable to pass. Run starts the stopwatch and refreshes the label in 0.1 ms steps;
 * when a time limit expires it either deals lethal damage or kills the wave's enemies, then
 * returns to Stop. Initialize reads the current quest. ResetElapsedTicks sets an offset that is
 * added to the stopwatch, so a time measured elsewhere can be restored.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// 戦闘時の経過時間管理クラス
/// </summary>
public class DRBattleStopwatchCtrl : MonoBehaviour
{
	/// <summary>
	/// ステート
	/// </summary>
	public enum EState
	{
		Stop,
		Run,
	}

	[SerializeField] private UILabel							RefTimeLabel;									// 時間表示用ラベル
	private DRStateMachine<DRBattleStopwatchCtrl>				_stateMachine;									// ステートマシン
	private List<DRState<DRBattleStopwatchCtrl>>				_stateList;										// ステートリスト
	private Stopwatch											_activeTimeStopwatch;							// 活動時間ストップウォッチ
	/// <summary>
	/// Added to the stopwatch's own elapsed ticks; ResetElapsedTicks sets it so that time carries
	/// across a stopwatch reset.
	/// </summary>
	private long												_elapsedTicksOffset = 0;						// ストップウォッチ計測経過tick時間オフセット値
	private bool												_isTimeAttackQuest;								// 時間計測クエストかどうか
	private bool												_isTimeLimitQuest;								// 制限時間ありクエストかどうか
	private long												_timeLimitTicks;								// 制限時間tick値
	/// <summary>
	/// IsTimeLimit compares this value against the limit, so expiry is judged on the truncated
	/// time, not the raw stopwatch.
	/// </summary>
	private long												_paintedTicks;									// 描画tick値（0.1ミリ秒未満の数値を切り捨てた値）
	/// <summary>
	/// Compared directly with the displayed tick value; below it, the label turns red.
	/// </summary>
	private long												_warningTimeLimit;								// 警告表示時間
	private DRData.ETimeLimitType								_timeLimitType;									// 制限時間タイプ

	private const long TenMillion = 10000000;									// 1秒（tick値）
	private const long OneThousand = 1000;										// 0.1ミリ秒（tick値）
	/// <summary>
	/// (60,000,000 − 1) × 1000 ticks is 5999.9999 seconds, which shows as 99:59:9999.
	/// </summary>
	private const long ViewTicksUpperLimit = (60 * 1000 * 1000 - 1) * OneThousand;	// 表示ticks値上限(99分59秒9999)

	/// <summary>
	/// 制限時間が切れているかどうか
	/// </summary>
	public bool IsTimeLimit { get { return _isTimeLimitQuest && _paintedTicks > _timeLimitTicks; } }

	/// <summary>
	/// 制限時間が切れた時の扱い
	/// </summary>
	public DRData.ETimeLimitType TimeLimitType { get { return _timeLimitType; } }

	/// <summary>
	/// 粗開始処理
	/// </summary>
	private void Awake()
	{
		_activeTimeStopwatch = new Stopwatch();
		InitializeStateMachine();
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	private void Update()
	{
		_stateMachine.Update();
	}

	/// <summary>
	/// 開始処理
	/// </summary>
	private void OnStartScene()
	{
	}

	/// <summary>
	/// 終了処理
	/// </summary>
	private void OnFinishScene()
	{
		_stateMachine.ChangeState( _stateList[(int)EState.Stop] );
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Initialize()
	{
		DRData.DRDataQuestChain currentQuest = DRData.DRDataManager.Instance.QuestManager.PlayerCurrentQuest;
		// 現在のクエストが取れない時は処理を終了
		if (currentQuest == null) return;

		_isTimeAttackQuest = currentQuest.Quest.TimeAttack;
		_isTimeLimitQuest = currentQuest.Quest.TimeLimit != null;
		// A limit given in seconds becomes ticks: 90 s gives 900,000,000. A null limit means no
		// limit, and a null type falls back to GameOver.
		_timeLimitTicks = _isTimeLimitQuest ? currentQuest.Quest.TimeLimit.Value * TenMillion : 0;
		_timeLimitType = currentQuest.Quest.TimeLimitType != null ? currentQuest.Quest.TimeLimitType.Value : DRData.ETimeLimitType.GameOver;
		_paintedTicks = 0;

		// 戦闘開始前にストップウォッチを表示する
		gameObject.SetActive( true );

		// 時間計測クエストと制限時間ありクエストの場合は経過時間を画面に表示する
		bool isViewTimeLabel = _isTimeAttackQuest || _isTimeLimitQuest;
		RefTimeLabel.gameObject.SetActive(isViewTimeLabel);

		// Clears the offset and the stopwatch, draws the starting value (the full limit, or zero)
		// and enters Stop.
		ResetElapsedTicks(0);

		_warningTimeLimit = DRData.DRDataManager.Instance.ParameterManager.BattleParameters.WarningTimeLimit;

		_stateMachine.ChangeState(_stateList[(int)EState.Stop]);
	}

	/// <summary>
	/// 経過時間を指定した値にリセットする
	/// ※ポーズ時間計測 DRBattleStopwatchManager.ResetElapsedTicksから当メソッドを呼ぶ
	/// </summary>
	/// <param name="elapsedTicks">指定する経過時間tick値 stopwatch開始からの時間</param>
	public void ResetElapsedTicks(long elapsedTicks)
	{
		// ストップウォッチリセット
		_activeTimeStopwatch.Reset();

		// Stopwatch.Reset both stops and zeroes the stopwatch, so from here on GetElapsedTicks
		// returns just this offset.
		_elapsedTicksOffset = elapsedTicks;
		long viewTicks = CalculateViewTicks(_elapsedTicksOffset);
		UpdateTimeLabel(viewTicks);
		UpdateUILabelColor(viewTicks);

		_stateMachine.ChangeState(_stateList[(int)EState.Stop]);

		// Truncates to a multiple of 1000 ticks: an offset of 12,345,678 gives 12,345,000.
		_paintedTicks = GetElapsedTicks() / OneThousand * OneThousand;
	}

	/// <summary>
	/// 現在の描かれている時間を返す（100ナノ秒単位 0.1ミリ秒未満の時間は切り捨てられている）
	/// ※ポーズ時間計測 DRBattleStopwatchManager.GetPaintedTicksから当メソッドを呼ぶ
	/// </summary>
	/// <returns></returns>
	public long GetPaintedTicks()
	{
		return _paintedTicks;
	}

	/// <summary>
	/// ステート「停止」の入場処理
	/// ストップウォッチのstopメソッドを呼ぶ
	/// </summary>
	public void StateStopEnter()
	{
		_activeTimeStopwatch.Stop();
	}

	/// <summary>
	/// ステート「停止」の更新処理
	/// 計測の開始条件を満たしたら計測ステートへ移行する
	/// </summary>
	public void StateStopUpdate()
	{
		if (CheckEnable())
		{
			_stateMachine.ChangeState(_stateList[(int)EState.Run]);
		}
	}

	/// <summary>
	/// ステート「計測」の入場処理
	/// ストップウォッチのstartメソッドを呼ぶ
	/// </summary>
	public void StateRunEnter()
	{
		_activeTimeStopwatch.Start();
	}

	/// <summary>
	/// ステート「計測」の更新処理
	/// 表示を更新し、時間切れや計測条件を満たさなくなった場合は停止ステートへ移行する
	/// </summary>
	public void StateRunUpdate()
	{
		// 計測中の制限時間をプレイヤーが残っているときのみ更新する
		if (DRPlayerManager.Inst != null && DRPlayerManager.Inst.PlayerHP > 0)
		{
			long elapsedTicks = GetElapsedTicks();

			// 0.1ミリ秒単位で更新する
			_paintedTicks = elapsedTicks / OneThousand * OneThousand;

			// 今表示する値を取得し残り時間、カウントアップとわず表示を更新する
			long viewTicks = CalculateViewTicks(_paintedTicks);
			UpdateTimeLabel(viewTicks);
			UpdateUILabelColor(viewTicks);
		}

		// 制限時間ありクエスト中は経過時間と制限時間を比較して時間切れを判定する
		if (_isTimeLimitQuest)
		{
			// 制限時間を超えている時の処理
			if (_paintedTicks > _timeLimitTicks)
			{
				if (_timeLimitType == DRData.ETimeLimitType.GameOver)
				{
					// The damage equals the player's maximum HP. The death reason is logged only
					// when the call reports game over.
					bool isGameover = DRPlayerManager.Inst.TakeDamage(null, DRPlayerManager.Inst.PlayerHPMax, true, DRConstant.AnimType.SkillInfluenceDamage, false, DRConstant.DamageSoundType.None, true);
					if (isGameover)
					{
						// アクションログに死亡理由をセットする
						DRTemporaryGameData.DRActionLogData.SetReasonOfDeath(DRPhaseManager.Inst.NowWaveData.ID, RequestActionLog.ReasonOFDeath.byTimeLimit);

					}
				}
				else if (_timeLimitType == DRData.ETimeLimitType.QuestClear)
				{
					DREnemyManager.Inst.KillAllEnemiesInWave();
				}

				// Entering Stop halts the stopwatch through StateStopEnter.
				_stateMachine.ChangeState(_stateList[(int)EState.Stop]);
			}
			else if (!CheckEnable())
			{
				// 条件が合わない場合はストップステートへ
				_stateMachine.ChangeState(_stateList[(int)EState.Stop]);
			}
		}
		else if (!CheckEnable())
		{
			// 条件が合わない場合はストップステートへ
			_stateMachine.ChangeState(_stateList[(int)EState.Stop]);
		}
	}

	/// <summary>
	/// ステートマシンを初期化する
	/// </summary>
	private void InitializeStateMachine()
	{
		// ステートマシンを初期化
		if (_stateMachine == null)
		{
			// Built only once, so repeated calls keep the existing machine and states.
			_stateMachine = new DRStateMachine<DRBattleStopwatchCtrl>(this);
			_stateList = new List<DRState<DRBattleStopwatchCtrl>>();

			// ステートリストを作成します
			_stateList.Add(new DRStateStop());
			_stateList.Add(new DRStateRun());
		}
	}

	/// <summary>
	/// バトル経過時間ラベルの更新処理
	/// </summary>
	/// <param name="viewTicks">表示する時間値</param>
	private void UpdateTimeLabel(long viewTicks)
	{
		System.TimeSpan timeSpan = new System.TimeSpan(viewTicks);
		// Hours are folded into minutes, so 1 h 5 min shows as 65.
		int min = timeSpan.Hours * 60 + timeSpan.Minutes;
		int sec = timeSpan.Seconds;
		long decimalSec = DRUtility.Data.GetDecimalTicksFromClearTime(timeSpan.Ticks);
		RefTimeLabel.text = string.Format("{0:D2}:{1:D2}:{2:D4}", min, sec, decimalSec);
	}

	/// <summary>
	/// UILabelのカラー設定
	/// </summary>
	/// <param name="viewTicks"></param>
	private void UpdateUILabelColor(long viewTicks)
	{
		// 制限時間がある場合にのみ
		if (_isTimeLimitQuest)
		{
			// For time-limit quests viewTicks is the remaining time, so red marks the final
			// stretch. The colour is only assigned when it actually changes.
			if (viewTicks < _warningTimeLimit)
			{
				if (RefTimeLabel.color != Color.red) RefTimeLabel.color = Color.red;
			}
			else
			{
				if (RefTimeLabel.color != Color.white) RefTimeLabel.color = Color.white;
			}
		}
	}

	/// <summary>
	/// バトル経過時間ラベルの表示値の計算処理
	/// </summary>
	/// <param name="elapsedTicks">実際に計測された時間値</param>
	/// <returns>実際に表示する時間値</returns>
	private long CalculateViewTicks(long elapsedTicks)
	{
		long viewTicks;
		if (_isTimeLimitQuest)
		{
			// 制限時間がある場合はカウントダウン。0以下にはならない
			viewTicks = _timeLimitTicks - elapsedTicks;
			if (viewTicks < 0) viewTicks = 0;
		}
		else
		{
			// 制限時間がない場合はカウントアップ。上限いっぱいにいったら止める
			viewTicks = elapsedTicks;
			if (viewTicks > ViewTicksUpperLimit) viewTicks = ViewTicksUpperLimit;
		}

		return viewTicks;
	}

	/// <summary>
	/// ストップウォッチの開始条件を満たしているかどうか調べる
	/// </summary>
	/// <returns>開始条件を満たしている場合はtrue</returns>
	private bool CheckEnable()
	{
		bool isEnable = false;

		// 戦場管理クラスの参照がない場合
		if (DRPhaseManager.Inst == null) return isEnable;

		// フェイズがアクティブでない場合
		if (!DRHitComboUtility.IsIgnoreFeverAttack )
		{
			if (DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Active) return isEnable;
		}

		// 時間が止まっている場合
		if (DRHitComboUtility.IsIgnoreFeverAttack == false )
		{
			if (Time.timeScale <= 0.0f || DRTime.GetTimeScale(DRTime.Group.PlayerUnit) <= 0.0f || DRTime.GetTimeScale(DRTime.Group.PlayerShot) <= 0.0f ||
				DRTime.GetTimeScale(DRTime.Group.EnemyUnit) <= 0.0f || DRTime.GetTimeScale(DRTime.Group.EnemyShot) <= 0.0f)
			{
				return isEnable;
			}
		}
		

		// 選択中のプレイヤーが弾が撃てない場合
		if (DRPlayerManager.Inst.ActivePlayerCtrl != null && DRHitComboUtility.IsIgnoreFeverAttack == false)
		{
			if (!DRPlayerManager.Inst.ActivePlayerCtrl.GetCanUseShot()) return isEnable;
		}

		// 全ての敵が死亡した場合
		if (DREnemyManager.Inst != null)
		{
			if (DREnemyManager.Inst.AreAllEnemiesDead) return isEnable;
		}

		isEnable = true;

		return isEnable;
	}

	/// <summary>
	/// ストップウォッチ計測経過tick時間取得
	/// </summary>
	/// <returns></returns>
	private long GetElapsedTicks()
	{
		// The offset plus the time run since the last reset.
		return _elapsedTicksOffset + _activeTimeStopwatch.Elapsed.Ticks;
	}

	/// <summary>
	/// ステート「停止」クラス
	/// </summary>
	private class DRStateStop : DRState<DRBattleStopwatchCtrl>
	{
		/// <summary>
		/// Both state classes only forward Enter and Update to the owner's matching methods.
		/// </summary>
		public DRStateStop() : base((int)EState.Stop, EState.Stop.ToString()) { }
		public override void Enter(DRBattleStopwatchCtrl owner)
		{
			base.Enter(owner);

			owner.StateStopEnter();
		}
		public override void Update(DRBattleStopwatchCtrl owner)
		{
			base.Update(owner);

			owner.StateStopUpdate();
		}
	}

	/// <summary>
	/// ステート「計測」クラス
	/// </summary>
	private class DRStateRun : DRState<DRBattleStopwatchCtrl>
	{
		public DRStateRun() : base((int)EState.Run, EState.Run.ToString()) { }
		public override void Enter(DRBattleStopwatchCtrl owner)
		{
			base.Enter(owner);

			owner.StateRunEnter();
		}
		public override void Update(DRBattleStopwatchCtrl owner)
		{
			base.Update(owner);

			owner.StateRunUpdate();
		}
	}
}
