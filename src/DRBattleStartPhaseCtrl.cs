/*
 * Start-of-battle phase: enabling it clears the move-finished flag and broadcasts the start
 * message to the controllers, and the first finished-move report then starts the initial wave
 * phase.
 */
using UnityEngine;

/// <summary>
/// バトル開始フェーズ。プレイヤーユニットの入場移動が終わったら初回ウェーブへ進む。
/// </summary>
public class DRBattleStartPhaseCtrl : DRPhaseCtrlBase
{
	/// <summary> プレイヤーユニットの入場移動が終わったか </summary>
	public bool IsFinishedPlayerMove { get; protected set; }

	protected override void OnEnable()
	{
		base.OnEnable();

		// Cleared on every enable, so a re-entered phase can advance again.
		IsFinishedPlayerMove = false;

		// 各コントロールへの通知（プレイヤーユニットの入場移動が始まる）.
		DRBattleUtility.Inst.BroadcastMessageForControllers(DRConstant.BattleStartPhaseMethodName, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// プレイヤーユニットの入場移動が終わった
	/// </summary>
	public void OnFinishedPlayerMove()
	{
		// ユニットごとに呼ばれるので、最初の一回だけ次へ進む
		if (!enabled || IsFinishedPlayerMove)
		{
			return;
		}
		IsFinishedPlayerMove = true;
		DRPhaseManager.Inst.StartInitialWavePhase();
	}
}
