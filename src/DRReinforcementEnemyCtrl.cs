/*
 * Drives a reinforcement enemy. Init reads the movement type and speed and builds the semicircle
 * path, StartAppear walks the enemy in, and OnAppearFinished picks the state that Update runs each
 * frame. Update skips all movement while the model is loading, the enemy is dying, moving is
 * disallowed, time scale is zero or a skill time stop is active.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 増援（援軍）の敵。奥から出現位置まで入ってきた後、敵データの移動の種類に従って動く
/// （往復・中央で停止・一定間隔で停止・楕円の特殊移動・半円移動）。
/// </summary>
public class DRReinforcementEnemyCtrl : DRLesserEnemyCtrl
{
	/// <summary> 半円移動の制御点の数 </summary>
	private const int SemicirclePointCount = 9;
	/// <summary> 左右に動ける範囲 </summary>
	private const float SideX = 5.0f;

	/// <summary> 移動の種類 </summary>
	public DRData.EMovementType Type { get; protected set; }
	/// <summary> 現在の状態 </summary>
	public DRConstant.ReinforcementEnemyState State { get; protected set; }
	/// <summary> 半円移動の通り道 </summary>
	public List<Vector3> ControlPointList { get; protected set; }

	private float MoveSpeed;
	private bool IsMoveRight = true;
	private float StateTime;
	private bool IsResting;
	private float Angle;
	private int ControlPointIndex;
	private int ControlPointDir = 1;

	public override void Init(DRData.DREnemyBattleInfo enemyInfo, DRCharacterManager manager, int heightCount, int widthCount)
	{
		base.Init(enemyInfo, manager, heightCount, widthCount);

		// Missing data falls back to a plain round trip at speed 1.
		Type = EnemyUnitData.MovementType ?? DRData.EMovementType.RoundTrip;
		MoveSpeed = EnemyUnitData.Speed ?? 1.0f;
		State = DRConstant.ReinforcementEnemyState.Idle;

		// 半円：出現位置を中心に、左端から奥を回って右端まで
		ControlPointList = new List<Vector3>();
		// The path is built for every type but followed only by MoveSemicircle. With the default
		// radii 4 and 2, point 0 lies 4 units left of the start position, point 4 lies 2 units
		// further along Z at the start X, and point 8 lies 4 units right.
		float radiusX = EnemyUnitData.EllipseRadiusCos ?? (SideX - 1.0f);
		float radiusZ = EnemyUnitData.EllipseRadiusSin ?? 2.0f;
		Vector3 center = DRConstant.ReinforcementEnemyStartPos;
		for (int i = 0; i < SemicirclePointCount; i++)
		{
			float rad = Mathf.PI * i / (SemicirclePointCount - 1);
			ControlPointList.Add(new Vector3(center.x - Mathf.Cos(rad) * radiusX, center.y, center.z + Mathf.Sin(rad) * radiusZ));
		}

		StartMoveFrom = DRConstant.ReinforcementEnemyInitPos;
		// Semicircle enemies walk in to the left end of their path, so the first leg starts from
		// point 0; DefaultPos uses the same target.
		StartMoveTo = (Type == DRData.EMovementType.MoveSemicircle) ? ControlPointList[0] : DRConstant.ReinforcementEnemyStartPos;
		DefaultPos = StartMoveTo;
	}

	/// <summary>
	/// 出現：出現位置まで入ってくる（中断復帰ならその場から動き始める）
	/// </summary>
	public void StartAppear(bool isResume)
	{
		State = DRConstant.ReinforcementEnemyState.Appear;
		if (isResume)
		{
			// On resume the walk is skipped and the movement state starts from wherever the enemy
			// already is.
			OnAppearFinished();
			return;
		}
		DREnemyCmdWalk walk = PushCmd(DRConstant.EnemyCmdType.Walk) as DREnemyCmdWalk;
		walk.DoMovePosition(10f, MyTransform.localPosition, StartMoveTo, OnAppearFinished, DRConstant.AnimType.Run, true, true);
	}

	private void OnAppearFinished()
	{
		StateTime = 0.0f;
		IsResting = false;
		// A movement type without a case here leaves State at Appear, which Update does not
		// handle, so the enemy stays still.
		switch (Type)
		{
			case DRData.EMovementType.RoundTrip:		State = DRConstant.ReinforcementEnemyState.RoundTrip; break;
			case DRData.EMovementType.StopCenetrX:		State = DRConstant.ReinforcementEnemyState.StopCenetrX; break;
			case DRData.EMovementType.PeriodicStop:	State = DRConstant.ReinforcementEnemyState.PeriodicStop; break;
			case DRData.EMovementType.SpecialMove:		State = DRConstant.ReinforcementEnemyState.SpecialMove; break;
			case DRData.EMovementType.MoveSemicircle:
				State = DRConstant.ReinforcementEnemyState.SpecialMove;
				ControlPointIndex = 0;
				ControlPointDir = 1;
				break;
		}
	}

	protected override void Update()
	{
		base.Update();

		if (!IsLoadedModel || IsDying || !IsCanActiveMove)
		{
			return;
		}
		if (DRTime.GetTimeScale(DRTime.Group.EnemyUnit) <= 0.0f || DREnemyManager.Inst.SkillTimeStopMode != DRConstant.EnemySkillTimeStopMode.None)
		{
			return;
		}

		// Slow motion from bullet time shrinks every movement step below through this scaled
		// delta.
		float deltaTime = DRTime.deltaTime[(int)DRTime.Group.EnemyUnit] * DREnemyManager.Inst.SpeedRateByBulletTime;
		switch (State)
		{
			case DRConstant.ReinforcementEnemyState.RoundTrip:
				MoveRoundTrip(deltaTime);
				break;
			case DRConstant.ReinforcementEnemyState.StopCenetrX:
				MoveStopCenterX(deltaTime);
				break;
			case DRConstant.ReinforcementEnemyState.PeriodicStop:
				MovePeriodicStop(deltaTime);
				break;
			case DRConstant.ReinforcementEnemyState.SpecialMove:
				if (Type == DRData.EMovementType.MoveSemicircle)
				{
					MoveSemicircle(deltaTime);
				}
				else
				{
					MoveEllipse(deltaTime);
				}
				break;
		}
	}

	/// <summary> 左右の端で折り返して往復 </summary>
	private void MoveRoundTrip(float deltaTime)
	{
		// The travel limit shrinks by the enemy's scaled width. With width scale 1 the limit is 4:
		// x 3.9 moving right at speed 1 for 0.2 s gives 4.1, which is clamped to 4, and the
		// direction turns left.
		float limit = SideX - DRUtility.SizeToScaleVector2(EnemyUnitData.Size).x;
		Vector3 pos = MyTransform.localPosition;
		pos.x += (IsMoveRight ? 1.0f : -1.0f) * MoveSpeed * deltaTime;
		if (pos.x >= limit)
		{
			pos.x = limit;
			IsMoveRight = false;
		}
		else if (pos.x <= -limit)
		{
			pos.x = -limit;
			IsMoveRight = true;
		}
		MyTransform.localPosition = pos;
	}

	/// <summary> 中央まで動いて止まる </summary>
	private void MoveStopCenterX(float deltaTime)
	{
		Vector3 pos = MyTransform.localPosition;
		pos.x = Mathf.MoveTowards(pos.x, 0.0f, MoveSpeed * deltaTime);
		MyTransform.localPosition = pos;
		// Reaching x = 0 sets Idle, which Update has no case for, so the enemy then stays at the
		// centre.
		if (Mathf.Approximately(pos.x, 0.0f))
		{
			State = DRConstant.ReinforcementEnemyState.Idle;
		}
	}

	/// <summary> 往復しながら、移動時間ごとに休み時間だけ止まる </summary>
	private void MovePeriodicStop(float deltaTime)
	{
		StateTime += deltaTime;
		// Missing times default to 1 s. With MoveTime 2 and RestTime 1 the enemy round-trips for 2
		// s, stops for 1 s and repeats. Time past the limit is dropped when StateTime resets to
		// zero.
		float limitTime = IsResting ? (EnemyUnitData.RestTime ?? 1.0f) : (EnemyUnitData.MoveTime ?? 1.0f);
		if (StateTime >= limitTime)
		{
			StateTime = 0.0f;
			IsResting = !IsResting;
		}
		if (!IsResting)
		{
			// The frame that flips into rest does not move, while the frame that flips out of rest
			// does.
			MoveRoundTrip(deltaTime);
		}
	}

	/// <summary> 出現位置を中心に楕円を描いて回る </summary>
	private void MoveEllipse(float deltaTime)
	{
		// Angle is in radians, so speed 1 gives one loop in about 6.28 s. With no radii set, both
		// default to 0 and the enemy is held at the centre X.
		Angle += MoveSpeed * deltaTime;
		Vector3 center = DRConstant.ReinforcementEnemyStartPos;
		float radiusX = EnemyUnitData.EllipseRadiusCos ?? 0.0f;
		float radiusZ = EnemyUnitData.EllipseRadiusSin ?? 0.0f;
		Vector3 pos = MyTransform.localPosition;
		pos.x = center.x + Mathf.Cos(Angle) * radiusX;
		// Z is shifted only by the change in the sine offset since the last frame, not set
		// absolutely, so any other Z movement already on the position is kept.
		pos.z = pos.z - (center.z + Mathf.Sin(Angle - MoveSpeed * deltaTime) * radiusZ) + (center.z + Mathf.Sin(Angle) * radiusZ);
		MyTransform.localPosition = pos;
	}

	/// <summary> 半円の通り道を行き来する </summary>
	private void MoveSemicircle(float deltaTime)
	{
		Vector3 target = ControlPointList[ControlPointIndex];
		Vector3 pos = MyTransform.localPosition;
		// The step uses the target's Z, so the speed budget goes to X and Y only.
		Vector3 next = Vector3.MoveTowards(new Vector3(pos.x, pos.y, target.z), target, MoveSpeed * deltaTime);
		// 前後（Z）は隊列の前進分を保つため差分だけ動かす
		MyTransform.localPosition = new Vector3(next.x, pos.y, pos.z + (target.z - pos.z) * Mathf.Clamp01(MoveSpeed * deltaTime));
		if (Mathf.Abs(next.x - target.x) < 0.01f)
		{
			// At either end the direction flips before stepping, so indices run 0 to 8, back to 0
			// and so on. For example, at 8 moving up the enemy turns and targets 7.
			if (ControlPointIndex + ControlPointDir < 0 || ControlPointIndex + ControlPointDir >= ControlPointList.Count)
			{
				ControlPointDir = -ControlPointDir;
			}
			ControlPointIndex += ControlPointDir;
		}
	}
}
