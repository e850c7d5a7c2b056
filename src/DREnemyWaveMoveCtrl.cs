/*
 * Moves the wave formation each frame while the state is MoveRight or MoveLeft and IsCanActiveMove
 * holds. The step comes from the wave's horizontal and vertical speeds. Its sideways part is
 * clipped so the enemies at the formation's edges (RightEndCtrl and LeftEndCtrl from
 * DREnemyManager) stop at ±FieldSideX, and the direction flips there. The step is then added to
 * each living lesser enemy and to the support enemy. When DownEndCtrl's front edge reaches the
 * deadline Z, the state goes Idle and the clear-condition and phase managers are told.
 * MoveStartLine is ignored by Update, because that return trip is driven elsewhere.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ウェーブの敵（下級敵と増援）の隊列移動。アクティブフェーズの間、隊列ごと左右に往復しながら
/// ウェーブの速度で手前（デッドライン）へ進み、先頭がデッドラインに着いたら時間切れにする。
/// </summary>
public class DREnemyWaveMoveCtrl : MonoBehaviour
{
	/// <summary> 隊列が左右に動ける範囲（中心からの距離） </summary>
	public const float FieldSideX = 5.0f;

	/// <summary> 現在の移動状態 </summary>
	public DRConstant.EnemyWaveMoveState State { get; private set; }
	/// <summary> 左右移動の向き（true:右へ） </summary>
	public bool IsMoveRight { get; private set; }
	/// <summary> スキルによる前進速度の増加分 </summary>
	public float SpeedUpSkillAddValue { get; set; }
	/// <summary> バレットタイムによる速度の倍率 </summary>
	public float SpeedRateByBulletTime { get; set; }

	/// <summary> 今、隊列が動ける状態か </summary>
	public bool IsCanActiveMove
	{
		get
		{
			// Only Idle is blocked here. MoveStartLine passes this check, but Update has already
			// returned for that state.
			return State != DRConstant.EnemyWaveMoveState.Idle
				&& DRPhaseManager.Inst != null && DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Active
				&& !DRPlayerManager.Inst.PauseActiveTime
				&& DREnemyManager.Inst.SkillTimeStopMode == DRConstant.EnemySkillTimeStopMode.None;
		}
	}

	void Awake()
	{
		State = DRConstant.EnemyWaveMoveState.Idle;
		IsMoveRight = true;
		SpeedRateByBulletTime = 1.0f;
	}

	/// <summary>
	/// 左右移動の向きを逆にする（隊列が動いていれば、止めずに逆向きに動き続ける）
	/// </summary>
	public void Init()
	{
		// Each call flips the direction, so two calls in a row restore it. The state is rewritten
		// only while moving, so Idle and MoveStartLine stay as they are.
		IsMoveRight = !IsMoveRight;
		if (State == DRConstant.EnemyWaveMoveState.MoveRight || State == DRConstant.EnemyWaveMoveState.MoveLeft)
		{
			State = IsMoveRight ? DRConstant.EnemyWaveMoveState.MoveRight : DRConstant.EnemyWaveMoveState.MoveLeft;
		}
	}

	/// <summary>
	/// アクティブフェーズの開始：隊列移動を始める
	/// </summary>
	public void StartMove()
	{
		State = IsMoveRight ? DRConstant.EnemyWaveMoveState.MoveRight : DRConstant.EnemyWaveMoveState.MoveLeft;
	}

	/// <summary>
	/// 隊列移動を終える
	/// </summary>
	public void FinishMove()
	{
		State = DRConstant.EnemyWaveMoveState.Idle;
	}

	/// <summary>
	/// デッドライン後にスタートラインへ戻り始めた（戻りは各敵のコマンドが行う）
	/// </summary>
	public void StartStartLineState()
	{
		State = DRConstant.EnemyWaveMoveState.MoveStartLine;
	}

	/// <summary>
	/// 戻りなどの移動が着いた
	/// </summary>
	public void OnWaveMoveArrive()
	{
		State = DRConstant.EnemyWaveMoveState.Idle;
	}

	/// <summary>
	/// 隊列の端が変わった（敵が倒れた・増えた）ので、左右の向きを端の位置から決め直す
	/// </summary>
	public void ReOderMove()
	{
		DREnemyManager mgr = DREnemyManager.Inst;
		if (mgr.RightEndCtrl == null || mgr.LeftEndCtrl == null)
		{
			return;
		}
		// An edge already at or past its boundary forces the direction inward. If neither edge is
		// past its boundary, the current direction is kept.
		if (GetRightEdge(mgr.RightEndCtrl) >= FieldSideX)
		{
			IsMoveRight = false;
		}
		else if (GetLeftEdge(mgr.LeftEndCtrl) <= -FieldSideX)
		{
			IsMoveRight = true;
		}
		if (State == DRConstant.EnemyWaveMoveState.MoveRight || State == DRConstant.EnemyWaveMoveState.MoveLeft)
		{
			State = IsMoveRight ? DRConstant.EnemyWaveMoveState.MoveRight : DRConstant.EnemyWaveMoveState.MoveLeft;
		}
	}

	void Update()
	{
		if (State != DRConstant.EnemyWaveMoveState.MoveRight && State != DRConstant.EnemyWaveMoveState.MoveLeft)
		{
			return;
		}
		if (!IsCanActiveMove)
		{
			return;
		}

		DREnemyManager mgr = DREnemyManager.Inst;
		DRData.DRDataWave waveData = DRPhaseManager.Inst.NowWaveData;
		List<DREnemyCtrlBase> members = GetMoveMembers(mgr);
		if (waveData == null || members.Count <= 0)
		{
			return;
		}

		// Uses the EnemyUnit time group scaled by the bullet-time rate, which Awake sets to 1.
		float deltaTime = DRTime.deltaTime[(int)DRTime.Group.EnemyUnit] * SpeedRateByBulletTime;
		// Negative z moves toward the deadline. With SpeedVertical 2, SpeedUpSkillAddValue 0.5 and
		// deltaTime 0.1, z is -2 × 1.5 × 0.1 = -0.3.
		Vector3 move = new Vector3(
			(IsMoveRight ? 1.0f : -1.0f) * waveData.SpeedHorizontal * deltaTime,
			0.0f,
			-waveData.SpeedVertical * (1.0f + SpeedUpSkillAddValue) * deltaTime);

		// 端に着いたら左右の向きを変える
		if (mgr.RightEndCtrl != null && IsMoveRight && GetRightEdge(mgr.RightEndCtrl) + move.x >= FieldSideX)
		{
			// With the right edge at 4.8 and move.x at 0.5, the edge would reach 5.3, so move.x
			// becomes 0.2 and the edge lands exactly on 5. Max keeps the formation from stepping
			// backward if the edge is already past the boundary.
			move.x = Mathf.Max(0.0f, FieldSideX - GetRightEdge(mgr.RightEndCtrl));
			IsMoveRight = false;
			State = DRConstant.EnemyWaveMoveState.MoveLeft;
		}
		else if (mgr.LeftEndCtrl != null && !IsMoveRight && GetLeftEdge(mgr.LeftEndCtrl) + move.x <= -FieldSideX)
		{
			// This mirrors the right-edge case. Min keeps the step at 0 or leftward, so the left
			// edge lands on -FieldSideX.
			move.x = Mathf.Min(0.0f, -FieldSideX - GetLeftEdge(mgr.LeftEndCtrl));
			IsMoveRight = true;
			State = DRConstant.EnemyWaveMoveState.MoveRight;
		}

		// 増援は左右を自分で動くので、前進だけ隊列に合わせる
		foreach (DREnemyCtrlBase ctrl in members)
		{
			ctrl.MyTransform.localPosition += (ctrl is DRReinforcementEnemyCtrl) ? new Vector3(0.0f, 0.0f, move.z) : move;
		}

		// 先頭がデッドラインに着いたら時間切れ
		DREnemyCtrlBase downEnd = mgr.DownEndCtrl;
		// The front edge is the z position minus a size-based depth offset. A dying front enemy is
		// skipped.
		if (downEnd != null && !downEnd.IsDying
			&& downEnd.MyTransform.localPosition.z - DRUtility.SizeToScaleDeadlineY(downEnd.EnemyUnitData.Size) <= DRConstant.FieldDeadlinePositionZ)
		{
			// FinishMove runs first so the state becomes Idle and later frames return early, which
			// makes the deadline handling fire once.
			FinishMove();
			DRBattleUtility.Inst.SpecialClearConditionManager.Deadline();
			DRPhaseManager.Inst.OnReachedDeadline();
		}
	}

	/// <summary>
	/// 隊列で動く敵（生きている下級敵と増援）
	/// </summary>
	private static List<DREnemyCtrlBase> GetMoveMembers(DREnemyManager mgr)
	{
		List<DREnemyCtrlBase> members = new List<DREnemyCtrlBase>();
		foreach (DREnemyManager.EnemyCtrlInfo info in mgr.WaveInfo.AppearedLesserInfos)
		{
			if (info != null && info.Ctrl != null && !info.Ctrl.IsDying)
			{
				members.Add(info.Ctrl);
			}
		}
		DREnemyManager.EnemyCtrlInfo support = mgr.WaveInfo.AppearedSupportInfo;
		// The Contains check stops the support enemy from being moved twice if it is also in the
		// lesser list.
		if (support != null && support.Ctrl != null && !support.Ctrl.IsDying && !members.Contains(support.Ctrl))
		{
			members.Add(support.Ctrl);
		}
		return members;
	}

	private static float GetRightEdge(DREnemyCtrlBase ctrl)
	{
		// The edge is the x position plus or minus the horizontal extent derived from the enemy's
		// size, so a larger enemy turns sooner.
		return ctrl.MyTransform.localPosition.x + DRUtility.SizeToScaleVector2(ctrl.EnemyUnitData.Size).x;
	}

	private static float GetLeftEdge(DREnemyCtrlBase ctrl)
	{
		return ctrl.MyTransform.localPosition.x - DRUtility.SizeToScaleVector2(ctrl.EnemyUnitData.Size).x;
	}
}
