/*
 * Drives the continue phase as a small state machine polled in Update. OnEnable resets both flags,
 * prepares the battle UI for a continue, broadcasts the continue message to the controllers and
 * shows the continue UI. Update waits until the UI reports a revenge type and has stopped moving,
 * then calls Revenge once. After that it waits for the enemy return movement to end and calls
 * FinishEnemyReturn once.
 */
using UnityEngine;

/// <summary>
/// 継続・終了選択フェーズ。全滅時にコンティニューUIを出し、
/// コンティニュー（リベンジ）が決まったらパーティーを立て直し、敵をスタートラインへ戻してから解説待機フェーズへ戻る。
/// 諦めた場合はUI側がシーンを移る。
/// </summary>
public class DRContinuePhaseCtrl : DRPhaseCtrlBase
{
	/// <summary> コンティニューUI </summary>
	[SerializeField]
	protected DRContinueUIManager RefContinueUIManager;

	/// <summary> 背景のスクロール（敵と一緒に戻る） </summary>
	[SerializeField]
	protected DRBackgroundMove RefBgMove;

	/// <summary> コンティニューが決まって再開処理をしたか </summary>
	public bool IsRevenged { get; protected set; }

	/// <summary> 敵がスタートラインへ戻り終わって次のフェーズへ進んだか </summary>
	public bool IsFinished { get; protected set; }

	protected override void OnEnable()
	{
		base.OnEnable();

		// Both flags are reset on every enable, so re-entering this phase starts again from the
		// UI-waiting state.
		IsRevenged = false;
		IsFinished = false;
		DRBattleUtility.Inst.InitializeCommonUIBattleSettingOnContinue();

		// 各コントロールへの通知.
		DRBattleUtility.Inst.BroadcastMessageForControllers(DRConstant.ContinueMethodName, SendMessageOptions.DontRequireReceiver);

		if (RefContinueUIManager != null)
		{
			RefContinueUIManager.RefContinuePhaseCtrl = this;
			NGUITools.SetActive(RefContinueUIManager.gameObject, true);
		}
	}

	protected override void Update()
	{
		base.Update();

		if (IsRevenged)
		{
			// 敵がスタートラインへ戻り終わったら解説待機フェーズから再開する
			if (!IsFinished && !DRDeadlinePhaseCtrl.IsEnemyReturnMoving())
			{
				// Once IsFinished is set, FinishEnemyReturn is not repeated on later frames while
				// this phase stays enabled.
				IsFinished = true;
				DRDeadlinePhaseCtrl.FinishEnemyReturn(true);
			}
			return;
		}
		if (RefContinueUIManager == null)
		{
			return;
		}

		// UIでコンティニューが成立し、UIの動きが終わるのを待つ
		DRConstant.ERevengeType revengeType = RefContinueUIManager.RevengeType;
		if (revengeType == DRConstant.ERevengeType.None || RefContinueUIManager.IsMoving)
		{
			return;
		}

		// The flag is set before Revenge, so from the next frame Update takes the branch above and
		// Revenge runs only once per enable.
		IsRevenged = true;
		Revenge(revengeType);
	}

	/// <summary>
	/// コンティニュー：体力とゲージを戻し、デッドラインにいる敵をスタートラインへ戻し始める
	/// </summary>
	protected void Revenge(DRConstant.ERevengeType revengeType)
	{
		DRPlayerManager playerMng = DRPlayerManager.Inst;
		playerMng.Continue();
		// Both revenge types restore the player through Continue, and RevengeSp also refills the
		// skill gauge.
		if (revengeType == DRConstant.ERevengeType.RevengeSp)
		{
			playerMng.SpecialContinueRecoverySkillGauge();
		}

		NGUITools.SetActive(RefContinueUIManager.gameObject, false);
		DRBattleUtility.Inst.FinalizeCommonUIBattleSettingOnContinue();

		DRDeadlinePhaseCtrl.StartEnemyReturn(RefBgMove);
	}
}
