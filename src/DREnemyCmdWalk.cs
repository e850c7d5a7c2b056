/*
 * DoMovePosition places the enemy at From and plays the given motion. Each Update then advances
 * MovedTime on the enemy clock and sets the position from the elapsed share of the travel time,
 * either linearly or with SmoothStep on each axis, optionally moving the shadow as well. At share
 * 1 the command plays idle, pops itself and calls the callback.
 */
using System;
using UnityEngine;

/// <summary>
/// 指定位置まで歩く（走る）コマンド。到着したらコマンドを降ろしてコールバックを呼ぶ。
/// </summary>
public class DREnemyCmdWalk : DREnemyCmdBase
{
	public bool Inited { get; protected set; }
	public bool Arrived { get; protected set; }
	public Vector3 From { get; protected set; }
	public Vector3 To { get; protected set; }
	public float Speed { get; protected set; }
	public Action CallWhenFinished { get; protected set; }
	public float MovedTime { get; protected set; }
	public float SecendForReachTargetPos { get; protected set; }
	/// <summary> SmoothStepで加減速するか（falseなら等速） </summary>
	public bool IsSmoothStep { get; protected set; }
	/// <summary> 移動中に影を追従させるか </summary>
	public bool IsSyncShadow { get; protected set; }

	public override void OnStartCmd(DRCharacterCtrlBase ctrl)
	{
		base.OnStartCmd(ctrl);
		// Update does nothing until DoMovePosition runs.
		Inited = false;
	}

	/// <summary>
	/// 移動を開始する
	/// </summary>
	public void DoMovePosition(float speed, Vector3 from, Vector3 to, Action callWhenFinished, DRConstant.AnimType animType, bool isSmoothStep, bool isSyncShadow)
	{
		From = from;
		To = to;
		Speed = speed;
		CallWhenFinished = callWhenFinished;
		IsSmoothStep = isSmoothStep;
		IsSyncShadow = isSyncShadow;

		// 距離を移動速度で割って秒数を求める
		SecendForReachTargetPos = Vector3.Distance(from, to) / speed;
		MovedTime = 0.0f;

		EnemyTrans.localPosition = from;
		EnemyCtrl.AnimCtrl.PlayAnim(animType, true);

		Inited = true;
		Arrived = false;
	}

	protected override void Update()
	{
		base.Update();

		if (!Inited)
		{
			return;
		}

		MovedTime += DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];
		Move();

		if (Arrived)
		{
			Inited = false;
			EnemyCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Natual, true);
			// コマンドを降ろしてからコールバック（コールバックで次のコマンドを積める）
			EnemyCtrl.PopCmd();
			if (CallWhenFinished != null)
			{
				CallWhenFinished();
			}
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		Inited = false;
	}

	protected void Move()
	{
		// Clamp01 holds the rate at 1, so running over the time still lands exactly on To; e.g.,
		// 0.5 of 2 seconds gives 0.25.
		float rate = (SecendForReachTargetPos <= 0.0f) ? 1.0f : Mathf.Clamp01(MovedTime / SecendForReachTargetPos);

		if (IsSmoothStep)
		{
			EnemyTrans.localPosition = new Vector3(
				Mathf.SmoothStep(From.x, To.x, rate),
				Mathf.SmoothStep(From.y, To.y, rate),
				Mathf.SmoothStep(From.z, To.z, rate));
		}
		else
		{
			EnemyTrans.localPosition = Vector3.Lerp(From, To, rate);
		}

		if (IsSyncShadow && EnemyCtrl.ShadowSyncPosition != null)
		{
			EnemyCtrl.ShadowSyncPosition.SetShadowPosition(EnemyTrans.position);
		}

		if (rate >= 1.0f)
		{
			Arrived = true;
		}
	}
}
