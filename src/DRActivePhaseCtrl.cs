/*
 * Runs the attack phase of a battle. OnEnable clears any skill state and broadcasts the start to
 * the battle controllers. StartPlayerAttack begins the chosen unit's attack, and
 * ActivePlayerSelect moves to the interval or standby phase; it runs when attack time ends, or at
 * once when all enemies are already dead. Choosing a skill or battle item pauses attack time
 * through TransitionToPlayerSkill. FinishSkill, reached on cancel or when the skill's effect ends,
 * unpauses it and then resumes the attack or falls back to the wait phase.
 */
using UnityEngine;

/// <summary>
/// アクティブ（攻撃）フェーズ。選ばれたユニットの攻撃、スキル選択と発動を仲介し、
/// 攻撃時間が終わったら次のフェーズへ進める。
/// </summary>
public class DRActivePhaseCtrl : DRPhaseCtrlBase
{
	/// <summary> スキル選択中などに画面を暗くするオブジェクト </summary>
	[SerializeField]
	protected GameObject RefFadeObj;

	/// <summary> スキルカットイン </summary>
	public DRSkillCutinCreator SkillCutin { get; protected set; }

	/// <summary> スキル選択中・発動中のユニット </summary>
	public DRPlayerCtrl SkillPlayerCtrl { get; protected set; }
	/// <summary> 使用中のバトルアイテム（スキルの時はnull） </summary>
	public DRBattleItemCtrl SkillBattleItemCtrl { get; protected set; }
	/// <summary> スキル選択・発動中か </summary>
	public bool IsSkillRunning { get; protected set; }

	/// <summary>
	/// Skill state is reset on every enable, so a skill left open when the phase last ended does
	/// not carry into this one.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();

		IsSkillRunning = false;
		SkillPlayerCtrl = null;
		SkillBattleItemCtrl = null;

		// 各コントロールへの通知.
		DRBattleUtility.Inst.BroadcastMessageForControllers(DRConstant.ActiveMethodName.Started, SendMessageOptions.DontRequireReceiver);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		// The fade is hidden here because FinishSkill returns early once the phase is disabled, so
		// leaving mid-selection would otherwise keep the screen dark.
		ShowFade(false);
	}

	/// <summary>
	/// スキルカットインの準備
	/// </summary>
	public void InitSkillCutin()
	{
		if (SkillCutin == null)
		{
			// The cutin component is added only once and then reused; later calls only run Init
			// again.
			SkillCutin = gameObject.AddComponent<DRSkillCutinCreator>();
		}
		SkillCutin.Init();
	}

	/// <summary>
	/// 画面を暗くするかどうか
	/// </summary>
	public void ShowFade(bool show)
	{
		if (RefFadeObj != null)
		{
			NGUITools.SetActive(RefFadeObj, show);
		}
	}

	/// <summary>
	/// 選ばれたユニット（DRPlayerManager.ActivePlayerCtrl）の攻撃を始める（攻撃コマンド、射撃、攻撃時間のゲージはActivatePlayerUnitが始める）
	/// </summary>
	public void StartPlayerAttack()
	{
		DRPlayerManager playerMng = DRPlayerManager.Inst;
		DRPlayerCtrl activeCtrl = playerMng.ActivePlayerCtrl;
		if (activeCtrl == null)
		{
			return;
		}
		playerMng.ActivatePlayerUnit(activeCtrl.RefPlayerObj);
		// 敵が全滅していれば攻撃時間は始まらない（ActivatePlayerUnit）ので、その終わりを待たずに撃破後フェーズへ
		if (DREnemyManager.Inst.AreAllEnemiesDead)
		{
			ActivePlayerSelect();
		}
	}

	/// <summary>
	/// 攻撃時間が終わった。敵が全滅していれば撃破後フェーズ、そうでなければ待機フェーズへ
	/// </summary>
	public void ActivePlayerSelect()
	{
		// A call that arrives after the phase is disabled changes nothing, so a late end-of-attack
		// call cannot start a second phase change.
		if (!enabled)
		{
			return;
		}
		DRBattleUtility.Inst.BroadcastMessageForControllers(DRConstant.ActiveMethodName.FinishedAttack, SendMessageOptions.DontRequireReceiver);
		if (DREnemyManager.Inst.AreAllEnemiesDead)
		{
			DRPhaseManager.Inst.StartIntervalPhase();
		}
		else
		{
			DRPhaseManager.Inst.StartStandbyPhase();
			// 敵は入場せずその場にいるので、揃ったことをすぐ知らせる（解説待機フェーズはこれを待つ）
			DRBattleUtility.Inst.BroadcastMessageForControllers(DRConstant.StandbyMethodName.StartEnemyMoved, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// スキル（バトルアイテム）選択ウィンドウを開く
	/// </summary>
	/// <param name="skipDirectionRequest">暗転演出を省くか（攻撃中のユニット自身のスキル）</param>
	public void TransitionToPlayerSkill(DRPlayerCtrl playerCtrl, bool skipDirectionRequest, DRBattleItemCtrl battleItemCtrl)
	{
		SkillPlayerCtrl = playerCtrl;
		SkillBattleItemCtrl = battleItemCtrl;
		IsSkillRunning = true;

		// スキル選択中は攻撃時間を止める
		DRPlayerManager.Inst.PauseActiveTime = true;
		if (!skipDirectionRequest)
		{
			ShowFade(true);
		}

		if (battleItemCtrl == null)
		{
			DRPlayerManager.Inst.OpenPlayerSkillWindow(playerCtrl);
		}
		else
		{
			DRPlayerManager.Inst.OpenBattleItemSkillWindow(playerCtrl, battleItemCtrl);
		}
	}

	/// <summary>
	/// スキル選択ウィンドウで発動が決まった
	/// </summary>
	public void OnPlayerSkillActivate(DRPlayerCtrl playerCtrl)
	{
		ShowFade(false);
		if (SkillBattleItemCtrl != null)
		{
			// SkillBattleItemCtrl, stored by TransitionToPlayerSkill, decides whether the item's
			// skill or the unit's own active skill starts.
			playerCtrl.StartBattleItemSkill(SkillBattleItemCtrl);
		}
		else
		{
			playerCtrl.StartPlayerSkill(playerCtrl.UnitData.ActiveSkill);
		}
	}

	/// <summary>
	/// スキル選択がキャンセルされた（BroadcastMessage）
	/// </summary>
	protected void OnPlayerSkillMenuCancelClosed()
	{
		FinishSkill();
	}

	/// <summary>
	/// スキルの演出が終わった（BroadcastMessage）
	/// </summary>
	protected void OnPlayerSkillFinished()
	{
		FinishSkill();
	}

	/// <summary>
	/// スキルが終わったら攻撃中のユニットの攻撃に戻る。攻撃中のユニットがいなければ待機フェーズへ戻る
	/// </summary>
	protected void FinishSkill()
	{
		// Both cancel and skill-end messages lead here. The IsSkillRunning check turns every call
		// after the first into a no-op, and a disabled phase leaves the state as it is.
		if (!enabled || !IsSkillRunning)
		{
			return;
		}
		IsSkillRunning = false;
		SkillPlayerCtrl = null;
		SkillBattleItemCtrl = null;
		ShowFade(false);

		DRPlayerManager.Inst.PauseActiveTime = false;
		if (DRPlayerManager.Inst.ActivePlayerCtrl == null)
		{
			DRPhaseManager.Inst.StartWaitPhase();
		}
		else
		{
			// スキル（アイテム）の使用者は発動位置への移動コマンドのままなので、攻撃を戻す
			StartPlayerAttack();
		}
	}
}
