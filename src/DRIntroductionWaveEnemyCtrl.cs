/*
 * Steps through the introduction enemy groups, one per IntroduceEnemy message. It returns the
 * previous group to the default layer, advances IntroduceIndex, moves the new group's models to
 * the foreground layer and sends that group to each observer. Starting the demo resets the index
 * to -1, so the first IntroduceEnemy shows group 0. Idle puts the current group back on the
 * default layer.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 敵紹介演出で、紹介する敵の種類を一つずつ進める。紹介中の敵を前面のレイヤーに出し、
/// 紹介UI（監視オブジェクト）に OnIntroductionWaveSync でその敵の一覧を送る。
/// </summary>
public class DRIntroductionWaveEnemyCtrl : DRIntroductionWaveCtrlBase
{
	/// <summary> 紹介中の敵を出すレイヤー </summary>
	private const int IntroduceLayer = DRConstant.Layer3DForeground;
	/// <summary> 通常のレイヤー </summary>
	private const int DefaultLayer = DRConstant.LayerDefault;

	/// <summary> 紹介中の敵の種類の番号（-1なら未紹介） </summary>
	public int IntroduceIndex { get; protected set; }

	/// <summary> まだ紹介していない敵の種類があるか </summary>
	public bool IsCanNextIntroduction
	{
		get
		{
			// Example: with 3 groups, indexes -1, 0 and 1 allow another introduction, and index 2
			// does not.
			return Manager != null && Manager.IntroductionEnemyDatas != null
				&& IntroduceIndex + 1 < Manager.IntroductionEnemyDatas.Count;
		}
	}

	protected override void InitializeStateMachine()
	{
		base.InitializeStateMachine();
		IntroduceIndex = -1;
	}

	public override void OnIntroductionWaveDemoStarted()
	{
		base.OnIntroductionWaveDemoStarted();
		IntroduceIndex = -1;
	}

	public override void OnIntroductionWaveIntroduceEnemyStarted()
	{
		base.OnIntroductionWaveIntroduceEnemyStarted();

		// When no group is left, the state still changes but layers and observers are left as they
		// are.
		if (!IsCanNextIntroduction)
		{
			return;
		}
		// Must run before the index moves, because ResetLayer works on the current index.
		ResetLayer();
		IntroduceIndex++;

		DRIntroductionWaveManager.DREnemyIntroductionData data = Manager.IntroductionEnemyDatas[IntroduceIndex];
		SetLayer(data.RefCtrls, IntroduceLayer);

		// 紹介UIに紹介中の敵を知らせる
		foreach (GameObject observer in Manager.RefObservers)
		{
			if (!observer.activeSelf)
			{
				// Inactive observers are activated first so the broadcast reaches them.
				observer.SetActive(true);
			}
			observer.BroadcastMessage("OnIntroductionWaveSync", data.RefCtrls, SendMessageOptions.DontRequireReceiver);
		}
	}

	public override void OnIntroductionWaveIdleStarted()
	{
		base.OnIntroductionWaveIdleStarted();
		ResetLayer();
	}

	/// <summary>
	/// 紹介中の敵を通常のレイヤーに戻す
	/// </summary>
	public void ResetLayer()
	{
		if (Manager == null || Manager.IntroductionEnemyDatas == null
			|| IntroduceIndex < 0 || IntroduceIndex >= Manager.IntroductionEnemyDatas.Count)
		{
			return;
		}
		SetLayer(Manager.IntroductionEnemyDatas[IntroduceIndex].RefCtrls, DefaultLayer);
	}

	private static void SetLayer(List<DREnemyCtrlBase> ctrls, int layer)
	{
		foreach (DREnemyCtrlBase ctrl in ctrls)
		{
			if (ctrl != null && ctrl.ModelTrans != null)
			{
				// Null controllers and controllers without a model are skipped.
				DRUtility.SetLayer(ctrl.ModelTrans, layer);
			}
		}
	}
}
