/*
 * Reports a screen tap to the introduction manager during WaitForInput. Its own state machine
 * mirrors the manager's; every state is empty except WaitForInput, which subscribes to short taps
 * on Enter and unsubscribes on Exit. A tap is latched onto the controller's IsTouched, which the
 * manager polls.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRIntroductionWaveTouchScrCtrl : DRIntroductionWaveCtrlBase
{
	public bool IsTouched { get; protected set; }

	protected override void InitializeStateMachine()
	{
		base.InitializeStateMachine();

		// The states are added in EState order because the machine indexes StateList by those
		// values.
		if (StateMachine == null)
		{
			StateMachine = new DRStateMachine<DRIntroductionWaveCtrlBase>(this);
			StateList = new List<DRState<DRIntroductionWaveCtrlBase>>();
			StateList.Add(new DRStateIdle());
			StateList.Add(new DRStateRareEnemy());
			StateList.Add(new DRStateDemo());
			StateList.Add(new DRStateIntroduceEnemy());
			StateList.Add(new DRStateWaitForInput());
		}
	}

	protected class DRStateIdle : DRState<DRIntroductionWaveCtrlBase>
	{
		public DRStateIdle() : base((int)EState.Idle, "Idle")
		{
		}
	}

	protected class DRStateRareEnemy : DRState<DRIntroductionWaveCtrlBase>
	{
		public DRStateRareEnemy() : base((int)EState.RareEnemy, "RareEnemy")
		{
		}
	}

	protected class DRStateDemo : DRState<DRIntroductionWaveCtrlBase>
	{
		public DRStateDemo() : base((int)EState.Demo, "Demo")
		{
		}
	}

	protected class DRStateIntroduceEnemy : DRState<DRIntroductionWaveCtrlBase>
	{
		public DRStateIntroduceEnemy() : base((int)EState.IntroduceEnemy, "IntroduceEnemy")
		{
		}
	}

	protected class DRStateWaitForInput : DRState<DRIntroductionWaveCtrlBase>
	{
		/// <summary>
		/// Set by the tap callback and copied to the owner in Update, so the owner sees a tap on
		/// the next update after the event.
		/// </summary>
		protected bool IsTouched;
		protected DRIntroductionWaveTouchScrCtrl OwnerCtrl;

		public DRStateWaitForInput() :
			base((int)EState.WaitForInput, "WaitForInput")
		{
		}

		public override void Enter(DRIntroductionWaveCtrlBase owner)
		{
			base.Enter(owner);

			// This subscription is removed in Exit, so each Enter needs a matching Exit or taps
			// would be handled twice.
			Gesture.onShortTapE += OnShortTap;
			IsTouched = false;

			// The cast expects the owner to be this controller type; the owner's flag is cleared
			// so an old tap can't advance the new wait.
			OwnerCtrl = owner as DRIntroductionWaveTouchScrCtrl;
			OwnerCtrl.IsTouched = false;
		}

		public override void Update(DRIntroductionWaveCtrlBase owner)
		{
			base.Update(owner);

			if (IsTouched)
			{
				OwnerCtrl.IsTouched = true;
			}
		}

		public override void Exit(DRIntroductionWaveCtrlBase owner)
		{
			base.Exit(owner);

			Gesture.onShortTapE -= OnShortTap;
			// Cleared on exit so the manager doesn't read a stale tap the next time it enters
			// WaitForInput.
			OwnerCtrl.IsTouched = false;
		}

		private void OnShortTap(Vector2 pos)
		{
			IsTouched = true;
		}
	}
}
