/*
 * Drives the move between waves. OnEnable notifies the controllers and sends every unit running to
 * its end point. Update waits until no unit still runs that move command, then, once per enable,
 * moves the units to the start point, readies the enemies, starts the background scroll and hands
 * over to the initial-wave phase.
 */
using UnityEngine;

/// <summary>
/// 次ウェーブフェーズ。ユニットが画面の奥へ走り抜けたら、手前から入場させ、背景を次のウェーブまで
/// スクロールさせて（敵は背景と一緒に奥から来る）、次のウェーブの初期化フェーズへ進む。
/// </summary>
public class DRNextWavePhaseCtrl : DRPhaseCtrlBase
{
	/// <summary> 背景のスクロール </summary>
	[SerializeField]
	protected DRBackgroundMove RefBgMove;

	/// <summary> 次のウェーブの初期化フェーズへ進んだか </summary>
	public bool IsStartedNextWave { get; protected set; }

	protected override void OnEnable()
	{
		base.OnEnable();

		IsStartedNextWave = false;

		// 各コントロールへの通知.
		DRBattleUtility.Inst.BroadcastMessageForControllers(DRConstant.NextWaveMethodName, SendMessageOptions.DontRequireReceiver);

		// ユニットが奥へ走り抜ける（ウェーブ移動のボイスは一人だけ）
		DRPlayerManager playerMng = DRPlayerManager.Inst;
		DRData.DRDataPlayerUnitInstance voiceUnit = playerMng.GetMoveWaveVoiceTargetUnitData();
		foreach (DRPlayerCtrl playerCtrl in playerMng.RefPlayerCtrls)
		{
			// Only the unit matching GetMoveWaveVoiceTargetUnitData plays the move voice.
			playerCtrl.NextWavePlayerAdvMoveEndPoint(playerCtrl.UnitData == voiceUnit);
		}
	}

	protected override void Update()
	{
		base.Update();

		if (IsStartedNextWave)
		{
			return;
		}

		// 全ユニットが走り抜けるのを待つ
		foreach (DRPlayerCtrl playerCtrl in DRPlayerManager.Inst.RefPlayerCtrls)
		{
			if (playerCtrl.NowCmd is DRPlayerNextWaveMoveCmd)
			{
				return;
			}
		}
		// Set before the hand-over, so later frames return early and the sequence runs once per
		// enable.
		IsStartedNextWave = true;

		DRPlayerManager.Inst.NextWavePlayersAdvMoveStartPoint();

		// 敵は奥に置き、背景のスクロールに合わせて手前へ来る（スクロールが終わると入場完了）
		DREnemyManager.Inst.NextWaveReady();
		RefBgMove.enabled = true;
		RefBgMove.StartWaveClearMove();

		DRPhaseManager.Inst.StartInitialWavePhase();
	}
}
