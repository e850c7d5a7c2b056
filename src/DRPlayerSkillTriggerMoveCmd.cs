/*
 * Moves the player to a skill's trigger position over a fixed time and turns it to a given
 * heading. It then idles there and raises PlayerCtrl.IsSkillTriggerMoveEnd. OnStartCmd plays the
 * walk animation and clears Inited, so Update does nothing until UnitInit supplies the start,
 * goal, speed and angle. After arrival every Update returns early, and the command stays in that
 * state until something else removes it.
 */
using UnityEngine;

//------------------------------------------------------------------------------
//  内容  :   スキル発動位置への移動コマンド
//  SmoothStepで発動位置へ走り、指定の向きに回る。着いたらスキル開始へ知らせて
//  スキルが終わるまでその場で待つ（コマンドを降ろすのはスキル側）。
//------------------------------------------------------------------------------
public class DRPlayerSkillTriggerMoveCmd : DRPlayerCmdBase
{
	public bool Inited { get; protected set; }
	public bool Arrived { get; protected set; }
	public Vector3 From { get; protected set; }
	public Vector3 To { get; protected set; }
	public float Speed { get; protected set; }
	public float Angle { get; protected set; }
	public float FromAngle { get; protected set; }
	public float MovedTime { get; protected set; }
	public float SecendForReachTargetPos { get; protected set; }

	public override void OnStartCmd(DRCharacterCtrlBase ctrl)
	{
		base.OnStartCmd(ctrl);
		Inited = false;
		PlayerCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.SkillWalk, false);
	}

	/// <summary>
	/// 発動位置への移動を始める
	/// </summary>
	public void UnitInit(float speed, Vector3 from, Vector3 to, float angle)
	{
		From = from;
		To = to;
		Speed = speed;
		Angle = angle;
		FromAngle = PlayerTrans.localRotation.eulerAngles.y;
		// Travel time is distance over speed; for example, 6 units at speed 3 gives 2 seconds.
		SecendForReachTargetPos = Vector3.Distance(from, to) / speed;
		MovedTime = 0.0f;
		Arrived = false;
		Inited = true;
	}

	protected override void Update()
	{
		base.Update();

		if (!Inited || Arrived)
		{
			return;
		}

		MovedTime += DRTime.deltaTime[(int)DRTime.Group.Item];
		// A time of zero or less, as when from equals to with a positive speed, makes the first
		// update jump straight to the end pose. With the 2-second example, 1 second in gives rate
		// 0.5, and SmoothStep then places the player at the midpoint.
		float rate = (SecendForReachTargetPos <= 0.0f) ? 1.0f : Mathf.Clamp01(MovedTime / SecendForReachTargetPos);

		// DeltaAngle picks the shortest turn: from 350 to 10 degrees it returns 20, so the player
		// turns from 350 to 370 instead of back through 340 degrees.
		PlayerTrans.localRotation = Quaternion.AngleAxis(Mathf.SmoothStep(FromAngle, FromAngle + Mathf.DeltaAngle(FromAngle, Angle), rate), DRConstant.PlayerAxisUp);
		// Height is pinned to 0; only x and z are interpolated.
		PlayerTrans.localPosition = new Vector3(Mathf.SmoothStep(From.x, To.x, rate), 0.0f, Mathf.SmoothStep(From.z, To.z, rate));

		if (rate >= 1.0f)
		{
			// 着いたらその場で待ち、スキル開始へ知らせる
			Arrived = true;
			PlayerCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Natual, true);
			PlayerCtrl.IsSkillTriggerMoveEnd = true;
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// With Inited cleared, a re-enabled command stays idle until UnitInit is called again
		// instead of resuming the old move.
		Inited = false;
	}
}
