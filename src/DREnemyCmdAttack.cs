/*
 * Plays the attack motion as a high-priority, non-looping animation. Once it stops or another
 * high-priority motion replaces it, the enemy returns to the looping idle motion and pops this
 * command.
 */
using UnityEngine;

/// <summary>
/// デッドライン到達時の攻撃。攻撃モーションを再生し、終わったらコマンドを降ろす。
/// </summary>
public class DREnemyCmdAttack : DREnemyCmdBase
{
	/// <summary> 攻撃モーションを開始したか </summary>
	public bool IsAttack { get; protected set; }

	public override void OnStartCmd(DRCharacterCtrlBase ctrl)
	{
		base.OnStartCmd(ctrl);

		EnemyCtrl.AnimCtrl.PlayHighPriorityAnim(DRConstant.AnimType.SkillActionAttack, false);
		IsAttack = true;
	}

	protected override void Update()
	{
		base.Update();

		if (!IsAttack)
		{
			return;
		}

		// 攻撃モーションが終わったら通常に戻してコマンドを終了する
		if (EnemyCtrl.AnimCtrl.HighPriorityCurrentType != DRConstant.AnimType.SkillActionAttack
			|| EnemyCtrl.AnimCtrl.IsPlayingAnim() == false)
		{
			IsAttack = false;
			EnemyCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Natual, true);
			EnemyCtrl.PopCmd();
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// Cleared on disable so the command does nothing until it is started again.
		IsAttack = false;
	}
}
