/*
 * Plays a unit's quest-clear move. After Init the unit walks to To by TurnEndTime, turns toward
 * RotationY between TurnStartTime and TurnEndTime, and starts the clear motion at AnimStartTime.
 * Position and rotation are recomputed from ElapsedTime each frame, and the command stays current
 * after finishing.
 */
using UnityEngine;

//------------------------------------------------------------------------------
//  内容  :   クエスト終了演出のコマンド
//  開始から振り向き終わりまでに目標位置へ歩き、振り向き開始から終わりの間に
//  指定の向きへ回る。アニメ開始時間にクリアのモーションを始め、その後はループさせる。
//------------------------------------------------------------------------------
public class DRPlayerQuestEndMoveCmd : DRPlayerCmdBase
{
	public bool Inited { get; protected set; }
	public float TurnStartTime { get; protected set; }
	public float TurnEndTime { get; protected set; }
	public float AnimStartTime { get; protected set; }
	public Vector3 From { get; protected set; }
	public Vector3 To { get; protected set; }
	public float RotationY { get; protected set; }
	public float FromRotationY { get; protected set; }
	public float ElapsedTime { get; protected set; }
	public bool IsAnimStarted { get; protected set; }

	public override void OnStartCmd(DRCharacterCtrlBase ctrl)
	{
		base.OnStartCmd(ctrl);
		Inited = false;
		PlayerCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Walk, false);
	}

	public void Init(float turnStartTime, float turnEndTime, float animStartTime, Vector3 from, Vector3 to, float rotationY)
	{
		TurnStartTime = turnStartTime;
		TurnEndTime = turnEndTime;
		AnimStartTime = animStartTime;
		From = from;
		To = to;
		RotationY = rotationY;
		// The start angle is read from the current rotation, so Init must be called once the unit
		// faces its starting direction.
		FromRotationY = PlayerTrans.localRotation.eulerAngles.y;
		ElapsedTime = 0.0f;
		IsAnimStarted = false;
		Inited = true;
	}

	protected override void Update()
	{
		base.Update();

		if (!Inited)
		{
			return;
		}

		ElapsedTime += Time.deltaTime;

		// 位置：振り向き終わりまでに着く
		float moveRate = (TurnEndTime <= 0.0f) ? 1.0f : Mathf.Clamp01(ElapsedTime / TurnEndTime);
		// SmoothStep eases X and Z in and out while Y stays at From.y; halfway in time is still
		// halfway in distance.
		PlayerTrans.localPosition = new Vector3(Mathf.SmoothStep(From.x, To.x, moveRate), From.y, Mathf.SmoothStep(From.z, To.z, moveRate));

		// 向き：振り向き開始から終わりの間に回る
		float turnTime = TurnEndTime - TurnStartTime;
		// For example, TurnStartTime 0.5 and TurnEndTime 1.5 give turnRate 0.5 at 1.0 second. With
		// no turn window, the rotation snaps once TurnStartTime is reached.
		float turnRate = (turnTime <= 0.0f) ? (ElapsedTime >= TurnStartTime ? 1.0f : 0.0f) : Mathf.Clamp01((ElapsedTime - TurnStartTime) / turnTime);
		// LerpAngle takes the shorter way round, so turning from 350 to 10 degrees passes through
		// 0 instead of sweeping 340 degrees.
		PlayerTrans.localRotation = Quaternion.AngleAxis(Mathf.LerpAngle(FromRotationY, RotationY, turnRate), DRConstant.PlayerAxisUp);

		// クリアのモーション
		if (!IsAnimStarted && ElapsedTime >= AnimStartTime)
		{
			IsAnimStarted = true;
			PlayerCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.ClearLoop, false);
			// ClearLoop is set as the base animation, and ClearStart is played over it at high
			// priority.
			PlayerCtrl.AnimCtrl.PlayHighPriorityAnim(DRConstant.AnimType.ClearStart, false);
		}

		// Inited is cleared only after position, turn and clear motion are all done.
		if (moveRate >= 1.0f && turnRate >= 1.0f && IsAnimStarted)
		{
			// 演出が終わってもコマンドはそのまま（リザルト中は動かない）
			Inited = false;
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		Inited = false;
	}
}
