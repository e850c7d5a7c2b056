/*
 * A phase that runs from being enabled. OnEnable resets the counters, resumes or refills the
 * shared FeverTime, makes the players invincible, broadcasts the start and sets the lead runner.
 * Update counts FeverTime down on PlayerUnit time. At zero, FinishFeverMode runs once, guarded by
 * IsFinishing, and restores the players. It then picks the interval phase if all enemies are dead,
 * a player attack if ContinueAttack is set and an attacker exists, or standby otherwise.
 */
using UnityEngine;

/// <summary>
/// フィーバーモードフェーズ。全ユニットが先頭ユニットに付いて走り回って攻撃する。
/// 時間（FeverTime）が切れたらユニットを戻して次のフェーズへ進める。
/// </summary>
public class DRFeverModePhaseCtrl : DRPhaseCtrlBase
{
	/// <summary> フィーバーの残り時間（中断保存用に共有） </summary>
	public static float FeverTime { get; set; }

	/// <summary> 終了後に攻撃中のユニットの攻撃を続けるか </summary>
	public bool ContinueAttack { get; set; }

	/// <summary> フィーバー中に倒した敵の数 </summary>
	public int KillingCount { get; set; }

	/// <summary> 時間切れでユニットを戻し始めたか </summary>
	public bool IsFinishing { get; protected set; }

	protected override void OnEnable()
	{
		base.OnEnable();

		KillingCount = 0;
		IsFinishing = false;
		// 中断復帰で残り時間があればそこから続ける
		if (FeverTime <= 0.0f || !DRBattleResumeManager.IsResumePlayerFeverMode)
		{
			FeverTime = DRConstant.FeverAttackDuration;
		}
		// Clearing the flag makes the next fever start with the full duration.
		DRBattleResumeManager.IsResumePlayerFeverMode = false;

		DRPlayerManager playerMng = DRPlayerManager.Inst;
		playerMng.IsInvincible = true;

		// 各コントロールへの通知.
		DRBattleUtility.Inst.BroadcastMessageForControllers(DRConstant.FeverMethodName.FeverModeStarted, SendMessageOptions.DontRequireReceiver);

		// 攻撃中のユニット（いなければ先頭）を先頭にして走らせる
		DRPlayerCtrl head = playerMng.ActivePlayerCtrl != null ? playerMng.ActivePlayerCtrl : playerMng.RefPlayerCtrls[0];
		playerMng.SetFeverMoveTrackPlayer(head);
	}

	protected override void Update()
	{
		base.Update();

		if (IsFinishing)
		{
			return;
		}

		FeverTime -= DRTime.deltaTime[(int)DRTime.Group.PlayerUnit];
		if (FeverTime > 0.0f)
		{
			return;
		}

		// Clamped to 0 so the shared value never goes negative. The next OnEnable refills it.
		FeverTime = 0.0f;
		FinishFeverMode();
	}

	/// <summary>
	/// フィーバー終了：ユニットを戻し、次のフェーズへ
	/// </summary>
	protected void FinishFeverMode()
	{
		IsFinishing = true;

		DRPlayerManager playerMng = DRPlayerManager.Inst;
		playerMng.CatchedFever = false;
		playerMng.IsInvincible = false;
		playerMng.IsFeverModeTakeOver = false;
		KillingCount = 0;

		foreach (DRPlayerCtrl playerCtrl in playerMng.RefPlayerCtrls)
		{
			playerCtrl.RefFeverAuraObj.SetActive(false);
			playerCtrl.ReturnFromFever();
		}

		if (DREnemyManager.Inst.AreAllEnemiesDead)
		{
			DRPhaseManager.Inst.StartIntervalPhase();
		}
		else if (ContinueAttack && playerMng.ActivePlayerCtrl != null)
		{
			DRPhaseManager.Inst.StartPlayerAttack();
		}
		else
		{
			DRPhaseManager.Inst.StartStandbyPhase();
			// 敵は入場せずその場にいるので、揃ったことをすぐ知らせる（解説待機フェーズはこれを待つ）
			DRBattleUtility.Inst.BroadcastMessageForControllers(DRConstant.StandbyMethodName.StartEnemyMoved, SendMessageOptions.DontRequireReceiver);
		}
	}
}
