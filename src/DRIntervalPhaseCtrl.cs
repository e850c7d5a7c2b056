/*
 * Between-wave phase. After broadcasting the interval message, Update waits until all enemies and
 * shots are cleared and no dropped items remain under RefItemParentTrans. It then moves on once,
 * to the result phase if IsLastWave is true and to the next-wave phase otherwise.
 */
using UnityEngine;

/// <summary>
/// 撃破後フェーズ。ウェーブの敵を全て倒した後、倒れた敵・弾・ドロップが場から消えるのを待ち、
/// 次のウェーブがあれば次ウェーブフェーズへ、最後のウェーブなら結果フェーズへ進む。
/// </summary>
public class DRIntervalPhaseCtrl : DRPhaseCtrlBase
{
	/// <summary> 次のフェーズへ進んだか </summary>
	public bool IsFinished { get; protected set; }

	/// <summary> 今のウェーブがルートの最後か </summary>
	public bool IsLastWave
	{
		// Example: with 3 waves, NowTournament 2 gives 3 >= 3, so this is the last wave.
		get { return DRPhaseManager.Inst.NowTournament + 1 >= DRPhaseManager.Inst.UseWaveRouteData.WaveList.Count; }
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		IsFinished = false;

		// 各コントロールへの通知.
		DRBattleUtility.Inst.BroadcastMessageForControllers(DRConstant.IntervalMethodName, SendMessageOptions.DontRequireReceiver);
	}

	protected override void Update()
	{
		base.Update();

		if (IsFinished)
		{
			return;
		}

		// 倒れた敵の演出、飛んでいる弾、ドロップの回収が終わるのを待つ
		if (!DREnemyManager.Inst.AreAllEnemiesCleared
			|| !DRBattleUtility.Inst.AreAllShotsClear
			|| 0 < DRBattleUtility.Inst.RefItemParentTrans.childCount)
		{
			return;
		}

		// Set before starting the next phase so a later Update cannot start it again.
		IsFinished = true;
		if (IsLastWave)
		{
			DRPhaseManager.Inst.StartResultPhase();
		}
		else
		{
			DRPhaseManager.Inst.StartNextWavePhase();
		}
	}
}
