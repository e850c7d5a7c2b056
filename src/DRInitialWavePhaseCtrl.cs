/*
 * Wave-start phase. On enable it clears its flag, broadcasts the initial-wave message to the
 * controllers and asks DREnemyManager to create the wave. Update waits for IsCreatedWave, then
 * starts the standby phase once per enable, guarded by IsStartedStandby.
 */
using UnityEngine;

/// <summary>
/// ウェーブ開始時初期化フェーズ。今のウェーブ（DRPhaseManager.NowTournament）の敵を配置して入場を始め、
/// 配置が終わったら解説待機フェーズへ進む。
/// </summary>
public class DRInitialWavePhaseCtrl : DRPhaseCtrlBase
{
	/// <summary> 解説待機フェーズへ進んだか </summary>
	public bool IsStartedStandby { get; protected set; }

	protected override void OnEnable()
	{
		base.OnEnable();

		IsStartedStandby = false;

		// 各コントロールへの通知.
		DRBattleUtility.Inst.BroadcastMessageForControllers(DRConstant.InitialWaveMethodName, SendMessageOptions.DontRequireReceiver);

		// 今のウェーブの敵を配置して入場させる（入場が終わると OnStartEnemyMoved が届く）
		DREnemyManager.Inst.CreateWave();
	}

	protected override void Update()
	{
		base.Update();

		if (IsStartedStandby || !DREnemyManager.Inst.IsCreatedWave)
		{
			return;
		}
		IsStartedStandby = true;
		DRPhaseManager.Inst.StartStandbyPhase();
	}
}
