/*
 * Registers the enemy in the wave's escape list, then during the active phase runs it along local
 * Z at Speed units per second of enemy time until it passes EscapePosZ. SetDeadlineMove first
 * plays the same eased push as the deadline-back command. Past the line, the enemy loses
 * collision, stops firing, leaves the list and is sent to battle trash.
 */
using UnityEngine;

/// <summary>
/// 逃走コマンド。画面奥へ走って退場し、退場位置を越えたらバトルから取り除く。
/// </summary>
public class DREnemyCmdEscape : DREnemyCmdBase
{
	/// <summary> 退場位置のZ座標 </summary>
	public const float EscapePosZ = 15.0f;
	/// <summary> 逃走速度 </summary>
	public float Speed = 6.0f;

	/// <summary> 逃走が終わったか </summary>
	public bool IsEscaped { get; protected set; }

	/// <summary> デッドラインで押し戻す量 </summary>
	private float SlideValue = 0.0f;
	private float ActTime = 0.0f;
	private float LastMove = 0.0f;
	private bool IsDeadline = false;

	public override void OnStartCmd(DRCharacterCtrlBase ctrl)
	{
		base.OnStartCmd(ctrl);
		IsEscaped = false;
		IsDeadline = false;
		EnemyCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Run, true);
		// The Contains check keeps a single list entry per enemy if the command starts again.
		if (!DREnemyManager.Inst.WaveInfo.EscapeInfos.Contains(EnemyCtrl))
		{
			DREnemyManager.Inst.WaveInfo.EscapeInfos.Add(EnemyCtrl);
		}
	}

	/// <summary>
	/// 逃走中にデッドライン移動を反映する
	/// </summary>
	public void SetDeadlineMove(float slideValue)
	{
		SlideValue = slideValue;
		ActTime = 0.0f;
		LastMove = 0.0f;
		IsDeadline = true;
	}

	protected override void Update()
	{
		base.Update();

		if (IsEscaped)
		{
			return;
		}

		if (IsDeadline)
		{
			ActTime += 3.0f * Time.deltaTime;
			if (Mathf.PI / 2.0f <= ActTime)
			{
				ActTime = Mathf.PI / 2.0f;
				IsDeadline = false;
			}
			float div = Mathf.Sin(ActTime) * SlideValue - LastMove;
			LastMove += div;
			EnemyTrans.localPosition += Vector3.forward * div;
			// While the push runs, the enemy does not run forward, and the push uses
			// Time.deltaTime rather than the enemy clock.
			return;
		}

		if (DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Active)
		{
			return;
		}

		// E.g., at Speed 6 and a group delta of 0.5, the enemy moves 3 units; from z 13 it reaches
		// 16, which is past 15.
		EnemyTrans.localPosition += Vector3.forward * (Speed * DRTime.deltaTime[(int)DRTime.Group.EnemyUnit]);
		EnemyCtrl.SetCollisionPosition();

		if (EscapePosZ < EnemyTrans.localPosition.z)
		{
			// 退場完了：バトルから取り除く
			IsEscaped = true;
			EnemyCtrl.IsCollision = false;
			EnemyCtrl.StopFire();
			EnemyCtrl.SkillReset();
			DREnemyManager.Inst.WaveInfo.EscapeInfos.Remove(EnemyCtrl);
			EnemyCtrl.PopCmd();
			DRUtility.AddBattleTrash(EnemyCtrl.gameObject);
		}
	}
}
