/*
 * Plays a player's list of active skill actions one at a time, applying each action's effect to
 * party members or enemies and staging its effects, sounds and animations. Initialize stores the
 * user, the action list and the target list. CheckSkillChain then starts a coroutine for the entry
 * at ChainCount, and when that entry's handler ends, the coroutine advances ChainCount and calls
 * CheckSkillChain again, so the list is walked strictly in order until IsChain turns false. Most
 * handlers pair a Chain* coroutine, which decides whether to pause the chain, with a method that
 * applies the effect and often reports whether it reached anyone. Enemy targets come from the
 * enemy manager's wave lists through class and element flag matching, and party targets come from
 * the player manager's controller array. A camera shake requested by a handler is carried to
 * Update through shared fields and played there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class DRPlayerChainSkillCtrl : MonoBehaviour
{
	/// <summary>
	/// Actions run in list order and a null entry is skipped. Initialize replaces this reference
	/// with the caller's list, so later changes the caller makes to that list are seen here.
	/// </summary>
	private List<DRData.DRDataActiveSkillActionPlayer>	ActiveSkillList	= new List<DRData.DRDataActiveSkillActionPlayer>();
	/// <summary>
	/// Chooses where Create puts a spawned effect: one of three 2D layers at the target's screen
	/// position, the shared 3D skill parent, or the target transform itself.
	/// </summary>
	protected enum DrawPlace
	{
		Draw2DDefault,
		Draw2DMiddle,
		Draw2DForeground,
		Draw3D,
		DrawUser3D,
	}
	/// <summary>
	/// Decides the X tilt that Create gives an effect; None leaves the instantiated rotation
	/// untouched.
	/// </summary>
	protected enum Side
	{
		None,
		Player,
		Enemy,
	}
	/// <summary>
	/// Strength of the deferred camera shake; Update maps each value to the clip of the same name
	/// and treats any other value as S.
	/// </summary>
	protected enum CameraShakeType
	{
		S = 1,					//小
		M = 2,					//中
		L = 3,					//大
		LL = 4,					//巨大
	}

	/// <summary>
	/// Player who fires the chain; it receives shot-change data, is the sole target in user-only
	/// modes and supplies the element colour for rate damage.
	/// </summary>
	private DRPlayerCtrl SkillUser = null;
	/// <summary>
	/// Targets handed in by Initialize. Defense-down copies them as enemies when IsDamageSkill is
	/// set, wait-time cancelling iterates them as players, and PlaySkillTargetAnim casts them to
	/// enemies.
	/// </summary>
	private List<DRCharacterCtrlBase> TargetList = new List<DRCharacterCtrlBase>();
	/// <summary>
	/// Index of the next action to run. Only the chain coroutine increments it and nothing here
	/// resets it, so a reused component continues from where it stopped.
	/// </summary>
	private int ChainCount = 0;
	/// <summary>
	/// True from the moment a step starts until CheckSkillChain finds no entry left.
	/// </summary>
	private bool IsChain = false;
	/// <summary>
	/// When set, defense-down uses the Initialize target list instead of searching the wave.
	/// </summary>
	private bool IsDamageSkill = false;
	private CameraShakeType ShakeType = CameraShakeType.S;			//カメラの振動の強さ

	private bool IsCameraShake = false;								//カメラの振動命令
	private float CameraShakeWaitTime = 0.0f;						//カメラの振動が始まるまでの待ち時間
	/// <summary>
	/// Forwarded to enemy skill cancel, barrier break and skill damage calls.
	/// </summary>
	private bool IsBattleItemSkill = false;

	/// <summary>
	/// Fires at most one shake per request: it waits until CameraShakeWaitTime, counted down with
	/// Unity's scaled frame time, reaches zero, then plays the clip and clears the request. Every
	/// handler here sets the wait to zero, so a requested shake plays on the next frame.
	/// </summary>
	void Update()
	{
		//カメラの振動命令が出てなければ処理しない
		if (IsCameraShake == false)
		{
			return;
		}

		//カメラの振動が始まるまで待つ
		if (0.0f < CameraShakeWaitTime)
		{
			CameraShakeWaitTime -= Time.deltaTime;
			return;
		}

		AnimationClip shake = null;

		switch (ShakeType)
		{
		default:
		case CameraShakeType.S:
			shake = DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.S);	//小
			break;
		case CameraShakeType.M:
			shake = DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.M);	//中
			break;
		case CameraShakeType.L:
			shake = DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.L);	//大
			break;
		case CameraShakeType.LL:
			shake = DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.LL);	//巨大
			break;
		}

		// Plays the chosen clip on all 3D cameras.
		DRUtility.PlayCameraAnimation(DRUtility.SetAnimCameraType.All3D, shake);
		// Clearing the request keeps the clip from being restarted on every following frame.
		IsCameraShake = false;
	}

	/// <summary>
	/// Must run before CheckSkillChain. isDamageSkill defaults to false, which makes defense-down
	/// search the wave for its targets.
	/// </summary>
	public void Initialize(DRPlayerCtrl playerCtrl, List<DRData.DRDataActiveSkillActionPlayer> activeSkillList, List<DRCharacterCtrlBase> targetList, bool isBattleItemSkill, bool isDamageSkill = false)
	{
		SkillUser = playerCtrl;
		ActiveSkillList = activeSkillList;
		TargetList	= targetList;
		IsBattleItemSkill = isBattleItemSkill;
		IsDamageSkill = isDamageSkill;
	}

	//スキルの連鎖が終了したか
	public bool IsNoSkillChain()
	{
		// True once every entry has been consumed; a null list counts as finished. Example: three
		// entries with ChainCount 3 gives true.
		return (ActiveSkillList == null || ActiveSkillList.Count <= ChainCount);
	}

	//スキルの連鎖をチェックする
	public void CheckSkillChain()
	{
		// Called once to start the chain and again by ChainSkillCoroutine after every step; this
		// is the only place IsChain goes false.
		if (ActiveSkillList == null || ActiveSkillList.Count <= ChainCount)
		{
			IsChain = false;
			return;
		}

		// Each step starts from a clean shake request: any pending shake is dropped and the
		// strength returns to S.
		IsChain = true;
		IsCameraShake = false;
		CameraShakeWaitTime = 0.0f;
		ShakeType = CameraShakeType.S;

		// One coroutine runs per step, and the next is only started from the end of the current
		// one, so steps never overlap.
		StartCoroutine(ChainSkillCoroutine());
	}

	public bool CheckRunningChainSkill()
	{
		return IsChain;
	}

	/// <summary>
	/// Dispatches the current entry by its Type and waits for the handler coroutine to finish
	/// before advancing.
	/// </summary>
	private IEnumerator ChainSkillCoroutine()
	{
		//nullが設定されていた場合は何もしない
		if (ActiveSkillList[ChainCount] == null)
		{
			// A null entry is passed over with no delay.
			ChainCount++;
			CheckSkillChain();
			yield break;
		}

		// Each entry is cast with 'as'; if the object is not the expected class the handler
		// receives null and returns at once. A Type with no case here runs nothing. In both cases
		// the chain simply moves to the next entry.
		switch (ActiveSkillList[ChainCount].Type)
		{
		case DRData.EPlayerSkillType.Recover:
			yield return StartCoroutine(ChainRecover(ActiveSkillList[ChainCount] as DRData.DRDataActiveSkillActionPlayerHeal));
			break;
		case DRData.EPlayerSkillType.Shield:
			yield return StartCoroutine(ChainShield(ActiveSkillList[ChainCount] as DRData.DRDataActiveSkillActionPlayerShield));
			break;
		case DRData.EPlayerSkillType.ShotChange:
			yield return StartCoroutine(ChainShotChange(ActiveSkillList[ChainCount] as DRData.DRDataActiveSkillActionPlayerShotChange));
			break;
		case DRData.EPlayerSkillType.RecoverShotTime:
			yield return StartCoroutine(ChainRecoverShotTime(ActiveSkillList[ChainCount] as DRData.DRDataActiveSkillActionPlayerRecoverShotTime));
			break;
		case DRData.EPlayerSkillType.BreakSkillTime:
			yield return StartCoroutine(ChainBreakSkillTime(ActiveSkillList[ChainCount] as DRData.DRDataActiveSkillActionPlayerBreakSkillTime));
			break;
		case DRData.EPlayerSkillType.ChargeSkill:
			yield return StartCoroutine(ChainChargeSkill(ActiveSkillList[ChainCount] as DRData.DRDataActiveSkillActionPlayerChargeSkill));
			break;
		case DRData.EPlayerSkillType.ReinforceAttack:
			yield return StartCoroutine(ChainReinforceAttack(ActiveSkillList[ChainCount] as DRData.DRDataActiveSkillActionPlayerReinforceAttack));
			break;
		case DRData.EPlayerSkillType.ReducedDefenseHalf:
			yield return StartCoroutine(ChainDefenseDown(ActiveSkillList[ChainCount] as DRData.DRDataActiveSkillActionPlayerReducedDefenseHalf));
			break;
		case DRData.EPlayerSkillType.ShotConversion:
			yield return StartCoroutine(ChainShotConversion(ActiveSkillList[ChainCount] as DRData.DRDataActiveSkillActionPlayerShotConversion));
			break;
		case DRData.EPlayerSkillType.FlyingAttack:
			yield return StartCoroutine(ChainFlyingAttack(ActiveSkillList[ChainCount] as DRData.DRDataActiveSkillActionPlayerFlyingAttack));
			break;	
		case DRData.EPlayerSkillType.Unbind:
			yield return StartCoroutine(ChainUnbind(ActiveSkillList[ChainCount] as DRData.DRDataActiveSkillActionPlayerUnbind));
			break;
		case DRData.EPlayerSkillType.UnbindTime:
			yield return StartCoroutine(ChainUnbindTime(ActiveSkillList[ChainCount] as DRData.DRDataActiveSkillActionPlayerUnbindTime));
			break;
		case DRData.EPlayerSkillType.BarrierBreak:
			yield return StartCoroutine(ChainBarrierBreak(ActiveSkillList[ChainCount] as DRData.DRDataActiveSkillActionPlayerBarrierBreak));
			break;
		case DRData.EPlayerSkillType.CancelIncreaseWaitTime:
			yield return StartCoroutine(ChainCancelIncreaseWaitTime(ActiveSkillList[ChainCount] as DRData.DRDataActiveSkillActionPlayerCancelIncreaseWaitTime));
			break;
		case DRData.EPlayerSkillType.CancelSlowPlayer:
			yield return StartCoroutine(ChainCancelSlowPlayer(ActiveSkillList[ChainCount] as DRData.DRDataActiveSkillActionPlayerCancelSlowPlayer));
			break;
		case DRData.EPlayerSkillType.CancelDecreaseShotChangeTime:
			yield return StartCoroutine(ChainCancelDecreaseShotChangeTime(ActiveSkillList[ChainCount] as DRData.DRDataActiveSkillActionPlayerCancelDecreaseShotChangeTime));
			break;
		case DRData.EPlayerSkillType.ElementCounterShield:
			yield return StartCoroutine(ChainElementCounterShield(ActiveSkillList[ChainCount] as DRData.DRDataActiveSkillActionPlayerElementCounterShield));
			break;
		case DRData.EPlayerSkillType.InstantDeath:
			yield return StartCoroutine(ChainInstantDeath(ActiveSkillList[ChainCount] as DRData.DRDataActiveSkillActionPlayerInstantDeath));
			break;
		}

		// Advancing only after the handler's yield keeps the next step from starting until this
		// step's waits are over.
		ChainCount++;
		CheckSkillChain();
	}

	//味方単体回復発動
	private IEnumerator ChainRecover(DRData.DRDataActiveSkillActionPlayerHeal data)
	{
		if (data == null)
		{
			yield break;
		}

		Recover(data);

		// Recover reports nothing, so a non-null heal entry always pauses the chain for one
		// second.
		yield return StartCoroutine(ChainWait(1.0f));
	}

	//味方単体回復
	private void Recover(DRData.DRDataActiveSkillActionPlayerHeal data)
	{
		DRPlayerManager playerMng = DRPlayerManager.Inst;

		// The party-wide and personal heal buffs are added together and passed as one rate.
		float partyRate = SkillUser.ReceivedSkillEffect.BuffPartyRecover;
		float userRate = SkillUser.ReceivedSkillEffect.BuffRecover;
		int add = DRDamageUtility.PlayerSkillRecovery(SkillUser, data, playerMng.PlayerHPMax, partyRate + userRate); //回復魔法特効特攻計算

		// Healing goes through the damage path as negative damage. If the call reports true, the
		// action log records the user's own skill as the reason of death for the current wave.
		if (playerMng.TakeDamage(SkillUser, -add, true, DRConstant.AnimType.SkillInfluenceDamage, true, DRConstant.DamageSoundType.DefaultDamage, false))
		{
			DRTemporaryGameData.DRActionLogData.SetReasonOfDeath(DRPhaseManager.Inst.NowWaveData.ID, RequestActionLog.ReasonOFDeath.byMySkill);
		}

		// Every heal effect below is moved to this layer after its Setup.
		int recoveryLayer = 11;

		DRObjectRecycleManager recycleManager = DRObjectRecycleManager.Inst;
		// The heal animation and effect play on every slot of the player controller array, not
		// only on the user whose HP was changed.
		for (int j = 0; j < playerMng.RefPlayerCtrls.Length; j++)
		{
			//回復時アニメ
			playerMng.RefPlayerCtrls[j].AnimCtrl.PlayMostPriorityAnim(DRConstant.AnimType.SkillInfluencePositive);

			//回復演出
			DRRecycleEffect recover = recycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.RecoverReceive);
			recover.Setup(DRTime.Group.PlayerUnit, playerMng.RefPlayerCtrls[j].MyTransform, playerMng.RefPlayerCtrls[j].MyTransform.position, DRConstant.PlayerSkillEffectRotation);
			recover.SetLayer(recoveryLayer);
			recover.Play();
		}

		// One sound for the whole party, played after all effects are started.
		SysGame.Sound.PlaySE("SE_Btl_Skill_Heal_FX");
	}

	/// <summary>
	/// 拘束解除発動
	/// </summary>
	private IEnumerator ChainUnbind(DRData.DRDataActiveSkillActionPlayerUnbind data) {
		if (data == null) {
			yield break;
		}
		// The pause only happens when at least one party member was freed.
		if (Unbind(data)) {
			yield return StartCoroutine(ChainWait(1.0f));
		}
	}
	/// <summary>
	/// 拘束解除
	/// </summary>
	private bool Unbind(DRData.DRDataActiveSkillActionPlayerUnbind data) {
		// Only members that are currently bound are freed and staged; bAffected reports whether
		// any were and also gates the sound.
		bool bAffected = false;
		DRObjectRecycleManager recycleManager = DRObjectRecycleManager.Inst;
		foreach (DRPlayerCtrl playerCtrl in DRPlayerManager.Inst.RefPlayerCtrls) {
			if (playerCtrl == null || playerCtrl.IsBound == false) {
				continue;
			}
			playerCtrl.FinishBindAbility();
			bAffected = true;

			DRRecycleEffect recover = recycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.RecoverShotTimeReceive);
			recover.Setup(DRTime.Group.PlayerUnit, playerCtrl.MyTransform, playerCtrl.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
			recover.Play();

			// A second, icon-style effect is attached to the member's face transform at unit
			// scale.
			DRRecycleEffect recoverIcon = recycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.RecoverShotTimeIconReceive);
			recoverIcon.Setup(DRTime.Group.PlayerUnit, playerCtrl.FaceObjTrans, playerCtrl.FaceObjTrans.position);
			recoverIcon.MyTransform.localScale = Vector3.one;
			recoverIcon.Play();

			playerCtrl.AnimCtrl.PlayMostPriorityAnim(DRConstant.AnimType.SkillActionSupport);
		}
		//効果音
		if (bAffected) {
			SysGame.Sound.PlaySE("SE_Btl_Skill_ChargeShotGage_FX");
        }

		return bAffected;
	}
	/// <summary>
	/// 一心同体発動
	/// </summary>
	private IEnumerator ChainUnison(DRData.DRDataActiveSkillActionPlayerUnison data) {
		if (data == null) {
			yield break;
		}
		// Unison always returns true, so a non-null entry always pauses one second and only then
		// raises the shot-change and unison flags on the user.
		if (Unison(data)) {
			yield return StartCoroutine(ChainWait(1.0f));
			SkillUser.IsShotChange = true;
			SkillUser.IsUnison = true;
		}
	}
	/// <summary>
	/// 一心同体
	/// </summary>
	private bool Unison(DRData.DRDataActiveSkillActionPlayerUnison data) {
		// The explicit cast throws InvalidCastException if the object is not of the shot-change
		// class; only its Motion is read there.
		PlayShotChangeAnimation((DRData.DRDataActiveSkillActionPlayerShotChange)data);
		CreateShotChangeEffect();
		SkillUser.SetShotChangeData(data.GunSet);

		return true;
	}

	/// <summary>
	/// 拘束時間発動
	/// </summary>
	private IEnumerator ChainUnbindTime(DRData.DRDataActiveSkillActionPlayerUnbindTime data) {
		if (data == null) {
			yield break;
		}
		// UnbindTime reports nothing, so this step always pauses one second.
		UnbindTime(data);
		yield return StartCoroutine(ChainWait(1.0f));
	}
	/// <summary>
	/// 拘束時間
	/// </summary>
	private void UnbindTime(DRData.DRDataActiveSkillActionPlayerUnbindTime data) {
		// The duration is data.Time; the effects below play for every party member whatever the
		// timer does.
		DRPlayerManager.Inst.UnbindTimeCtrl.Start(data.Time);
		SysGame.Sound.PlaySE("SE_Btl_Skill_AttackUp_FX");

		DRObjectRecycleManager recycleManager = DRObjectRecycleManager.Inst;

		// Effects are attached to each member's transform and then given the shared skill rotation
		// locally at unit scale.
		Vector3 effectScale = Vector3.one;
		foreach (DRPlayerCtrl ctrl in DRPlayerManager.Inst.RefPlayerCtrls) {
			DRRecycleEffect recycle = recycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ReinforceAttackSkillReceive);
			recycle.Setup(DRTime.Group.PlayerUnit, ctrl.MyTransform, ctrl.MyTransform.position, ctrl.MyTransform.rotation);
			recycle.MyTransform.localRotation = DRConstant.PlayerSkillEffectRotation;
			recycle.MyTransform.localScale = effectScale;
			recycle.Play();

			ctrl.FacialAnimCtrl.PlayHighPriorityAnim(DRConstant.FacialAnimType.Laugh, 0.7f);
		}

		// Also plays the positive-influence body animation on every non-null party member.
		PlaySkillTargetAnim(DRConstant.AnimType.SkillInfluencePositive, true);
	}
	/// <summary>
	/// 待機時間増加解除発動
	/// </summary>
	private IEnumerator ChainCancelIncreaseWaitTime(DRData.DRDataActiveSkillActionPlayerCancelIncreaseWaitTime data) {
		if (data == null) {
			yield break;
		}
		CancelIncreaseWaitTime(data);
		yield return StartCoroutine(ChainWait(1.0f));
	}
	/// <summary>
	/// 待機時間増加解除
	/// </summary>
	private void CancelIncreaseWaitTime(DRData.DRDataActiveSkillActionPlayerCancelIncreaseWaitTime data) {

		DRObjectRecycleManager recycleManager = DRObjectRecycleManager.Inst;

		// foreach casts each TargetList element to DRPlayerCtrl, so this step expects the target
		// list to hold player controllers; null entries are skipped.
		foreach (DRPlayerCtrl character in TargetList) {
			if (character == null) {
				continue;
			}

			DRRecycleEffect recover = recycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.RecoverShotTimeReceive);
			recover.Setup(DRTime.Group.PlayerUnit, character.MyTransform, character.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
			recover.Play();

			DRRecycleEffect recoverIcon = recycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.RecoverShotTimeIconReceive);
			recoverIcon.Setup(DRTime.Group.PlayerUnit, character.FaceObjTrans, character.FaceObjTrans.position);
			recoverIcon.MyTransform.localScale = Vector3.one;
			recoverIcon.Play();

			character.AnimCtrl.PlayMostPriorityAnim(DRConstant.AnimType.SkillActionSupport);
		}

		// The manager is told to cancel for data.Time after the effects start; this call and the
		// sound happen even when the loop staged nobody.
		DRPlayerManager.Inst.CancelIncreaseWaitTime(data.Time);
		SysGame.Sound.PlaySE("SE_Btl_Skill_ChargeShotGage_FX");
	}
	/// <summary>
	/// スロー解除発動
	/// </summary>
	private IEnumerator ChainCancelSlowPlayer(DRData.DRDataActiveSkillActionPlayerCancelSlowPlayer data) {
		if (data == null) {
			yield break;
		}
		CancelSlowPlayer(data);
		yield return StartCoroutine(ChainWait(1.0f));
	}
	/// <summary>
	/// スロー解除
	/// </summary>
	private void CancelSlowPlayer(DRData.DRDataActiveSkillActionPlayerCancelSlowPlayer data) {
		// Cancelling is delegated to the player manager with data.Time; the staging below matches
		// UnbindTime apart from the sound.
		DRPlayerManager.Inst.CancelSlowPlayer(data.Time);
		SysGame.Sound.PlaySE("SE_Btl_Skill_ChargeShotGage_FX");

		DRObjectRecycleManager recycleManager = DRObjectRecycleManager.Inst;

		Vector3 effectScale = Vector3.one;
		foreach (DRPlayerCtrl ctrl in DRPlayerManager.Inst.RefPlayerCtrls) {
			DRRecycleEffect recycle = recycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ReinforceAttackSkillReceive);
			recycle.Setup(DRTime.Group.PlayerUnit, ctrl.MyTransform, ctrl.MyTransform.position, ctrl.MyTransform.rotation);
			recycle.MyTransform.localRotation = DRConstant.PlayerSkillEffectRotation;
			recycle.MyTransform.localScale = effectScale;
			recycle.Play();

			ctrl.FacialAnimCtrl.PlayHighPriorityAnim(DRConstant.FacialAnimType.Laugh, 0.7f);
		}

		PlaySkillTargetAnim(DRConstant.AnimType.SkillInfluencePositive, true);
	}
	/// <summary>
	/// ショットチェンジ時間減少解除発動
	/// </summary>
	private IEnumerator ChainCancelDecreaseShotChangeTime(DRData.DRDataActiveSkillActionPlayerCancelDecreaseShotChangeTime data) {
		if (data == null) {
			yield break;
		}
		CancelDecreaseShotChangeTime(data);
		yield return StartCoroutine(ChainWait(1.0f));
	}
	/// <summary>
	/// ショットチェンジ時間減少解除
	/// </summary>
	private void CancelDecreaseShotChangeTime(DRData.DRDataActiveSkillActionPlayerCancelDecreaseShotChangeTime data) {
		// Same staging as CancelSlowPlayer; only the manager call differs.
		DRPlayerManager.Inst.CancelDecreaseShotChangeTime(data.Time);
		SysGame.Sound.PlaySE("SE_Btl_Skill_ChargeShotGage_FX");

		DRObjectRecycleManager recycleManager = DRObjectRecycleManager.Inst;

		Vector3 effectScale = Vector3.one;
		foreach (DRPlayerCtrl ctrl in DRPlayerManager.Inst.RefPlayerCtrls) {
			DRRecycleEffect recycle = recycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ReinforceAttackSkillReceive);
			recycle.Setup(DRTime.Group.PlayerUnit, ctrl.MyTransform, ctrl.MyTransform.position, ctrl.MyTransform.rotation);
			recycle.MyTransform.localRotation = DRConstant.PlayerSkillEffectRotation;
			recycle.MyTransform.localScale = effectScale;
			recycle.Play();

			ctrl.FacialAnimCtrl.PlayHighPriorityAnim(DRConstant.FacialAnimType.Laugh, 0.7f);
		}

		PlaySkillTargetAnim(DRConstant.AnimType.SkillInfluencePositive, true);
	}
	/// <summary>
	/// 属性カウンターシールド発動
	/// </summary>
	private IEnumerator ChainElementCounterShield(DRData.DRDataActiveSkillActionPlayerElementCounterShield data) {
		if (data == null) {
			yield break;
		}
		ElementCounterShield(data);
		yield return StartCoroutine(ChainWait(1.0f));
	}
	/// <summary>
	/// 属性カウンターシールド
	/// </summary>
	private void ElementCounterShield(DRData.DRDataActiveSkillActionPlayerElementCounterShield data) {
		// The shield lasts data.NumSeconds; staging and sound match UnbindTime.
		DRPlayerManager.Inst.ElementCounterShieldCtrl.Start(data.NumSeconds);
		SysGame.Sound.PlaySE("SE_Btl_Skill_AttackUp_FX");

		DRObjectRecycleManager recycleManager = DRObjectRecycleManager.Inst;

		Vector3 effectScale = Vector3.one;
		foreach (DRPlayerCtrl ctrl in DRPlayerManager.Inst.RefPlayerCtrls) {
			DRRecycleEffect recycle = recycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ReinforceAttackSkillReceive);
			recycle.Setup(DRTime.Group.PlayerUnit, ctrl.MyTransform, ctrl.MyTransform.position, ctrl.MyTransform.rotation);
			recycle.MyTransform.localRotation = DRConstant.PlayerSkillEffectRotation;
			recycle.MyTransform.localScale = effectScale;
			recycle.Play();

			ctrl.FacialAnimCtrl.PlayHighPriorityAnim(DRConstant.FacialAnimType.Laugh, 0.7f);
		}

		PlaySkillTargetAnim(DRConstant.AnimType.SkillInfluencePositive, true);
	}
	/// <summary>
	/// 即死発動
	/// </summary>
	private IEnumerator ChainInstantDeath(DRData.DRDataActiveSkillActionPlayerInstantDeath data)
	{
		if (data == null)
		{
			yield break;
		}

		// IsSuccess only gates the one-second pause; InstantDeath has already applied its effects
		// by then.
		bool IsSuccess = false;

		if (InstantDeath(data))
		{
			IsSuccess = true;
		}

		//対象が一緒にウェーブに出現したアニメが終了するまで待つ必要があるのでこの位置で計算する
		if (IsSuccess)
		{
			yield return StartCoroutine(ChainWait(1.0f));
		}
	}
	/// <summary>
	/// 即死
	/// </summary>
	private bool InstantDeath(DRData.DRDataActiveSkillActionPlayerInstantDeath data)
	{
		List<DREnemyCtrlBase> targetList = SelectInstantDeathTarget(data);
		if (targetList == null || targetList.Count == 0)
		{
			return false;
		}

		// Requests a strong (L) shake with no delay; Update plays it on the next frame while this
		// step is pausing.
		ShakeType = CameraShakeType.L;
		CameraShakeWaitTime = 0.0f;
		IsCameraShake = true;

		DRObjectRecycleManager recycleManager = DRObjectRecycleManager.Inst;

		// The sound plays once before any target is processed.
		SysGame.Sound.PlaySE("SE_Btl_Skill_EnemyDefDown_FX");

		for (int i = 0; i < targetList.Count; i++) {
			// Particle size follows enemy size through GetEffectSize; for example, an LL enemy
			// gets 2.25.
			DRRecycleEffect recover = recycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.EnemyDefenseDownReceive);
			recover.Setup(DRTime.Group.PlayerUnit, targetList[i].MyTransform, targetList[i].MyTransform.position, DRConstant.PlayerSkillEffectRotation);
			recover.SetParticleStartSize(GetEffectSize(targetList[i].EnemyUnitData.Size));
			recover.Play();

			// The death animation also follows size, from ShotDie00 for S to ShotDie03 for LL.
			targetList[i].InstantDeath(GetDieAnimType(targetList[i].EnemyUnitData.Size));
		}
		return true;
	}
	/// <summary>
	/// 即死対象選出
	/// </summary>
	private List<DREnemyCtrlBase> SelectInstantDeathTarget(DRData.DRDataActiveSkillActionPlayerInstantDeath data)
	{
		List<DREnemyCtrlBase> targetList = new List<DREnemyCtrlBase>();

		// Appeared, escaped, servant and pop enemies are all searched; SelectTarget only appends
		// those that are not dying and match the flags.
		SelectTarget(targetList, data.ConditionType, data.TargetClassFlags, data.TargetElementFlags, true, true, true, true);

		// HP閾値検査
		for (int i = 0; i < targetList.Count; i++)
		{
			if (!targetList[i].IsDying && targetList[i].HpRate <= data.HpThreshold)
			{
				continue;
			}

			targetList.RemoveAt(i);
			i--;
		}

		return targetList;
	}








	//シールド発動
	private IEnumerator ChainShield(DRData.DRDataActiveSkillActionPlayerShield data)
	{
		if (data == null)
		{
			yield break;
		}

		// One flag per element slot; a shield only covers elements whose flag is set.
		bool[] targetAttribute = SetTargetAttributeNum(data);		//影響する属性のターゲットのみアイコン作成

		// No element selected means no shield, no staging and no pause.
		if (System.Array.TrueForAll(targetAttribute, delegate(bool target) { return !target; }))
		{
			yield break;
		}

		bool IsFinish = false;

		// Each pass looks for any remaining flag. Shield clears every flag it handles, so in
		// practice there is one Shield call and a 0.9-second wait in Unity scaled time, after
		// which all flags are false and the loop ends.
		do
		{
			for (int i = 0; i < targetAttribute.Length; i++)
			{
				if (targetAttribute[i])
				{
					IsFinish = false;
					break;
				}
				else
				{
					IsFinish = true;
				}
			}

			if (!IsFinish)
			{
				Shield(data, targetAttribute);
				yield return new WaitForSeconds(0.9f);
			}
		}
		while (IsFinish == false);
	}

	//シールド
	private void Shield(DRData.DRDataActiveSkillActionPlayerShield data, bool[] targetAttribute)
	{
		DRShieldSkillManager shieldSkillMng = DRShieldSkillManager.Inst;

		bool IsTarget = false;
		for (int i = 0; i < targetAttribute.Length; i++)
		{
			if (targetAttribute[i] == false)
			{
				continue;
			}

			// Flag index i stands for element value i + 1, so slot 0 creates the shield icon for
			// element value 1.
			shieldSkillMng.CreatePlayerShieldIcon((DRData.EElement)(i + 1), data.NumSeconds, data.ShieldAmount, false);
			// Clearing the flag is what lets ChainShield's loop finish.
			targetAttribute[i] = false;
			IsTarget = true;
		}

		// Effects and animation play only if at least one shield icon was created.
		if (IsTarget)
		{
			CreateShieldEffect(data);
			PlaySkillTargetAnim(DRConstant.AnimType.SkillInfluencePositive, true);
		}
	}

	private bool[]  SetTargetAttributeNum(DRData.DRDataActiveSkillActionPlayerShield data)
	{
		// Six slots. A null or shorter ElementFlags leaves the remaining slots false, and an array
		// longer than six throws IndexOutOfRangeException while copying.
		bool[] targetAttribute = new bool[6];

		if (data.ElementFlags == null)
		{
			return targetAttribute;
		}

		for (int i = 0; i < data.ElementFlags.Length; i++)
		{
			// 値代入
			targetAttribute[i] = data.ElementFlags[i];
		}

		return targetAttribute;
	}

	//シールド演出
	private void CreateShieldEffect(DRData.DRDataActiveSkillActionPlayerShield data)
	{
		SysGame.Sound.PlaySE("SE_Btl_Skill_AttackUp_FX");

		DRObjectRecycleManager recycleManager = DRObjectRecycleManager.Inst;
		// Staging covers the party chosen by SelectShieldTarget, which does not depend on the
		// shield data.
		List<DRPlayerCtrl> targetList = SelectShieldTarget(data);
		Vector3 size = Vector3.one;
		for (int i = 0; i < targetList.Count; i++)
		{
			DRRecycleEffect recycle = recycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ReinforceAttackSkillReceive);
			recycle.Setup(DRTime.Group.PlayerUnit, targetList[i].MyTransform, targetList[i].MyTransform.position, targetList[i].MyTransform.rotation);

			recycle.MyTransform.localRotation = DRConstant.PlayerSkillEffectRotation;
			recycle.MyTransform.localScale = size;
			recycle.Play();

			// Adds the face icon effect that attack reinforcement also uses.
			CreateIconReinforceAttackEffect(targetList[i]);

			targetList[i].FacialAnimCtrl.PlayHighPriorityAnim(DRConstant.FacialAnimType.Laugh, 0.7f);
		}
	}

	//シールド対象を絞る
	private List<DRPlayerCtrl> SelectShieldTarget(DRData.DRDataActiveSkillActionPlayerShield data)
	{
		// Every non-null party member is returned, whatever the shield data says.
		List<DRPlayerCtrl> targetList = new List<DRPlayerCtrl>();

		for (int i = 0; DRPlayerManager.Inst.RefPlayerCtrls.Length > i; i++)
		{
			if (DRPlayerManager.Inst.RefPlayerCtrls[i] == null)
			{
				continue;
			}

			targetList.Add(DRPlayerManager.Inst.RefPlayerCtrls[i]);
		}

		return targetList;
	}


	//ショットチェンジ発動
	private IEnumerator ChainShotChange(DRData.DRDataActiveSkillActionPlayerShotChange data)
	{
		if (data == null)
		{
			yield break;
		}

		// ShotChange always returns true, so a non-null entry always pauses and then sets
		// IsShotChange on the user.
		if (ShotChange(data))
		{
			//計算り処理が毎フレームのアニメの動作状況を見るので、アニメが始まるまで待つ
			yield return StartCoroutine(ChainWait(1.0f));
			SkillUser.IsShotChange = true;
		}
	}

	//ショットチェンジ
	private bool ShotChange(DRData.DRDataActiveSkillActionPlayerShotChange data)
	{
		// Order: user animation, then effect and sound, then the user's gun set is swapped.
		PlayShotChangeAnimation(data);
		CreateShotChangeEffect();
		SkillUser.SetShotChangeData(data.GunSet);

		return true;
	}

	//ショットチェンジアニメーション再生
	private void PlayShotChangeAnimation(DRData.DRDataActiveSkillActionPlayerShotChange data)
	{
		// Natual is the fallback when Motion has no case below.
		DRConstant.AnimType animType = DRConstant.AnimType.Natual;

		switch (data.Motion)
		{
		case DRData.ESkillMotion.Attack:
			animType = DRConstant.AnimType.SkillActionAttack;
			break;
		case DRData.ESkillMotion.Support:
			animType = DRConstant.AnimType.SkillActionSupport;
			break;
		case DRData.ESkillMotion.Shot:
			animType = DRConstant.AnimType.SkillActionShotChange;
			break;
		case DRData.ESkillMotion.Summon:
			animType = DRConstant.AnimType.SkillActionSummon;
			break;
		}

		SkillUser.AnimCtrl.PlayHighPriorityAnim(animType);
	}

	//ショットチェンジ演出
	private void CreateShotChangeEffect()
	{
		// The effect follows the user's transform, and the sound is tied to the effect object.
		DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ShotChange);
		effect.Setup(DRTime.Group.PlayerUnit, SkillUser.MyTransform, SkillUser.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
		effect.Play();

		//効果音
		SysGame.Sound.PlaySE("SE_Btl_Skill_ChangeMode", effect.Effect);
	}

	//ショットチェンジ発動
	private IEnumerator ChainFlyingAttack(DRData.DRDataActiveSkillActionPlayerFlyingAttack data)
	{
		if (data == null)
		{
			yield break;
		}

		// Same flow as ChainShotChange, with IsFlyingAttack also raised after the pause.
		if (ShotChange(data))
		{
			//計算り処理が毎フレームのアニメの動作状況を見るので、アニメが始まるまで待つ
			yield return StartCoroutine(ChainWait(1.0f));
			SkillUser.IsShotChange = true;
			SkillUser.IsFlyingAttack = true;
		}
	}

	//ショットチェンジ
	private bool ShotChange(DRData.DRDataActiveSkillActionPlayerFlyingAttack data)
	{
		PlayShotChangeAnimation(data);
		CreateShotChangeEffect();
		SkillUser.SetShotChangeData(data.GunSet);

		return true;
	}

	//ショットチェンジアニメーション再生
	private void PlayShotChangeAnimation(DRData.DRDataActiveSkillActionPlayerFlyingAttack data)
	{
		DRConstant.AnimType animType = DRConstant.AnimType.Natual;

		switch (data.Motion)
		{
		case DRData.ESkillMotion.Attack:
			animType = DRConstant.AnimType.SkillActionAttack;
			break;
		case DRData.ESkillMotion.Support:
			animType = DRConstant.AnimType.SkillActionSupport;
			break;
		case DRData.ESkillMotion.Shot:
			animType = DRConstant.AnimType.SkillActionShotChange;
			break;
		case DRData.ESkillMotion.Summon:
			animType = DRConstant.AnimType.SkillActionSummon;
			break;
		}

		SkillUser.AnimCtrl.PlayHighPriorityAnim(animType);
	}

	//時間回復発動
	private IEnumerator ChainRecoverShotTime(DRData.DRDataActiveSkillActionPlayerRecoverShotTime data)
	{
		if (data == null)
		{
			yield break;
		}

		if (RecoverShotTime(data))
		{
			//計算り処理が毎フレームのアニメの動作状況を見るので、アニメが始まるまで待つ
			yield return StartCoroutine(ChainWait(1.0f));
		}
	}

	//時間回復
	private bool RecoverShotTime(DRData.DRDataActiveSkillActionPlayerRecoverShotTime data)
	{
		List<DRPlayerCtrl>	targetList = SelectRecoverShotTimeTarget(data);
		// No matching party member means no effects and no pause.
		if (targetList == null || targetList.Count == 0)
		{
			return false;
		}

		DRObjectRecycleManager recycleMng = DRObjectRecycleManager.Inst;

		//回復量の計算
		foreach (DRPlayerCtrl character in targetList)
		{
			if (character == null)
			{
				continue;
			}

			// Restored time is a fraction of the member's usual maximum, applied as negative
			// active-time damage. Example: a maximum of 10 with RecoverPercentage 0.3 restores 3.
			float value = character.UsualActiveTimeMax * data.RecoverPercentage;
			character.TakeDamageActiveTime(-value);

			DRRecycleEffect recover = recycleMng.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.RecoverShotTimeReceive);
			recover.Setup(DRTime.Group.PlayerUnit, character.MyTransform, character.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
			recover.Play();

			DRRecycleEffect recoverIcon = recycleMng.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.RecoverShotTimeIconReceive);
			recoverIcon.Setup(DRTime.Group.PlayerUnit, character.FaceObjTrans, character.FaceObjTrans.position);
			recoverIcon.MyTransform.localScale = Vector3.one;
			recoverIcon.Play();
			character.AnimCtrl.PlayMostPriorityAnim(DRConstant.AnimType.SkillActionSupport);
		}

		SysGame.Sound.PlaySE("SE_Btl_Skill_ChargeShotGage_FX");
		return true;
	}

	//時間回復対象を絞る
	private List<DRPlayerCtrl> SelectRecoverShotTimeTarget(DRData.DRDataActiveSkillActionPlayerRecoverShotTime data)
	{
		List<DRPlayerCtrl> targetList = new List<DRPlayerCtrl>();

		DRPlayerManager playerMng = DRPlayerManager.Inst;

		foreach (DRPlayerCtrl character in playerMng.RefPlayerCtrls)
		{
			if (character == null)
			{
				continue;
			}

			// Members are matched by class and element through IsTargetStatus.
			if (IsTargetStatus(character, data.ConditionType, data.TargetClassFlags, data.TargetElementFlags))
			{
				targetList.Add(character);
			}
		}

		return targetList;
	}

	/// <summary>
	/// スキル時間減少
	/// </summary>
	private IEnumerator ChainBreakSkillTime(DRData.DRDataActiveSkillActionPlayerBreakSkillTime data)
	{
		if (data == null)
		{
			yield break;
		}

		if (BreakSkillTime(data))
		{
			//計算り処理が毎フレームのアニメの動作状況を見るので、アニメが始まるまで待つ
			yield return StartCoroutine(ChainWait(1.0f));
		}

		//対象が一緒にウェーブに出現したアニメが終了するまで待つ必要があるのでこの位置で計算する
		bool IsSuccess = false;

		if (BreakSkillTime(data))
		{
			IsSuccess = true;
		}

		// Delays the skill timers of enemies chosen by the separate Delay flags; success here or
		// in the cancel triggers the final pause.
		if (DelayEnemySkillTimer(data))
		{
			IsSuccess = true;
		}

		if (IsSuccess)
		{
			yield return StartCoroutine(ChainWait(1.0f));
		}
	}
	
	/// <summary>
	///	時間減少
	/// </summary>
	private bool BreakSkillTime(DRData.DRDataActiveSkillActionPlayerBreakSkillTime data)
	{
		List<DREnemyCtrlBase> targetList = SelectBreakSkillTimeTarget(data);
		if (targetList == null || targetList.Count == 0)
		{
			return false;
		}

		// The drop multiplier defaults to 1 when DropMagnification is null, otherwise it is
		// truncated to an int.
		int dropRate = data != null ? (data.DropMagnification != null ? (int)data.DropMagnification : 1) : 1;

		// A coop parent is held back and cancelled only after the other targets, with an extra
		// false argument.
		int CoopParentIndex = -1;
		for (int i = 0; i < targetList.Count; i++)
		{
			DREnemyCtrlBase unit = targetList[i];
			if (unit.IsCoopParent)
			{
				CoopParentIndex = i;
				continue;
			}
			unit.SkillCancel(null, DRPlayerManager.Inst.ActivePlayerCtrl, IsBattleItemSkill, dropRate);
		}

		if (0 <= CoopParentIndex)
		{
			targetList[CoopParentIndex].SkillCancel(null, DRPlayerManager.Inst.ActivePlayerCtrl, IsBattleItemSkill, dropRate, false);
		}
		// This shake plays at once instead of going through Update's deferred request.
		DRUtility.PlayCameraAnimation(DRUtility.SetAnimCameraType.All3D, DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.M));
		return true;
	}

	//時間減少対象を絞る
	private List<DREnemyCtrlBase> SelectBreakSkillTimeTarget(DRData.DRDataActiveSkillActionPlayerBreakSkillTime data)
	{
		List<DREnemyCtrlBase> targetList = new List<DREnemyCtrlBase>();

		bool[] targetClass;
		bool[] targetElement;
		if (data == null)
		{
			targetClass = new bool[]{ true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };
			targetElement = new bool[]{ true, true, true, true, true, true };
		}
		else
		{
			targetClass = data.TargetClassFlags;
			targetElement = data.TargetElementFlags;
		}
		// Escaped enemies are left out of this search (the escape argument is false).
		SelectTarget(targetList, data.ConditionType, targetClass, targetElement, true, false, true, true);

		return targetList;
	}

	//敵のスキル時間を遅らせる
	private bool DelayEnemySkillTimer(DRData.DRDataActiveSkillActionPlayerBreakSkillTime data)
	{
		List<DREnemyCtrlBase> targetList = SelectDelaySkillTimeTarget(data);
		if (targetList == null || targetList.Count == 0)
		{
			return false;
		}

		DRObjectRecycleManager recycleManager = DRObjectRecycleManager.Inst;
		SysGame.Sound.PlaySE("SE_Btl_Skill_EnemyDefDown_FX");

		for (int i = 0; i < targetList.Count; i++)
		{
			DREnemyCtrlBase unit = targetList[i];

			DRRecycleEffect recover = recycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.EnemyDefenseDownReceive);
			recover.Setup(DRTime.Group.PlayerUnit, unit.MyTransform, unit.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
			recover.SetParticleStartSize(GetEffectSize(unit.EnemyUnitData.Size));
			recover.Play();

			// Adds data.DelayTime to each chosen enemy's skill delay.
			unit.AddSkillDelayTime(data.DelayTime);
		}

		return true;
	}

	//スキル時間増減対象を絞る
	private List<DREnemyCtrlBase> SelectDelaySkillTimeTarget(DRData.DRDataActiveSkillActionPlayerBreakSkillTime data)
	{
		List<DREnemyCtrlBase> targetList = new List<DREnemyCtrlBase>();

		bool[] targetClass;
		bool[] targetElement;
		if (data == null)
		{
			targetClass = new bool[]{ true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };
			targetElement = new bool[]{ true, true, true, true, true, true };
		}
		else
		{
			// Uses the Delay flags and DelayConditionType, so the delay can reach a different set
			// of enemies than the cancel.
			targetClass = data.DelayTargetClassFlags;
			targetElement = data.DelayTargetElementFlags;
		}
		// Escaped enemies are left out here as well.
		SelectTarget(targetList, data.DelayConditionType, targetClass, targetElement, true, false, true, true);

		return targetList;
	}








	//バリアブレイク発動
	private IEnumerator ChainBarrierBreak(DRData.DRDataActiveSkillActionPlayerBarrierBreak data)
	{
		if (data == null)
		{
			yield break;
		}

		if (BarrierBreak(data))
		{
			//計算り処理が毎フレームのアニメの動作状況を見るので、アニメが始まるまで待つ
			yield return StartCoroutine(ChainWait(1.0f));
		}

		//対象が一緒にウェーブに出現したアニメが終了するまで待つ必要があるのでこの位置で計算する
		bool IsSuccess = false;

		if (BarrierBreak(data))
		{
			IsSuccess = true;
		}

		if (IsSuccess)
		{
			yield return StartCoroutine(ChainWait(1.0f));
		}
	}

	//バリアブレイク
	private bool BarrierBreak(DRData.DRDataActiveSkillActionPlayerBarrierBreak data)
	{
		List<DREnemyCtrlBase> targetList = SelectBarrierBreakTarget(data);
		if (targetList == null || targetList.Count == 0)
		{
			return false;
		}

		// Drop multiplier is derived the same way as in BreakSkillTime.
		int DropRate = data != null ? (data.DropMagnification != null ? (int)data.DropMagnification : 1) : 1;

		foreach (DREnemyCtrlBase character in targetList)
		{
			// Every target gets the barrier break, with no coop-parent ordering.
			character.BarrierBreak(null, DRPlayerManager.Inst.ActivePlayerCtrl, IsBattleItemSkill, DropRate);
		}

		DRUtility.PlayCameraAnimation(DRUtility.SetAnimCameraType.All3D, DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.M));
		return true;
	}

	//バリアブレイク対象を絞る
	private List<DREnemyCtrlBase> SelectBarrierBreakTarget(DRData.DRDataActiveSkillActionPlayerBarrierBreak data)
	{
		List<DREnemyCtrlBase> targetList = new List<DREnemyCtrlBase>();

		bool[] targetClass;
		bool[] targetElement;
		if (data == null)
		{
			targetClass = new bool[]{ true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };
			targetElement = new bool[]{ true, true, true, true, true, true };
		}
		else
		{
			targetClass = data.TargetClassFlags;
			targetElement = data.TargetElementFlags;
		}
		// Escaped enemies are not searched for barrier break.
		SelectTarget(targetList, data.ConditionType, targetClass, targetElement, true, false, true, true);

		return targetList;
	}

	//必殺ゲージ増加発動
	private IEnumerator ChainChargeSkill(DRData.DRDataActiveSkillActionPlayerChargeSkill data)
	{
		if (data == null)
		{
			yield break;
		}

		if (ChargeSkill(data))
		{
			//計算り処理が毎フレームのアニメの動作状況を見るので、アニメが始まるまで待つ
			yield return StartCoroutine(ChainWait(1.0f));
		}
	}

	//必殺ゲージ増加
	private bool ChargeSkill(DRData.DRDataActiveSkillActionPlayerChargeSkill data)
	{
		List<DRPlayerCtrl> targetList = SelectChargeSkillTarget(data);
		if (targetList == null || targetList.Count == 0)
		{
			return false;
		}

		DRObjectRecycleManager recycleMng = DRObjectRecycleManager.Inst;

		//増加量の計算
		foreach (DRPlayerCtrl character in targetList)
		{
			if (character == null)
			{
				continue;
			}

			float skillGaugeMax = character.PlayerSkillGuage.SkillCountMax;
			float reElementAmount = data.ChargeAmount;
			// Members with a charge skill are capped one below the gauge maximum: the amount is
			// cut to what fits under max - 1, or to zero if already there. Example: max 5, gauge
			// 3.5, charge 2 gives a cap of 4 and an amount of 0.5.
			if (SkillChecker.HasChargeSkill(character))
			{
				float gaugeMax = skillGaugeMax - 1.0f;
				if (gaugeMax <= character.NowSPValue)
				{
					reElementAmount = 0.0f;
				}
				else if (gaugeMax < character.NowSPValue + reElementAmount)
				{
					reElementAmount = gaugeMax - character.NowSPValue;
				}
			}

			// The visible amount is the room left to the top, kept within 0..max; the label shows
			// the smaller of that and the applied amount, rounded up. Continuing the example, room
			// 1.5 and amount 0.5 give a label of 1; without a charge skill the amount stays 2 and
			// the label is ceil(1.5) = 2.
			float visibleElementAmount = Mathf.Clamp(skillGaugeMax - character.NowSPValue, 0.0f, skillGaugeMax);

			int labelVisibleCount = (int)Mathf.Ceil((visibleElementAmount > reElementAmount) ? reElementAmount : visibleElementAmount);
			
			character.NowSPValue += reElementAmount;

			DRRecycleEffect recover = recycleMng.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ChargeSkillReceive);
			recover.Setup(DRTime.Group.PlayerUnit, character.MyTransform, character.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
			recover.Play();

			DRRecycleEffect recoverIcon = recycleMng.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ChargeSkillIconReceive);
			recoverIcon.Setup(DRTime.Group.PlayerUnit, character.FaceObjTrans, character.FaceObjTrans.position);
			recoverIcon.MyTransform.localScale = Vector3.one;
			recoverIcon.Play();

			// A full gauge gives a label count of 0, so no label appears, though the effects and
			// animation still play.
			if (0 < labelVisibleCount) {
				DRRecycleChargeSkillLabel recoverLabel = recycleMng.GetChargeSkillLabelObject();
				recoverLabel.MyTransform.parent = character.FaceObjTrans;
				recoverLabel.MyTransform.position = character.FaceObjTrans.position;
				recoverLabel.MyTransform.localScale = Vector3.one;
				recoverLabel.MyTransform.localPosition = DRConstant.ChargeSkillLavelOffsetPos;
				recoverLabel.Play(labelVisibleCount, true);
			}

			character.AnimCtrl.PlayMostPriorityAnim(DRConstant.AnimType.SkillActionSupport);
		}

		SysGame.Sound.PlaySE("SE_Btl_Skill_ChargeSkillGage_FX");
		return true;
	}

	//必殺ゲージ増加対象を絞る
	private List<DRPlayerCtrl> SelectChargeSkillTarget(DRData.DRDataActiveSkillActionPlayerChargeSkill data)
	{
		List<DRPlayerCtrl> targetList = new List<DRPlayerCtrl>();

		// IsUserOnly ignores all flags and targets only the user.
		if (data.IsUserOnly)
		{
			targetList.Add(SkillUser);
		}
		else
		{
			DRPlayerManager playerMng = DRPlayerManager.Inst;

			foreach (DRPlayerCtrl character in playerMng.RefPlayerCtrls)
			{
				if (character == null)
				{
					continue;
				}

				//自分を含まない場合
				if (!data.IsIncludeOneself && character == SkillUser)
				{
					continue;
				}

				if (IsTargetStatus(character, data.ConditionType, data.TargetClassFlags, data.TargetElementFlags))
				{
					targetList.Add(character);
				}
			}
		}

		return targetList;
	}

	//防御低下発動
	private IEnumerator ChainDefenseDown(DRData.DRDataActiveSkillActionPlayerReducedDefenseHalf data)
	{
		if (data == null)
		{
			yield break;
		}

		// Defense-down and rate damage run independently; the pause happens if either reached a
		// target.
		bool IsSuccess = false;

		if (DefenseDown(data))
		{
			IsSuccess = true;
		}

		if (TakeRateDamage(data))
		{
			IsSuccess = true;
		}

		//対象が一緒にウェーブに出現したアニメが終了するまで待つ必要があるのでこの位置で計算する
		if (IsSuccess)
		{
			yield return StartCoroutine(ChainWait(1.0f));
		}
	}

	//防御低下
	private bool DefenseDown(DRData.DRDataActiveSkillActionPlayerReducedDefenseHalf data)
	{
		List<DREnemyCtrlBase> targetList = SelectDefenseDownSkillTarget(data);
		if (targetList == null || targetList.Count == 0)
		{
			return false;
		}

		DRObjectRecycleManager recycleManager = DRObjectRecycleManager.Inst;
		// Null or dying entries get nothing. The method still returns true once the list was
		// non-empty, and the sound plays only if at least one icon was created.
		int count = 0;

		for (int i = 0; i < targetList.Count; i++)
		{
			if ((targetList[i] == null) || targetList[i].IsDying)
			{
				continue;
			}

			DRRecycleEffect effect = recycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.EnemyDefenseDownReceive);
			effect.Setup(DRTime.Group.PlayerUnit, targetList[i].MyTransform, targetList[i].MyTransform.position, DRConstant.PlayerSkillEffectRotation);
			effect.SetParticleStartSize(GetEffectSize(targetList[i].EnemyUnitData.Size));
			effect.Play();

			// The reduction is registered as an icon holding its duration and factor.
			DRDefenseDownSkillManager.Inst.CreateIcon(targetList[i], data.NumSeconds, data.ReducedMagnification);
			targetList[i].FacialAnimCtrl.PlayHighPriorityAnim(DRConstant.FacialAnimType.Cry, 1.0f);

			count++;
		}

		if (count > 0)
		{
			SysGame.Sound.PlaySE("SE_Btl_Skill_EnemyDefDown_FX");
		}

		return true;
	}

	//防御低下対象を絞る
	private List<DREnemyCtrlBase> SelectDefenseDownSkillTarget(DRData.DRDataActiveSkillActionPlayerReducedDefenseHalf data)
	{
		List<DREnemyCtrlBase> targetList = new List<DREnemyCtrlBase>();

		// Damage-skill mode reuses the Initialize targets as they are; each entry is cast to
		// DREnemyCtrlBase, which throws if one is not an enemy controller.
		if (IsDamageSkill)
		{
			for (int i = 0; i < TargetList.Count; i++)
			{
				targetList.Add((DREnemyCtrlBase)TargetList[i]);
			}

			return targetList;
		}

		bool[] TargetClass = data.TargetClassFlags;
		bool[] TargetElement = data.TargetElementFlags;

		// Missing flag arrays give an empty list, so defense-down reaches nobody.
		if (TargetClass == null || TargetElement == null)
		{
			return targetList;
		}

		SelectTarget(targetList, data.ConditionType, TargetClass, TargetElement, true, true, true, true);

		return targetList;
	}

	//割合ダメージ
	private bool TakeRateDamage(DRData.DRDataActiveSkillActionPlayerReducedDefenseHalf data)
	{
		List<DREnemyCtrlBase> targetList = SelectRateDamageTarget(data);
		if (targetList == null || targetList.Count == 0)
		{
			return false;
		}

		// Strong shake requested for the next Update.
		ShakeType = CameraShakeType.L;
		CameraShakeWaitTime = 0.0f;
		IsCameraShake = true;

		// The hit prefab is loaded by resource path and instantiated per target by
		// CreateHitEffect, tinted with the user's element colour.
		GameObject effect = (GameObject)Resources.Load("Effect/04_bullet/eff_04_000_hit_xx_01");

		Color color = DRUtility.AttributeToColor(SkillUser.UnitData.Element);

		for (int i = 0; i < targetList.Count; i++)
		{
			if (targetList[i] == null)
			{
				continue;
			}

			// Enemies already at zero HP are skipped.
			if (targetList[i].InstanceData.Hp <= 0)
			{
				continue;
			}

			//エフェクトのサイズに補正はかけていません
			CreateHitEffect(effect, targetList[i].MyTransform, color, 1.0f);

			// Damage is the given fraction of current HP rounded up, since Hp - Hp * (1 - f)
			// equals Hp * f. Example: Hp 7 with DamageFactor 0.5 gives 3.5, so 4 damage.
			int Damage = Mathf.CeilToInt(targetList[i].InstanceData.Hp - (targetList[i].InstanceData.Hp * (1.0f - data.DamageFactor)));
			targetList[i].TakeDamageSkill(Damage, IsBattleItemSkill, GetDieAnimType(targetList[i].EnemyUnitData.Size));
			targetList[i].AnimCtrl.PlayMostPriorityAnim(DRConstant.AnimType.SkillInfluenceDamage, true, -1.0f);
		}
		return true;
	}

	//ショット転換発動
	private IEnumerator ChainShotConversion(DRData.DRDataActiveSkillActionPlayerShotConversion data)
	{
		if (data == null)
		{
			yield break;
		}

		// Fixed staging before the conversion: 0.25 s, start effect and summon animation, then 0.6
		// s. Both waits use Unity scaled time, not the PlayerUnit group time that ChainWait uses.
		yield return new WaitForSeconds(0.25f);

		DRRecycleEffect startEffect = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.SkillStartNormal);
		startEffect.Setup(DRTime.Group.PlayerUnit, SkillUser.MyTransform, SkillUser.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
		startEffect.SetLayer(DRConstant.Layer3DMiddle);
		startEffect.Play();

		//効果音
		SysGame.Sound.PlaySE("SE_Btl_Skill_ChangeMode", startEffect.Effect);

		SkillUser.AnimCtrl.PlayHighPriorityAnim(DRConstant.AnimType.SkillActionSummon, false, -1.0f);

		yield return new WaitForSeconds(0.6f);

		if (ShotConversion(data))
		{
			//計算り処理が毎フレームのアニメの動作状況を見るので、アニメが始まるまで待つ
			yield return StartCoroutine(ChainWait(1.0f));
		}
	}

	//ショット転換
	private bool  ShotConversion(DRData.DRDataActiveSkillActionPlayerShotConversion data)
	{
		// A null result means nothing was converted: the skill's message is shown at the user and
		// no pause follows.
		List<GameObject>	Objs = DRPlayerSkillShotConversion.ConvertEnemyShots(data as DRData.DRDataActiveSkillActionPlayerShotConversion);
		if(Objs == null)
		{
			DRSkillMessageManager.Inst.ShowPlayerSkillMessage(data.Message(), SkillUser.PlayerObjTrans.position);			
			return false;
		}

		// Otherwise every returned object is destroyed.
		foreach(GameObject Obj in Objs)
		{
			GameObject.Destroy(Obj);
		}
		return true;
	}

	//割合ダメージ対象を絞る
	private List<DREnemyCtrlBase> SelectRateDamageTarget(DRData.DRDataActiveSkillActionPlayerReducedDefenseHalf data)
	{
		List<DREnemyCtrlBase> targetList = new List<DREnemyCtrlBase>();

		//割合ダメージで指定された属性を取得
		bool[] TargetClass = data.DamageTargetClassFlags;
		bool[] TargetElement = data.DamageTargetElementFlags;

		if (TargetClass == null || TargetElement == null)
		{
			return targetList;
		}

		SelectTarget(targetList, data.DamageConditionType, TargetClass, TargetElement, true, true, true, true);

		return targetList;
	}

	//攻撃強化発動
	private IEnumerator ChainReinforceAttack(DRData.DRDataActiveSkillActionPlayerReinforceAttack data)
	{
		if (data == null)
		{
			yield break;
		}

		if (ReinforceAttack(data))
		{
			//計算り処理が毎フレームのアニメの動作状況を見るので、アニメが始まるまで待つ
			yield return StartCoroutine(ChainWait(1.0f));
		}
	}

	//攻撃強化
	private bool ReinforceAttack(DRData.DRDataActiveSkillActionPlayerReinforceAttack data)
	{
		List<DRPlayerCtrl> targetList = SelectReinforceAttackTarget(data);
		if (targetList == null || targetList.Count == 0)
		{
			return false;
		}

		foreach (DRPlayerCtrl character in targetList)
		{
			// One icon per target, keyed by its element and sort order, carrying duration, factor
			// and the weakness flag.
			DRReinforceAttackManager.Inst.CreatePlayerReinforceAttackIcon(character.UnitData.Element, data.NumSeconds, data.ReinforceMagnification, data.IsWeakness, character.NowSortOrder);

			character.AnimCtrl.PlayMostPriorityAnim(DRConstant.AnimType.SkillInfluencePositive);
		}

		CreateReinforceAttackEffect(targetList);

		return true;
	}

	//攻撃強化対象を絞る
	private List<DRPlayerCtrl> SelectReinforceAttackTarget(DRData.DRDataActiveSkillActionPlayerReinforceAttack data)
	{
		List<DRPlayerCtrl> targetList = new List<DRPlayerCtrl>(6);
		if (data.IsUserOnly)
		{
			targetList.Add(SkillUser);
			// In user-only mode the rate is registered under the user's sort order.
			SetReinforceAttackRate(SkillUser.NowSortOrder, data.ReinforceMagnification);
		}
		else
		{
			bool[] TargetClass;
			bool[] TargetElement;
			if (data == null)
			{
				TargetClass = new bool[]{ true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };
				TargetElement = new bool[]{ true, true, true, true, true, true };
			}
			else
			{
				TargetClass = data.TargetClassFlags;
				TargetElement = data.TargetElementFlags;
			}

			for (int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; i++)
			{
				DRPlayerCtrl playerCtrl = DRPlayerManager.Inst.RefPlayerCtrls[i];

				//Nullチェック
				if (playerCtrl == null)
				{
					continue;
				}

				// Classes beyond the flag array are skipped before the array is indexed.
				if (DRUtility.IsOverTargetClassLength(playerCtrl.UnitData.Class, TargetClass.Length))
				{
					continue;
				}

				//条件検査
				int attribute = (int)playerCtrl.UnitData.Element - 1;
				int cls = (int)playerCtrl.UnitData.Class - 1;
				// And needs both flags set; any other condition value is treated as Or and needs
				// either.
				if (data.ConditionType == DRData.EConditionType.And)
				{
					if (!TargetElement[attribute] || !TargetClass[cls])
					{
						continue;
					}
				}
				else
				{
					if (!TargetElement[attribute] && !TargetClass[cls])
					{
						continue;
					}
				}

				//自分を含まない場合
				if (!data.IsIncludeOneself && SkillUser == playerCtrl)
				{
					continue;
				}

				targetList.Add(playerCtrl);
				// Here the array index i is passed as the id, whereas the user-only branch passes
				// NowSortOrder.
				SetReinforceAttackRate(i, data.ReinforceMagnification);
			}
		}
		return targetList;
	}

	////////////////同基板の攻撃強化と共通の部分//////////////////
	private void SetReinforceAttackRate(int id, float rate)
	{
		DRPlayerManager.Inst.SetReinforceAttackRate(id, rate);
	}

	//攻撃強化演出
	private void CreateReinforceAttackEffect(List<DRPlayerCtrl> target)
	{
		SysGame.Sound.PlaySE("SE_Btl_Skill_AttackUp_FX");

		DRObjectRecycleManager recycleManager = DRObjectRecycleManager.Inst;
		Vector3 size = Vector3.one;
		for (int i = 0; i < target.Count; i++)
		{
			DRRecycleEffect recycle = recycleManager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ReinforceAttackSkillReceive);
			recycle.Setup(DRTime.Group.PlayerUnit, target[i].MyTransform, target[i].MyTransform.position, target[i].MyTransform.rotation);

			recycle.MyTransform.localRotation = DRConstant.PlayerSkillEffectRotation;
			recycle.MyTransform.localScale = size;
			recycle.Play();

			// The face icon is added for each target after its body effect.
			CreateIconReinforceAttackEffect(target[i]);

			target[i].FacialAnimCtrl.PlayHighPriorityAnim(DRConstant.FacialAnimType.Laugh, 0.7f);
		}
	}

	//攻撃強化演出Icon
	private void  CreateIconReinforceAttackEffect(DRPlayerCtrl target)
	{
		if(target == null)
		{
			return;
		}

		DRRecycleEffect recycle = DRObjectRecycleManager.Inst.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.ReinforceAttackSkillIconReceive);
		recycle.Setup(DRTime.Group.PlayerUnit, target.FaceObjTrans, target.FaceObjTrans.position, target.FaceObjTrans.rotation);
		recycle.MyTransform.localScale = new Vector3(1, 1, 1);
		recycle.Play();
	}

	//指定秒数分待つ
	private IEnumerator ChainWait(float wait)
	{
		// Counts down with the PlayerUnit group's delta, one frame per yield, so the pause
		// stretches when that group is slowed and does not advance while its delta is 0. Example:
		// 1.0 s at 0.02 per frame takes 50 frames.
		while (0.0f < wait)
		{
			wait -= DRTime.deltaTime[(int)DRTime.Group.PlayerUnit];
			yield return 0;
		}
	}

	//条件を満たしているか
	private bool IsTargetStatus(DRPlayerCtrl playerCtrl, DRData.EConditionType type, bool[] cls, bool[] ele)
	{
		if (playerCtrl == null)
		{
			return false;
		}

		// Class is checked against the flag length before indexing.
		if (DRUtility.IsOverTargetClassLength(playerCtrl.UnitData.Class, cls.Length))
		{
			return false;
		}

		// Unlike the reinforce loop, an unknown condition type here matches nobody.
		switch (type)
		{
		case DRData.EConditionType.And:
			return cls[(int)playerCtrl.UnitData.Class - 1] && ele[(int)playerCtrl.UnitData.Element - 1];
		case DRData.EConditionType.Or:
			return cls[(int)playerCtrl.UnitData.Class - 1] || ele[(int)playerCtrl.UnitData.Element - 1];
		default:
			return false;
		}
	}

	////////////////同基板の攻撃強化と共通の部分//////////////////
	protected float GetEffectSize(DRData.EUnitSize size)
	{
		// Unknown sizes fall back to the S value, 0.75.
		switch (size)
		{
		default:
		case DRData.EUnitSize.S:
			return 0.75f;
		case DRData.EUnitSize.M:
			return 1.0f;
		case DRData.EUnitSize.L:
			return 1.5f;
		case DRData.EUnitSize.LL:
			return 2.25f;
		}
	}

	//Skill効果対象にアニメを再生する
	protected void PlaySkillTargetAnim(DRConstant.AnimType animType, bool isPlayer)
	{
		//プレイヤー
		if (isPlayer)
		{
			for (int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; i++)
			{
				//Nullチェック
				if (DRPlayerManager.Inst.RefPlayerCtrls[i] == null)
				{
					continue;
				}

				//再生
				DRPlayerManager.Inst.RefPlayerCtrls[i].AnimCtrl.PlayHighPriorityAnim(animType);
			}
		}
		//エネミー
		else
		{
			// The enemy branch casts every non-null TargetList entry to DREnemyCtrlBase before
			// reading its HP.
			for (int i = 0; i < TargetList.Count; i++)
			{
				//Nullチェック
				if (TargetList[i] == null)
				{
					continue;
				}

				//HPが0以下であったら再生しない
				DREnemyCtrlBase EnemyBase = (DREnemyCtrlBase)TargetList[i];

				if (EnemyBase.InstanceData.Hp <= 0)
				{
					continue;
				}

				//再生
				EnemyBase.AnimCtrl.PlayHighPriorityAnim(animType);
			}
		}
	}

	//条件対象のエネミーを探す
	private void SelectTarget(List<DREnemyCtrlBase> target, DRData.EConditionType ConditionType, bool[] TargetClass, bool[] TargetElement, bool CheckAppearedInfos, bool CheckEscapeInfos, bool CheckAppearedServants, bool CheckAppearedPopInfos)
	{
		// Appends to the caller's list rather than creating one, and null flag arrays add nothing.
		// Each enabled source is scanned in turn: appeared, escaped, servants, then pop.
		if (TargetClass == null || TargetElement == null)
		{
			return;
		}

		DREnemyManager enemyMng = DREnemyManager.Inst;

		// 出現済み
		if (CheckAppearedInfos)
		{
			for (int i = 0; i < enemyMng.WaveInfo.AppearedInfos.Count; i++)
			{
				if (IsSkillTarget(enemyMng.WaveInfo.AppearedInfos[i].Ctrl, ConditionType, TargetClass, TargetElement))
				{
					target.Add(enemyMng.WaveInfo.AppearedInfos[i].Ctrl);
				}
			}
		}

		// 脱出済み
		if (CheckEscapeInfos)
		{
			for (int i = 0; i < enemyMng.WaveInfo.EscapeInfos.Count; i++)
			{
				// Escape entries are controllers themselves, while the other lists hold entries
				// with a Ctrl.
				if (IsSkillTarget(enemyMng.WaveInfo.EscapeInfos[i], ConditionType, TargetClass, TargetElement))
				{
					target.Add(enemyMng.WaveInfo.EscapeInfos[i]);
				}
			}
		}

		// 眷属
		if (CheckAppearedServants)
		{
			for (int i = 0; i < enemyMng.WaveInfo.AppearedServants.Count; i++)
			{
				if (IsSkillTarget(enemyMng.WaveInfo.AppearedServants[i].Ctrl, ConditionType, TargetClass, TargetElement))
				{
					target.Add(enemyMng.WaveInfo.AppearedServants[i].Ctrl);
				}
			}
		}

		// 出現済(思念)
		if (CheckAppearedPopInfos)
		{
			for (int i = 0; i < enemyMng.WaveInfo.AppearedPopInfos.Count; i++)
			{
				if (IsSkillTarget(enemyMng.WaveInfo.AppearedPopInfos[i].Ctrl, ConditionType, TargetClass, TargetElement))
				{
					target.Add(enemyMng.WaveInfo.AppearedPopInfos[i].Ctrl);
				}
			}
		}

		return;
	}

	/// <summary>
	/// 条件を満たしたターゲットか
	/// </summary>
	private bool IsSkillTarget(DREnemyCtrlBase ctrl, DRData.EConditionType type, bool[] cls, bool[] ele)
	{
		//死亡検査
		if (ctrl == null || ctrl.IsDying)
		{
			return false;
		}

		// 配列がnull
		if (cls == null || ele == null)
		{
			return false;
		}

		// Enemies take class from their unit data but element from the controller itself.
		if (DRUtility.IsOverTargetClassLength(ctrl.EnemyUnitData.Class, cls.Length))
		{
			return false;
		}

		//Orの場合
		if (type == DRData.EConditionType.Or)
		{
			return cls[(int)ctrl.EnemyUnitData.Class - 1] || ele[(int)ctrl.Element - 1];
		}
		//Andの場合
		return cls[(int)ctrl.EnemyUnitData.Class - 1] && ele[(int)ctrl.Element - 1];
	}

	private DRConstant.AnimType GetDieAnimType(DRData.EUnitSize size = DRData.EUnitSize.S)
	{
		// Unknown sizes and the default argument both give ShotDie00.
		switch (size)
		{
		case DRData.EUnitSize.S:
			return DRConstant.AnimType.ShotDie00;
		case DRData.EUnitSize.M:
			return DRConstant.AnimType.ShotDie01;
		case DRData.EUnitSize.L:
			return DRConstant.AnimType.ShotDie02;
		case DRData.EUnitSize.LL:
			return DRConstant.AnimType.ShotDie03;
		default:
			return DRConstant.AnimType.ShotDie00;
		}
	}

	//当たりエフェクトの作成
	private void CreateHitEffect(GameObject effect, Transform parent, Color color, float size)
	{
		// The effect is placed in 3D at the parent's position with the enemy-side tilt and is
		// scheduled for destruction 3 seconds later.
		GameObject work = Create(DrawPlace.Draw3D, effect, parent, Side.Enemy);

		if (work != null)
		{
			Destroy(work, 3);
		}
		if (work == null)
		{
			return;
		}

		//パーティクルの色とサイズを変更する
		ParticleSystem[] particleSystems = work.GetComponentsInChildren<ParticleSystem>();
		// Every child particle system takes the colour, and its start size is scaled; a size of
		// 1.0 leaves it unchanged.
		foreach (ParticleSystem particle in particleSystems)
		{
			particle.startColor = color;
			particle.startSize = particle.startSize * size;
		}
	}

	//エフェクト作成
	protected GameObject Create(DrawPlace place, GameObject effect, Transform posTrans, Side side)
	{
		GameObject work = null;
		// Player effects tilt 40 degrees on X and enemy effects the inverse of the enemy
		// rotation's X angle, for example 360 - 30 = 330 for a 30-degree enemy tilt; None applies
		// no rotation.
		float rotX = (side == Side.Player) ? 40.0f : ((side == Side.Enemy) ? (360.0f - DRConstant.EnemyRotation.eulerAngles.x) : 0.0f);

		switch (place)
		{
		case DrawPlace.Draw2DDefault:
			// The 2D layers place the effect at the target's screen position, computed from the 3D
			// camera.
			work = DRUtility.Instantiate(effect, DRBattleUtility.Inst.RefTemp2DDefaultObj.transform);
			work.transform.localPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, posTrans.position);
			if (side != Side.None)
			{
				work.transform.localRotation = Quaternion.Euler(rotX, 0.0f, 0.0f);
			}
			break;
		case DrawPlace.Draw2DMiddle:
			work = DRUtility.Instantiate(effect, DRBattleUtility.Inst.RefTemp2DMiddleObj.transform);
			work.transform.localPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, posTrans.position);
			if (side != Side.None)
			{
				work.transform.localRotation = Quaternion.Euler(rotX, 0.0f, 0.0f);
			}
			break;
		case DrawPlace.Draw2DForeground:
			work = DRUtility.Instantiate(effect, DRBattleUtility.Inst.RefTemp2DForegroundObj.transform);
			work.transform.localPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, posTrans.position);
			if (side != Side.None)
			{
				work.transform.localRotation = Quaternion.Euler(rotX, 0.0f, 0.0f);
			}
			break;
		case DrawPlace.Draw3D:
			// Draw3D parents to the shared skill parent and keeps the world position; DrawUser3D
			// parents to the target so the effect moves with it.
			work = DRUtility.Instantiate(effect, DRPlayerManager.Inst.RefSkill3DParent.transform);
			work.transform.position = posTrans.position;
			if (side != Side.None)
			{
				work.transform.localRotation = Quaternion.Euler(rotX, 0.0f, 0.0f);
			}
			break;
		case DrawPlace.DrawUser3D:
			work = DRUtility.Instantiate(effect, posTrans);
			work.transform.position = posTrans.position;
			if (side != Side.None)
			{
				work.transform.localRotation = Quaternion.Euler(rotX, 0.0f, 0.0f);
			}
			break;
		}

		// A DrawPlace with no case leaves work null, which CreateHitEffect checks.
		return work;
	}
}
