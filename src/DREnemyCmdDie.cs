/*
 * Starting the command turns off the enemy's collision and plays its death motion at top priority,
 * with a crying face for the same time. The command then counts that time down on the enemy clock
 * and destroys the enemy object once.
 */
using UnityEngine;

/// <summary>
/// 死亡コマンド。死亡モーションを最優先で再生し、終わったら敵を消す。
/// 一度積まれたら他のコマンドには変わらない。
/// </summary>
public class DREnemyCmdDie : DREnemyCmdBase
{
	/// <summary> 死亡モーションの残り時間 </summary>
	public float WaitTime { get; protected set; }
	/// <summary> 死亡演出が終わったか </summary>
	public bool IsDieEnd { get; protected set; }

	public override void OnStartCmd(DRCharacterCtrlBase ctrl)
	{
		base.OnStartCmd(ctrl);

		IsDieEnd = false;
		EnemyCtrl.IsCollision = false;
		EnemyCtrl.AnimCtrl.PlayMostPriorityAnim(EnemyCtrl.DieAnimType, false, -1.0f);

		// モーションが無ければ待たずに消える
		Animation anim = EnemyCtrl.AnimCtrl.RefAnim;
		// Read after the play call so that NowAnimName names the death clip.
		WaitTime = (anim != null && anim[EnemyCtrl.AnimCtrl.NowAnimName] != null) ? anim[EnemyCtrl.AnimCtrl.NowAnimName].length : 0.0f;
		EnemyCtrl.FacialAnimCtrl.PlayMostPriorityAnim(DRConstant.FacialAnimType.Cry, DRFacialAnimationCtrl.MostPriorityRank.High, WaitTime);
	}

	protected override void Update()
	{
		base.Update();

		if (IsDieEnd)
		{
			return;
		}

		WaitTime -= DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];
		if (WaitTime > 0.0f)
		{
			return;
		}

		// 死亡演出終了：敵を消す（影とHPバーは敵の OnDestroy が消す）。ウェーブの敵が全て消えると撃破後フェーズが進む
		IsDieEnd = true;
		// IsDieEnd stays set, so Destroy is called only once.
		Destroy(EnemyCtrl.gameObject);
	}
}
