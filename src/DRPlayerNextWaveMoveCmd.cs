/*
 * Moves a player unit at constant speed from From to To while the wave-move animation plays.
 * OnStartCmd starts the animation but leaves the unit still until Init supplies the path. Update
 * then interpolates by elapsed item-group time, pops the command on arrival, and calls the
 * callback.
 */
using UnityEngine;
using System;

//------------------------------------------------------------------------------
//  内容  :   次のウェーブへ走っていくコマンド
//  ウェーブ移動モーションで目標まで等速で走り、着いたらコマンドを降ろしてコールバックを呼ぶ。
//------------------------------------------------------------------------------
public class DRPlayerNextWaveMoveCmd : DRPlayerCmdBase
{
	public bool Inited { get; protected set; }
	public Vector3 From { get; protected set; }
	public Vector3 To { get; protected set; }
	public float Speed { get; protected set; }
	public Action CallWhenFinished { get; protected set; }
	public float MovedTime { get; protected set; }
	public float SecendForReachTargetPos { get; protected set; }

	public override void OnStartCmd(DRCharacterCtrlBase ctrl)
	{
		base.OnStartCmd(ctrl);
		Inited = false;
		PlayerCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.NextWaveMove, false);
	}

	/// <summary>
	/// 次のウェーブへの移動を始める
	/// </summary>
	/// <param name="isUseMoveWaveVoice">ウェーブ移動のボイスを鳴らすか</param>
	public void Init(float speed, Vector3 from, Vector3 to, Action callWhenFinished, bool isUseMoveWaveVoice)
	{
		From = from;
		To = to;
		Speed = speed;
		CallWhenFinished = callWhenFinished;
		// Travel time is distance over speed. For example, 10 units at speed 5 takes 2 seconds.
		SecendForReachTargetPos = Vector3.Distance(from, to) / speed;
		MovedTime = 0.0f;
		Inited = true;

		if (isUseMoveWaveVoice)
		{
			SysGame.Sound.PlayVoicePlayer(DRData.EVoiceType.MoveWave, "VO_Ply_MoveWave", PlayerCtrl.Model, PlayerCtrl.UnitData);
		}
	}

	protected override void Update()
	{
		base.Update();

		if (!Inited)
		{
			return;
		}

		MovedTime += DRTime.deltaTime[(int)DRTime.Group.Item];
		// A zero or negative travel time snaps straight to To. Clamping makes the last frame land
		// exactly on To.
		float rate = (SecendForReachTargetPos <= 0.0f) ? 1.0f : Mathf.Clamp01(MovedTime / SecendForReachTargetPos);
		PlayerTrans.localPosition = Vector3.Lerp(From, To, rate);

		if (rate >= 1.0f)
		{
			Inited = false;
			// DRNextWavePhaseCtrl keeps waiting while a unit's NowCmd is this command type, so
			// popping here is what lets it continue.
			PlayerCtrl.PopCmd();
			if (CallWhenFinished != null)
			{
				CallWhenFinished();
			}
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// Clearing Inited stops a disabled command from resuming movement without a fresh Init.
		Inited = false;
	}
}
