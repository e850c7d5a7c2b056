/*
 * Plays a short knock-back step for the player. Over about 1.8 seconds the unit slides along
 * negative local z by up to 2 units and back, while moving sideways at 4 units per second toward
 * the x slot for its sort order. OnStartCmd fixes the target and the sideways speed, and Update
 * drives Move each frame. Once the sine curve ends, the unit is snapped to the target and the
 * command pops itself.
 */
using System;
using UnityEngine;

//------------------------------------------------------------------------------
// Player dead line move command
//------------------------------------------------------------------------------
public class DRPlayerDeadLineMoveCmd : DRPlayerCmdBase
{
	/// <summary> Player transform </summary>
	private Transform playerTransform;
	/// <summary> Slide amount </summary>
	private float SlideValue { get; set; }
	/// <summary> Act time </summary>
	private float ActTime { get; set; }
	/// <summary> Last move position </summary>
	private float LastMove { get; set; }
	/// <summary> Move Flag </summary>
	private bool IsMove { get; set; }
	/// <summary> Horizotal move speed </summary>
	private float horizontalMoveSpeed = 0f;
	/// <summary> Walk animation settings flag </summary>
	private bool IsWalkSet { get; set; }
	/// <summary> Position after move </summary>
	private Vector3 EndPos { get; set; }
	/// <summary> Move possible flag </summary>
	public bool CanMovePosition { get; protected set; }

	/// <summary>コマンド実行前の処理を行う</summary>
	public override void OnStartCmd(DRCharacterCtrlBase ctrl)
	{
		//CharacterCommandBaseの統合処理を。
		//Set Reference to base class
		base.OnStartCmd(ctrl);

		playerTransform = PlayerCtrl.transform;
		// Negative, so the sine curve pushes the unit toward negative local z, with a peak offset
		// of 2 units.
		SlideValue = -2.00f;
		IsMove = true;
		IsWalkSet = true;
		ActTime = 0.00f;
		LastMove = 0.00f;

		// The target keeps the current y and z; only x changes, taken from the per-sort-order
		// table.
		EndPos = new Vector3(DRConstant.PlayerUnitPosX[PlayerCtrl.NowSortOrder], playerTransform.localPosition.y, playerTransform.localPosition.z);
		var start = PlayerCtrl.transform.localPosition;
		// The sign of the sideways speed depends on which side of the target the unit starts on;
		// an equal x gives no sideways motion.
		if (start.x == EndPos.x)
        {
			horizontalMoveSpeed = 0f;
        }
		else if( start.x < EndPos.x)
        {
			horizontalMoveSpeed = 4.0f;
        }
        else
        {
			horizontalMoveSpeed = -4.0f;
        }

		PlayerCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Walk, false);
		PlayerCtrl.AnimCtrl.PlayMostPriorityAnim(DRConstant.AnimType.SkillInfluenceDamage, false, -1);

		CanMovePosition = true;
	}

	/// <summary>無効化時に位置更新を止める</summary>	
	protected override void OnDisable()
	{
		base.OnDisable();
		CanMovePosition = false;
	}
	//------------------------------------------------------------------------------
	//	Update
	//------------------------------------------------------------------------------
	protected override void Update()
	{
		base.Update();

		if (!CanMovePosition) { return; }

		Move();

		if (!IsMove)
		{
			// Move has just finished the curve, so the command asks the controller to pop it.
			PlayerCtrl.PopCmd();
		}
	}
	//------------------------------------------------------------------------------
	//	キャラの移動処理
	//------------------------------------------------------------------------------
	protected void Move()
	{
		if (!IsMove) { return; }

		var deltaTime = DRTime.deltaTime[(int)DRTime.Group.Item];

		// ActTime runs from 0 to pi, at 2.0 per second for the first half and 1.5 after that. That
		// is 0.785 s plus 1.047 s, about 1.83 s in all.
		var speed = ActTime > Math.PI / 2.0 ? 1.5f : 2.0f;
		ActTime += speed * deltaTime;

		if (ActTime >= Math.PI)
		{
			ActTime = (float)Math.PI;
			IsMove = false;
		}

		var value = (float)Math.Sin(ActTime) * SlideValue;
		// Only the change in the curve since the last frame is applied, so the total offset
		// follows sin(ActTime)*SlideValue and returns to zero at pi.
		var tmpMove = value - LastMove;
		LastMove += tmpMove;

		if (IsMove)
		{
			Vector3 move = playerTransform.localPosition;
			move += Vector3.forward * tmpMove;

			if (horizontalMoveSpeed != 0)
			{
				move.x += (horizontalMoveSpeed * deltaTime);
				// An overshoot in the travel direction is clamped to the target x, and sideways
				// motion stops for the rest of the step.
				if ((horizontalMoveSpeed > 0 && move.x >= EndPos.x) || (horizontalMoveSpeed < 0 && move.x <= EndPos.x))
				{
					move.x = EndPos.x;
					horizontalMoveSpeed = 0;
				}
			}
			playerTransform.localPosition = move;
		}
		else
		{
			// Final frame: sin(pi) is zero so the slide is complete, and the unit is placed
			// exactly at EndPos.
			PlayerTrans.localPosition = EndPos;
		}
	}
}
