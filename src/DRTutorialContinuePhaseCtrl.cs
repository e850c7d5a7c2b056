using UnityEngine;

/// <summary>
/// チュートリアル継続確認フェーズ。チュートリアル中はパーティーが倒れないので、倒れたところで
/// 選択を出さずにパーティーを立て直し、チュートリアルに終わりを知らせて解説待機フェーズから再開する。
/// </summary>
public class DRTutorialContinuePhaseCtrl : DRPhaseCtrlBase
{
	/// <summary> 立て直して再開したか </summary>
	public bool IsRevenged { get; protected set; }

	protected override void OnEnable()
	{
		base.OnEnable();

		IsRevenged = false;

		// 各コントロールへの通知.
		DRBattleUtility.Inst.BroadcastMessageForControllers(DRConstant.TutorialContinueMethodName, SendMessageOptions.DontRequireReceiver);
	}

	protected override void Update()
	{
		base.Update();

		if (IsRevenged)
		{
			return;
		}
		IsRevenged = true;

		// 体力を戻して待機フェーズから再開する
		DRPlayerManager.Inst.Continue();
		DRUtility.RootBroadcastMessage(DRConstant.TutorialContinueEndMethodName, SendMessageOptions.DontRequireReceiver);
		DRPhaseManager.Inst.StartStandbyPhase(true);
		// 敵は入場せずその場にいるので、揃ったことをすぐ知らせる（解説待機フェーズはこれを待つ）
		DRBattleUtility.Inst.BroadcastMessageForControllers(DRConstant.StandbyMethodName.StartEnemyMoved, SendMessageOptions.DontRequireReceiver);
	}
}
