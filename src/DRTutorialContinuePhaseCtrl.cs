/*
 * Phase that runs in the tutorial when the party falls. The first Update restores the party,
 * broadcasts the continue-end message and starts sending the enemies back. Later Updates wait
 * until the enemy return has stopped moving and then finish it once.
 */
using UnityEngine;

/// <summary>
/// チュートリアル継続確認フェーズ。チュートリアル中はパーティーが倒れないので、倒れたところで
/// 選択を出さずにパーティーを立て直し、チュートリアルに終わりを知らせ、敵をスタートラインへ戻してから解説待機フェーズから再開する。
/// </summary>
public class DRTutorialContinuePhaseCtrl : DRPhaseCtrlBase
{
	/// <summary> 背景のスクロール（敵と一緒に戻る） </summary>
	[SerializeField]
	protected DRBackgroundMove RefBgMove;

	/// <summary> 立て直して再開したか </summary>
	public bool IsRevenged { get; protected set; }

	/// <summary> 敵がスタートラインへ戻り終わって次のフェーズへ進んだか </summary>
	public bool IsFinished { get; protected set; }

	protected override void OnEnable()
	{
		base.OnEnable();

		// Both flags are reset on each enable so the phase can run again in the same battle.
		IsRevenged = false;
		IsFinished = false;

		// 各コントロールへの通知.
		DRBattleUtility.Inst.BroadcastMessageForControllers(DRConstant.TutorialContinueMethodName, SendMessageOptions.DontRequireReceiver);
	}

	protected override void Update()
	{
		base.Update();

		if (IsRevenged)
		{
			// 敵がスタートラインへ戻り終わったら解説待機フェーズから再開する
			if (!IsFinished && !DRDeadlinePhaseCtrl.IsEnemyReturnMoving())
			{
				IsFinished = true;
				// IsFinished makes this call happen only once, even though Update keeps running
				// afterwards.
				DRDeadlinePhaseCtrl.FinishEnemyReturn(true);
			}
			return;
		}
		// The flag is set before the work below, so the restore and broadcast happen only once per
		// enable.
		IsRevenged = true;

		// 体力を戻し、デッドラインにいる敵をスタートラインへ戻し始める
		DRPlayerManager.Inst.Continue();
		DRUtility.RootBroadcastMessage(DRConstant.TutorialContinueEndMethodName, SendMessageOptions.DontRequireReceiver);
		DRDeadlinePhaseCtrl.StartEnemyReturn(RefBgMove);
	}
}
