/*
 * Runs the deadline phase of a battle. On enable it records the deadline for the wave, broadcasts
 * the start and the damage, and decides at once whether the party falls. Update waits for the
 * units' pushback moves to end. It then either starts a continue phase or sends the enemies back
 * to the start line and waits for them to arrive. The static helpers carry out that return
 * sequence by themselves and can be called from outside this phase. IsFinished stops Update once
 * the next phase has been started.
 */
using UnityEngine;

/// <summary>
/// 時間切れ（デッドライン）フェーズ。敵がデッドラインに着いたら、敵の攻撃でパーティーにウェーブの
/// デッドラインダメージを与え、ユニットが押し戻されるのを待つ。パーティーが倒れたら継続確認
/// （チュートリアル中はチュートリアルの継続確認）へ、倒れなければ敵をスタートラインへ戻して
/// 解説待機フェーズへ進む。
/// </summary>
public class DRDeadlinePhaseCtrl : DRPhaseCtrlBase
{
	/// <summary> 背景のスクロール（敵と一緒に戻る） </summary>
	[SerializeField]
	protected DRBackgroundMove RefBgMove;

	/// <summary> デッドラインダメージでパーティーが倒れたか </summary>
	public bool IsPlayerDead { get; protected set; }

	/// <summary> 敵をスタートラインへ戻し始めたか </summary>
	public bool IsEnemyReturning { get; protected set; }

	/// <summary> 次のフェーズへ進んだか </summary>
	public bool IsFinished { get; protected set; }

	protected override void OnEnable()
	{
		base.OnEnable();

		// IsPlayerDead is not reset here because it is recomputed below.
		IsEnemyReturning = false;
		IsFinished = false;

		DRPhaseManager phaseMng = DRPhaseManager.Inst;
		DRPlayerManager playerMng = DRPlayerManager.Inst;
		DRTemporaryGameData.DRActionLogData.AddDeadLineCount(phaseMng.NowWaveData.ID);

		if (RefPhaseUIObj != null)
		{
			NGUITools.SetActive(RefPhaseUIObj, true);
		}

		// 各コントロールへの通知.
		DRBattleUtility.Inst.BroadcastMessageForControllers(DRConstant.DeadlineMethodName.Started, SendMessageOptions.DontRequireReceiver);

		// 敵の攻撃とデッドラインダメージ（チュートリアル中はHPが1で止まるので、ダメージがHP以上なら倒れた扱い）
		int damage = DRDamageUtility.DeadlineDamage(phaseMng.NowWaveData.DeadlineDamage);
		// isFatal uses the HP from before the damage broadcast. For example, HP 100 with damage
		// 120 gives true and HP 130 gives false. Invincibility always makes it false.
		bool isFatal = !playerMng.IsInvincible && playerMng.PlayerHP <= damage;
		DRBattleUtility.Inst.BroadcastMessageForControllers(DRConstant.DeadlineMethodName.DamageStart, damage, SendMessageOptions.DontRequireReceiver);
		// HP is read again after the broadcast. After all tutorials, only HP at or below 0 counts
		// as dead; isFatal matters only while tutorials remain.
		IsPlayerDead = playerMng.PlayerHP <= 0 || (isFatal && !DRTutorialUtility.IsEndAllTutorial());

		foreach (DRPlayerCtrl playerCtrl in playerMng.RefPlayerCtrls)
		{
			playerCtrl.OnDeadlineDamageStart();
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		if (RefPhaseUIObj != null)
		{
			NGUITools.SetActive(RefPhaseUIObj, false);
		}
	}

	protected override void Update()
	{
		base.Update();

		if (IsFinished)
		{
			return;
		}

		// Update has two stages: before the return starts, and while enemies move back.
		if (!IsEnemyReturning)
		{
			// ユニットが押し戻されるのを待つ
			foreach (DRPlayerCtrl playerCtrl in DRPlayerManager.Inst.RefPlayerCtrls)
			{
				// Any unit still running its deadline move keeps the phase waiting for this frame.
				if (playerCtrl.NowCmd is DRPlayerDeadLineMoveCmd)
				{
					return;
				}
			}

			if (IsPlayerDead)
			{
				IsFinished = true;
				// After the tutorials, the continue phase starts and the units are marked dead.
				// During the tutorial, only the tutorial continue phase starts.
				if (DRTutorialUtility.IsEndAllTutorial())
				{
					DRPhaseManager.Inst.StartContinuePhase();
					DRPlayerManager.Inst.UnitDead();
				}
				else
				{
					DRPhaseManager.Inst.StartTutorialContinuePhase();
				}
				return;
			}

			// This is set before the return starts, so later frames wait for the return instead of
			// starting it again.
			IsEnemyReturning = true;
			StartEnemyReturn(RefBgMove);
			return;
		}

		// 敵がスタートラインへ戻るのを待つ
		if (IsEnemyReturnMoving())
		{
			return;
		}
		IsFinished = true;
		// false passes no reset to StartStandbyPhase.
		FinishEnemyReturn(false);
	}

	/// <summary>
	/// 敵（と背景）をスタートラインへ戻し始める（コンティニューの後も使う）
	/// </summary>
	public static void StartEnemyReturn(DRBackgroundMove bgMove)
	{
		// The same back value drives both the enemy move and the background move.
		float backValue = DREnemyManager.Inst.GetDeadlineBackValue();
		DRBattleUtility.Inst.BroadcastMessageForControllers(DRConstant.DeadlineMethodName.ReturnToStartlineStart, SendMessageOptions.DontRequireReceiver);
		DREnemyManager.Inst.SetDeadLineMoveCmd(backValue);
		bgMove.enabled = true;
		bgMove.StartDeadLineMove(backValue);
	}

	/// <summary>
	/// スタートラインへ戻っている途中の敵がいるか
	/// </summary>
	public static bool IsEnemyReturnMoving()
	{
		// Only the appeared lesser enemies are checked.
		foreach (DREnemyManager.EnemyCtrlInfo info in DREnemyManager.Inst.WaveInfo.AppearedLesserInfos)
		{
			if (info.Ctrl.NowCmd is DREnemyCmdDeadLineBack)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 戻り終わり：敵を元の列に揃え、ユニットを規定線へ戻して解説待機フェーズへ（resetStandbyはStartStandbyPhaseのreset）
	/// </summary>
	public static void FinishEnemyReturn(bool resetStandby)
	{
		DRBattleUtility.Inst.BroadcastMessageForControllers(DRConstant.DeadlineMethodName.ReturnToStartlineFinished, SendMessageOptions.DontRequireReceiver);
		DREnemyManager.Inst.SetDefaultPosMoveCmd();
		DRBattleUtility.Inst.BroadcastMessageForControllers(DRConstant.DeadlineMethodName.Finished, SendMessageOptions.DontRequireReceiver);
		foreach (DRPlayerCtrl playerCtrl in DRPlayerManager.Inst.RefPlayerCtrls)
		{
			playerCtrl.OnDeadlineFinished();
		}

		DRPhaseManager.Inst.StartStandbyPhase(resetStandby);
		// 敵は入場せずその場にいるので、揃ったことをすぐ知らせる（解説待機フェーズはこれを待つ）
		DRBattleUtility.Inst.BroadcastMessageForControllers(DRConstant.StandbyMethodName.StartEnemyMoved, SendMessageOptions.DontRequireReceiver);
	}
}
