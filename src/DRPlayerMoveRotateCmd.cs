/*
 * Moves the player between two points with an eased lerp while turning in two stages: first toward
 * a travel rotation, then toward an arrival rotation that finishes shortly after the move ends.
 * Init derives each stage's duration from angle over speed and picks the starting state. When the
 * move is too short for both stages, it drops the travel stage and turns straight from the current
 * rotation to the arrival one. Update drives position and rotation from one shared clock and pops
 * the command once both are done. It then calls the callback if its target object still exists.
 */
using UnityEngine;
using System;

public class DRPlayerMoveRotateCmd : DRPlayerCmdBase
{
	//--------------------------------------
	//	定数
	//--------------------------------------
	/// <summary>回転時間の中で全身停止する時間の割合（移動完了後）</summary>
	private const float ArrivalStationaryRotationPercent = 0.2f;

	//--------------------------------------
	//	型
	//--------------------------------------
	/// <summary>回転状態</summary>
	private enum RotationState
	{
		/// <summary>開始</summary>
		Start,
		/// <summary>終了待機</summary>
		EndDelay,
		/// <summary>終了</summary>
		End,
		/// <summary>完了</summary>
		Finished,
	}

	//--------------------------------------
	//	変数
	//--------------------------------------
	/// <summary>回転状態</summary>
	private RotationState rotationState;
	/// <summary>経過時間</summary>
	private float elapsedTime;
	/// <summary>移動開始位置</summary>
	private Vector3 movePositionStart;
	/// <summary>移動終了位置</summary>
	private Vector3 movePositionEnd;
	/// <summary>移動速度（1 秒あたりのユニット）</summary>
	private float moveSpeed;
	/// <summary>移動完了時間</summary>
	private float moveDuration;
	/// <summary>移動終了フラグ</summary>
	private bool moveFinished;
	/// <summary>回転開始</summary>
	private Quaternion rotationMoveStart;
	/// <summary>回転終了</summary>
	private Quaternion rotationMoveEnd;
	/// <summary>回転速度（1 秒あたりの度）</summary>
	private float rotationMoveSpeed;
	/// <summary>回転完了時間</summary>
	private float rotationMoveDuration;
	/// <summary>回転到着開始</summary>
	private Quaternion rotationArrivalStart;
	/// <summary>回転到着終了</summary>
	private Quaternion rotationArrivalEnd;
	/// <summary>回転速度（1 秒あたりの度）</summary>
	private float rotationArrivalSpeed;
	/// <summary>回転到着開始時刻</summary>
	private float rotationArrivalStartTime;
	/// <summary>回転到着時間</summary>
	private float rotationArrivalDuration;
	/// <summary>回転到着経過時間</summary>
	private float rotationArrivalElapsedTime;
	/// <summary>自身の Transform</summary>
	private Transform playerTransform;
	/// <summary>完了時コールバック</summary>
	private Action callWhenFinished;
	/// <summary>コールバックを呼び出すゲームオブジェクト</summary>
	private GameObject callWhenFinishedTarget;
	/// <summary>初期化済みフラグ</summary>
	private bool initialized;

