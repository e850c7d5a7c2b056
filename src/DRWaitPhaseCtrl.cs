/*
 * On enable, broadcasts the wait-phase message to all controllers. The later move-finished message
 * starts the player attack only while this phase is still enabled.
 */
using UnityEngine;

/// <summary>
/// 戦闘待機フェーズ。ユニットが後列に戻り、攻撃するユニットが選ばれるのを待つ。
/// 選ばれたユニットの移動が終わったら攻撃（アクティブ）フェーズへ進む。
/// </summary>
public class DRWaitPhaseCtrl : DRPhaseCtrlBase
{
	protected override void OnEnable()
	{
		base.OnEnable();

		// 各コントロールへの通知.
		DRBattleUtility.Inst.BroadcastMessageForControllers(DRConstant.WaitPhaseMethodName, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// 攻撃するユニットが選ばれ、全ユニットの移動が終わった（BroadcastMessage）
	/// </summary>
	protected void OnFinishedWaitAttackPlayerMove()
	{
		if (!enabled)
		{
			return;
		}
		DRPhaseManager.Inst.StartPlayerAttack();
	}
}
