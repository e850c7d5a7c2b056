/*
 * After DoMovePosition, pushes the enemy along local Z by SlideValue over about half a second on
 * an easing-out sine curve, then pops itself; starting the command alone only plays the idle
 * motion.
 */
using UnityEngine;

/// <summary>
/// デッドライン到達後に敵を後ろへ押し戻すコマンド。
/// Sinカーブで指定量だけZ方向へずらし、終わったらコマンドを降ろす。
/// </summary>
public class DREnemyCmdDeadLineBack : DREnemyCmdBase
{
	/// <summary> ずらす量 </summary>
	public float SlideValue { get; protected set; }
	/// <summary> 移動中か </summary>
	public bool IsMove { get; protected set; }

	/// <summary> 経過位相（0～π/2） </summary>
	private float ActTime = 0.0f;
	/// <summary> 既に動かした量 </summary>
	private float LastMove = 0.0f;

	public override void OnStartCmd(DRCharacterCtrlBase ctrl)
	{
		base.OnStartCmd(ctrl);
		IsMove = false;
		EnemyCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Natual, true);
	}

	public void DoMovePosition(float slideValue)
	{
		SlideValue = slideValue;
		ActTime = 0.0f;
		LastMove = 0.0f;
		IsMove = true;
	}

	protected override void Update()
	{
		base.Update();

		if (!IsMove)
		{
			return;
		}

		// The phase grows by 3 per second of Time.deltaTime, so it reaches π/2 after about 0.52
		// seconds.
		ActTime += 3.0f * Time.deltaTime;
		if (Mathf.PI / 2.0f <= ActTime)
		{
			ActTime = Mathf.PI / 2.0f;
			IsMove = false;
		}

		// 前フレームからの差分だけ動かすので合計はSlideValueになる
		float div = Mathf.Sin(ActTime) * SlideValue - LastMove;
		// E.g., with SlideValue 2 and phase 0.3: sin 0.3 × 2 ≈ 0.59, minus 0 already moved, shifts
		// the enemy by 0.59.
		LastMove += div;
		EnemyTrans.localPosition += Vector3.forward * div;

		if (!IsMove)
		{
			EnemyCtrl.PopCmd();
		}
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		IsMove = false;
	}
}
