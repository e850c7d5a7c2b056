/*
 * Moves the player in a straight line from From to To over distance/speed seconds. It eases x and
 * z with SmoothStep and turns the yaw toward Angle on the same curve. OnStartCmd starts the walk
 * animation, one of the Init overloads arms the move, and Update advances it. On arrival the
 * command requests its pop and then calls the optional finish callback.
 */
using UnityEngine;
using System;

//------------------------------------------------------------------------------
//  内容  :   SmoothStepで移動コマンド
//------------------------------------------------------------------------------
public class DRPlayerMoveCmd : DRPlayerCmdBase
{
	//--------------------------------------
	//＜Unity参照保存用フィールド＞
	//--------------------------------------

	public bool Inited { get; protected set; }

	public bool Arrived { get; protected set; }

	public Vector3 From { get; protected set; }

	public Vector3 To { get; protected set; }

	public float Speed { get; protected set; }

	public Action CallWhenFinished { get; protected set; }

	public float MovedTime { get; protected set; }

	public float SecendForReachTargetPos { get; protected set; }

	public float Angle { get; protected set; }

	public float FromAngle { get; protected set; }

	//------------------------------------------------------------------------------
	//	Start
	//------------------------------------------------------------------------------
	public override void OnStartCmd(DRCharacterCtrlBase ctrl)
	{
		//CharacterCommandBaseの統合処理を。
		//Set Reference to base class
		base.OnStartCmd(ctrl);

		PlayerCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Walk, false);
	}

	public void Init(float speed, Vector3 from, Vector3 to, Action callWhenFinished)
	{
		From = from;
		To = to;
		Speed = speed;
		CallWhenFinished = callWhenFinished;
		// This overload turns the unit back to yaw 0.
		Angle = 0f;
		FromAngle = PlayerTrans.localRotation.eulerAngles.y;

		// 距離を計測（距離を移動速度で割って秒数を求める
		float distance = Vector3.Distance(from, to);

		// For example, 6 units at speed 3 takes 2 s.
		SecendForReachTargetPos = distance / speed;

		MovedTime = 0.0f;

		Inited = true;
		Arrived = false;
	}

	public void Init(float speed, Vector3 from, Vector3 to, float angle, Action callWhenFinished)
	{
		From = from;
		To = to;
		Speed = speed;
		CallWhenFinished = callWhenFinished;
		Angle = angle;
		FromAngle = PlayerTrans.localRotation.eulerAngles.y;

		// 距離を計測（距離を移動速度で割って秒数を求める
		float distance = Vector3.Distance(from, to);

		SecendForReachTargetPos = distance / speed;

		MovedTime = 0.0f;

		Inited = true;
		Arrived = false;
	}

	//------------------------------------------------------------------------------
	//	Update
	//------------------------------------------------------------------------------
	protected override void Update()
	{
		base.Update();

		// 未初期化だった場合は処理終了
		if (!Inited) { return; }

		MovedTime += DRTime.deltaTime[(int)DRTime.Group.Item];

		// 移動の制御
		Move();

		// 到着判定、Squareに到着した場合、Unitコマンドを削除して、コールバックを呼び出し
		if (Arrived)
		{
			// The pop is requested before the callback runs.
			PlayerCtrl.PopCmd();
			if (CallWhenFinished != null)
			{
				CallWhenFinished();
			}
		}
	}
	//------------------------------------------------------------------------------
	//	OnDisable
	//------------------------------------------------------------------------------
	protected override void OnDisable()
	{
		base.OnDisable();
		// Clearing Inited stops a re-enabled command from moving until Init is called again.
		Inited = false;
	}

	//------------------------------------------------------------------------------
	//	移動の制御
	//------------------------------------------------------------------------------
	protected void Move()
	{
		// Rate passes 1 after the duration, and SmoothStep clamps it. The last frame therefore
		// sits exactly on To and on the target yaw.
		float Rate = MovedTime / SecendForReachTargetPos;

		// SmoothStepで算出
		float X = Mathf.SmoothStep(From.x, To.x, Rate);
		float Z = Mathf.SmoothStep(From.z, To.z, Rate);
		// The yaw turns from the current angle to Angle the short way, so 350 to 0 turns 10 degrees.
		PlayerTrans.localRotation = Quaternion.AngleAxis(Mathf.SmoothStep(FromAngle, FromAngle + Mathf.DeltaAngle(FromAngle, Angle), Rate), DRConstant.PlayerAxisUp);
		// Height is flattened to 0 on every frame.
		PlayerTrans.localPosition = new Vector3(X, 0.0f, Z);

		if (Rate >= 1.0f)
		{
			Arrived = true;
		}
	}
}
