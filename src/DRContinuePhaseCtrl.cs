using UnityEngine;

/// <summary>
/// 継続・終了選択フェーズ。全滅時にコンティニューUIを出し、
/// コンティニュー（リベンジ）が決まったらパーティーを立て直して待機フェーズへ戻る。
/// 諦めた場合はUI側がシーンを移る。
/// </summary>
public class DRContinuePhaseCtrl : DRPhaseCtrlBase
{
	/// <summary> コンティニューUI </summary>
	[SerializeField]
	protected DRContinueUIManager RefContinueUIManager;

	/// <summary> コンティニューが決まって再開処理をしたか </summary>
	public bool IsRevenged { get; protected set; }

	protected override void OnEnable()
	{
		base.OnEnable();

		IsRevenged = false;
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

		if (IsRevenged || RefContinueUIManager == null)
		{
			return;
		}

		// UIでコンティニューが成立し、UIの動きが終わるのを待つ
		DRConstant.ERevengeType revengeType = RefContinueUIManager.RevengeType;
		if (revengeType == DRConstant.ERevengeType.None || RefContinueUIManager.IsMoving)
		{
			return;
		}

		IsRevenged = true;
		Revenge(revengeType);
	}

	/// <summary>
	/// コンティニュー：体力とゲージを戻して待機フェーズから再開する
	/// </summary>
	protected void Revenge(DRConstant.ERevengeType revengeType)
	{
		DRPlayerManager playerMng = DRPlayerManager.Inst;
		playerMng.Continue();
		if (revengeType == DRConstant.ERevengeType.RevengeSp)
		{
			playerMng.SpecialContinueRecoverySkillGauge();
		}

		NGUITools.SetActive(RefContinueUIManager.gameObject, false);
		DRBattleUtility.Inst.FinalizeCommonUIBattleSettingOnContinue();

		DRPhaseManager.Inst.StartStandbyPhase(true);
		// 敵は入場せずその場にいるので、揃ったことをすぐ知らせる（解説待機フェーズはこれを待つ）
		DRBattleUtility.Inst.BroadcastMessageForControllers(DRConstant.StandbyMethodName.StartEnemyMoved, SendMessageOptions.DontRequireReceiver);
	}
}
