using UnityEngine;

/// <summary>
/// 死亡コマンド。死亡モーションを最優先で再生し、終わったら敵を非表示にする。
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

		// 死亡演出終了：敵と影を消す
		IsDieEnd = true;
		if (EnemyCtrl.ShadowSyncPosition != null)
		{
			EnemyCtrl.ShadowSyncPosition.gameObject.SetActive(false);
		}
		NGUITools.SetActive(EnemyCtrl.gameObject, false);
	}
}