	//------------------------------------------------------------------------------
	//	Start
	//------------------------------------------------------------------------------
	/// <summary>
	/// コマンド実行前の処理を行う
	/// </summary>
	public override void OnStartCmd(DRCharacterCtrlBase ctrl)
	{
		//CharacterCommandBaseの統合処理を。
		//Set Reference to base class
		base.OnStartCmd(ctrl);

		// Position is written through this transform, while the rotation updates write to this
		// component's own transform.
		playerTransform = PlayerCtrl.gameObject.transform;

		PlayerCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Walk, false);
	}
	//------------------------------------------------------------------------------
	//	Init
	//------------------------------------------------------------------------------
	public void Init(Vector3 positionFrom, Vector3 positionTo, float moveSpeed, Quaternion rotationMove, float rotationMoveSpeed, Quaternion rotationArrival, float rotationArrivalSpeed, Action callWhenFinished, GameObject callWhenFinishedTarget)
	{
		movePositionStart = positionFrom;
		movePositionEnd = positionTo;
		this.moveSpeed = moveSpeed;
		this.rotationMoveEnd = rotationMove;
		this.rotationMoveSpeed = rotationMoveSpeed;
		this.rotationArrivalEnd = rotationArrival;
		this.rotationArrivalSpeed = rotationArrivalSpeed;
		this.callWhenFinished = callWhenFinished;
		this.callWhenFinishedTarget = callWhenFinishedTarget;
		// The travel turn starts from whatever rotation the unit has when Init runs.
		rotationMoveStart = playerTransform.localRotation;
		// The arrival stage normally turns from the travel rotation.
		rotationArrivalStart = rotationMoveEnd;

		moveDuration = Vector3.Distance(movePositionStart, movePositionEnd) / this.moveSpeed;
		rotationMoveDuration = Quaternion.Angle(rotationMoveStart, rotationMoveEnd) / this.rotationMoveSpeed;
		rotationArrivalDuration = Quaternion.Angle(rotationArrivalStart, rotationArrivalEnd) / this.rotationArrivalSpeed;

		// Both turns fit inside the move: turn during travel, wait, then start the arrival turn so
		// that, before the 20% shift, it would end together with the move.
		if (moveDuration > rotationMoveDuration + rotationArrivalDuration)
		{
			rotationState = RotationState.Start;
			rotationArrivalStartTime = moveDuration - rotationArrivalDuration;
		}
		else
		{
			// Not enough time for both: the arrival turn starts from the current rotation, and its
			// duration is recomputed for that angle.
			rotationArrivalStart = rotationMoveStart;
			rotationArrivalDuration = Quaternion.Angle(rotationArrivalStart, rotationArrivalEnd) / rotationArrivalSpeed;
			rotationArrivalStartTime = moveDuration - rotationArrivalDuration;

			// A positive start time waits in EndDelay; otherwise the arrival turn begins at once.
			if (rotationArrivalStartTime > 0f)
			{
				rotationState = RotationState.EndDelay;
			}
			else
			{
				rotationArrivalStartTime = 0f;
				rotationState = RotationState.End;
			}
		}

		// Example: 10 units at 5/s takes 2 s, a 90-degree travel turn at 180/s takes 0.5 s, and a
		// 45-degree arrival turn at 90/s takes 0.5 s. Since 2 > 1, the arrival starts at 1.5 + 0.1
		// = 1.6 s and ends at 2.1 s, 0.1 s after the unit stops.
		rotationArrivalStartTime += rotationArrivalDuration * ArrivalStationaryRotationPercent;
		elapsedTime = 0.0f;
		rotationArrivalElapsedTime = 0.0f;
		moveFinished = false;
		initialized = true;
	}
	//------------------------------------------------------------------------------
	//	Update
	//------------------------------------------------------------------------------
	protected override void Update()
	{
		base.Update();

		if (!initialized)
		{
			return;
		}

		float deltaTime = DRTime.deltaTime[(int)DRTime.Group.Item];

		elapsedTime += deltaTime;

		// Move
		UpdateMove(deltaTime);

		// Rotation
		UpdateRotation(deltaTime);

		// The command ends only when the movement and the rotation stages have both finished.
		if (moveFinished && rotationState == RotationState.Finished)
		{
			PlayerCtrl.PopCmd();
			// The callback runs only while its target object is not null; Unity's null check also
			// treats a destroyed object as null.
			if (callWhenFinishedTarget != null && callWhenFinished != null)
			{
				callWhenFinished();
			}
		}
	}
	/// <summary>
	/// 移動更新
	/// </summary>
	/// <param name="deltaTime"></param>
	private void UpdateMove(float deltaTime)
	{
		if (moveFinished)
		{
			return;
		}

		if (elapsedTime >= moveDuration)
		{
			playerTransform.localPosition = movePositionEnd;
			moveFinished = true;
		}
		else
		{
			// The ease is applied to the fraction before lerping, and the final frame snaps to the
			// exact end point.
			playerTransform.localPosition = Vector3.Lerp(movePositionStart, movePositionEnd, Mathf.SmoothStep(0f, 1f, elapsedTime / moveDuration));
		}
	}
	/// <summary>
	/// 回転更新
	/// </summary>
	/// <param name="deltaTime"></param>
	private void UpdateRotation(float deltaTime)
	{
		switch (rotationState)
		{
			case RotationState.Start:
				//	Updates on rotation start.
				if (elapsedTime >= rotationMoveDuration)
				{
					transform.localRotation = rotationMoveEnd;
					rotationState = RotationState.EndDelay;
				}
				else
				{
					// The travel turn uses the shared elapsed time, so it starts together with the
					// move.
					transform.localRotation = Quaternion.Slerp(rotationMoveStart, rotationMoveEnd, elapsedTime / rotationMoveDuration);
				}

				break;
			case RotationState.EndDelay:
				//	Updates in rotation end waiting.
				if (elapsedTime >= rotationArrivalStartTime)
				{
					rotationState = RotationState.End;
					// Falls straight through to End in the same frame, so the arrival turn starts
					// without a one-frame pause.
					UpdateRotation(deltaTime);
				}

				break;
			case RotationState.End:
				//	Updates in rotation end.
				rotationArrivalElapsedTime += deltaTime;

				// Arrival progress uses its own clock, counted from the frame End was entered.
				if (rotationArrivalElapsedTime >= rotationArrivalDuration)
				{
					transform.localRotation = rotationArrivalEnd;
					rotationState = RotationState.Finished;
				}
				else
				{
					transform.localRotation = Quaternion.Slerp(rotationArrivalStart, rotationArrivalEnd, rotationArrivalElapsedTime / rotationArrivalDuration);
				}

				break;
			case RotationState.Finished:
				break;
		}
	}
	//------------------------------------------------------------------------------
	//	OnDisable
	//------------------------------------------------------------------------------
	protected override void OnDisable()
	{
		base.OnDisable();
		// Cleared so a disabled command stops updating until Init is called again.
		initialized = false;
	}
}
