/*
 * Base for the child controllers of the enemy introduction. OnManagerStarted stores the manager
 * and lets a subclass build StateList. Each OnIntroductionWave...Started message then switches the
 * state machine to the matching EState. StateList is indexed by EState's int value, so its entries
 * must follow EState order. Update ticks the state machine once it exists.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 敵紹介演出（DRIntroductionWaveManager）の子コントローラーの基底。
/// マネージャーの状態が変わる度に通知を受け、自分のステートマシンを同じ状態に切り替える。
/// </summary>
public abstract class DRIntroductionWaveCtrlBase : MonoBehaviour
{
	/// <summary> 紹介演出のマネージャー </summary>
	public DRIntroductionWaveManager Manager { get; protected set; }

	protected DRStateMachine<DRIntroductionWaveCtrlBase> StateMachine;
	protected List<DRState<DRIntroductionWaveCtrlBase>> StateList;

	/// <summary>
	/// ステートマシンを作る（派生クラスが EState の並びで StateList を作る）
	/// </summary>
	protected virtual void InitializeStateMachine()
	{
	}

	/// <summary>
	/// マネージャーが動き出した
	/// </summary>
	public virtual void OnManagerStarted(DRIntroductionWaveManager manager)
	{
		Manager = manager;
		InitializeStateMachine();
	}

	public virtual void OnIntroductionWaveIdleStarted()
	{
		ChangeState(EState.Idle);
	}

	public virtual void OnIntroductionWaveRareEnemyStarted()
	{
		ChangeState(EState.RareEnemy);
	}

	public virtual void OnIntroductionWaveDemoStarted()
	{
		ChangeState(EState.Demo);
	}

	public virtual void OnIntroductionWaveIntroduceEnemyStarted()
	{
		ChangeState(EState.IntroduceEnemy);
	}

	public virtual void OnIntroductionWaveWaitForInputStarted()
	{
		ChangeState(EState.WaitForInput);
	}

	protected void ChangeState(EState state)
	{
		// Calls made before the machine is built, or for a state beyond the list, are ignored.
		if (StateMachine == null || StateList == null || (int)state >= StateList.Count)
		{
			return;
		}
		StateMachine.ChangeState(StateList[(int)state]);
	}

	protected virtual void Update()
	{
		if (StateMachine != null)
		{
			StateMachine.Update();
		}
	}
}
