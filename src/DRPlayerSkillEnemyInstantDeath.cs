/*
 * Runs a player skill that instantly kills enemies chosen by class and element flags whose HP rate
 * is at or below a threshold. Setting casts the skill data, picks the targets once, plays the
 * user's animation, arms the first wait and passes the same target list to the chain-skill
 * controller. Update then drives a timer-based state machine: send effect, hit effects plus kills,
 * an optional pause before a chained skill is checked, and a final wait that ends by destroying
 * the object. TargetList is filled only in SelectTarget and is read by the effect and kill steps
 * later, so enemies that appear after Setting are never affected.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 敵瞬殺のプレイヤースキル
/// </summary>
public class DRPlayerSkillEnemyInstantDeath : DRPlayerSkillBase
{
	public DRPlayerSkillEnemyInstantDeath()
		: base()
	{
	}

	/// <summary>スキルラベルに記載されている敵瞬殺のプレイヤースキル</summary>
	public DRData.DRDataActiveSkillActionPlayerInstantDeath InstantDeathSkillData { get; protected set; }

	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		// ActTime is reset to zero on every state change, so each WaitTime is measured from the
		// previous step rather than from the start of the skill.
		ActTime += Time.deltaTime;

		switch (State)
		{
			// State 0 waits out the InSendEffect delay armed in Setting, shows the send effect and
			// arms the receive delay.
			case 0:
				if (ActTime >= WaitTime)
				{
					CreateSendEffect();

					SetWaitTime(WaitType.InReceiveEffect);

					ActTime = 0.0f;

					++State;
				}

				break;

			// State 1 plays the hit effects and kills the targets together. With no chain to run
			// it jumps straight to state 3 with the SkillEnd wait; otherwise it waits 1.2 s in
			// state 2 first.
			case 1:
				if (ActTime >= WaitTime)
				{
					CreateReceiveEffect();

					InstantDeath();

					if (ChainSkillCtrl == null || ChainSkillCtrl.IsNoSkillChain() == true)
					{
						SetWaitTime(WaitType.SkillEnd);

						ActTime = 0.0f;

						State = 3;
					}
					else
					{
						WaitTime = 1.2f;

						ActTime = 0.0f;

						++State;
					}
				}

				break;

			case 2:
				// WaitTime is set to 0 so that state 3 can destroy the object as soon as the
				// chained skill is no longer running.
				if (ActTime >= WaitTime)
				{
					WaitTime = 0.0f;

					if (ChainSkillCtrl != null)
					{
						ChainSkillCtrl.CheckSkillChain();
					}

					ActTime = 0.0f;

					++State;
				}

				break;

			case 3:
				// This early return also skips the camera shake update below for every frame in
				// which a chained skill is still running.
				if (ChainSkillCtrl != null && ChainSkillCtrl.CheckRunningChainSkill() == true)
				{
					return;
				}

				if (ActTime >= WaitTime)
				{
					Destroy(gameObject);
				}

				break;
		}

		// Reached each frame that does not return early, including the frame in which Destroy is
		// called.
		UpdateCamaraShake();
	}

	/// <summary>
	/// ターゲットを選出
	/// </summary>
	private void SelectTarget()
	{
		// A new list is built on each call, so targets never carry over between selections.
		TargetList = new List<DRCharacterCtrlBase>();

		DREnemyManager enemyManager = DREnemyManager.Inst;

		bool[] classFlags;

		bool[] elementFlags;

		// Without skill data every flag is on: 15 class flags and 6 element flags.
		if (InstantDeathSkillData == null)
		{
			classFlags = new bool[] { true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };

			elementFlags = new bool[] { true, true, true, true, true, true };
		}
		else
		{
			classFlags = InstantDeathSkillData.TargetClassFlags;

			elementFlags = InstantDeathSkillData.TargetElementFlags;
		}
		// Lesser enemies, servants and pop enemies are scanned in that order, which also sets the
		// order of TargetList. The HP test is inclusive: with a threshold of 0.3, an enemy at an
		// HP rate of exactly 0.3 is selected.
		for (var i = 0; i < enemyManager.WaveInfo.AppearedLesserInfos.Count; ++i)
		{
			var enemy = enemyManager.WaveInfo.AppearedLesserInfos[i].Ctrl;

			if (IsSkillTarget(enemy, InstantDeathSkillData.ConditionType, classFlags, elementFlags) && enemy.HpRate <= InstantDeathSkillData.HpThreshold)
			{
				TargetList.Add(enemy);
			}
		}

		for (var i = 0; i < enemyManager.WaveInfo.AppearedServants.Count; ++i)
		{
			var enemy = enemyManager.WaveInfo.AppearedServants[i].Ctrl;

			if (IsSkillTarget(enemy, InstantDeathSkillData.ConditionType, classFlags, elementFlags) && enemy.HpRate <= InstantDeathSkillData.HpThreshold)
			{
				TargetList.Add(enemy);
			}
		}

		for (var i = 0; i < enemyManager.WaveInfo.AppearedPopInfos.Count; ++i)
		{
			var enemy = enemyManager.WaveInfo.AppearedPopInfos[i].Ctrl;

			if (IsSkillTarget(enemy, InstantDeathSkillData.ConditionType, classFlags, elementFlags) && enemy.HpRate <= InstantDeathSkillData.HpThreshold)
			{
				TargetList.Add(enemy);
			}
		}
	}

	/// <summary>
	/// ターゲット判定
	/// </summary>
	/// <returns></returns>
	/// <param name="ctrl">検索対象の敵コントローラー</param>
	/// <param name="type">条件タイプ</param>
	/// <param name="cls">"クラス"に対する検索対象のフラグ</param>
	/// <param name="ele">"属性"に対する検索対象のフラグ</param>
	private bool IsSkillTarget(DREnemyCtrlBase ctrl, DRData.EConditionType type, bool[] cls, bool[] ele)
	{
		// Null and dying enemies are rejected before the flags are read.
		if (ctrl == null || ctrl.IsDying == true)
		{
			return false;
		}

		// 例外処理：クラスと属性に検索対象のフラグがない場合は、検索しない
		if (cls == null || ele == null)
		{
			return false;
		}

		// 例外処理：クラスが検索対象のフラグ配列要素を超えたクラスをもつ場合は、検索しない
		if (DRUtility.IsOverTargetClassLength(ctrl.EnemyUnitData.Class, cls.Length) == true)
		{
			return false;
		}

		// "OR"の場合
		if (type == DRData.EConditionType.Or)
		{
			// Class and element values are 1-based: an enemy of class 3 and element 2 reads cls[2]
			// and ele[1]. For OR, one matching flag is enough.
			return cls[(int)ctrl.EnemyUnitData.Class - 1] == true || ele[(int)ctrl.Element - 1] == true;
		}

		// "AND"の場合 条件タイプのLuneスキル名には明文化されていないが、"AND"として扱う。
		return cls[(int)ctrl.EnemyUnitData.Class - 1] == true && ele[(int)ctrl.Element - 1] == true;
	}

	/// <summary>
	/// スキル使用時のアニメーションを再生
	/// </summary>
	private void PlayAnimation()
	{
		// Support is used only when there is no skill data; with data, any motion not listed falls
		// through to the Attack animation.
		var animType = DRConstant.AnimType.SkillActionSupport;

		if (InstantDeathSkillData != null)
		{
			switch (InstantDeathSkillData.Motion)
			{
				case DRData.ESkillMotion.Attack:
				default:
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
		}
		PlaySkillUserAnim(animType, true);

		// When the voice is skipped, the animation above still plays.
		if (IsSkipSkillAttackVoice == true)
		{
			return;
		}

		SysGame.Sound.PlayVoicePlayer(DRData.EVoiceType.SkillAttack, "VO_Ply_Skill", SkillUser.Model, SkillUser.UnitData);
	}

	/// <summary>
	/// 送信エフェクトを作成
	/// </summary>
	private void CreateSendEffect()
	{
		// スキル発動エフェクト
		var recycleEffect = DRObjectRecycleManager.Inst.GetSkillEffect(IsCritical == true ? DRObjectRecycleManager.SkillEffectID.EnemySkillCancelSendCritical : DRObjectRecycleManager.SkillEffectID.EnemySkillCancelSendNormal);
		// The send effect is placed at the skill user's position, and the sound below is attached
		// to that effect.
		recycleEffect.Setup(DRTime.Group.PlayerUnit, SkillUser.MyTransform, SkillUser.MyTransform.position, DRConstant.PlayerSkillEffectRotation);
		recycleEffect.Play(false);

		SysGame.Sound.PlaySE("SE_Btl_Skill_EnemyDefDown", recycleEffect.Effect);
	}

	/// <summary>
	/// 受信側エフェクトを作成
	/// </summary>
	private void CreateReceiveEffect()
	{
		// スキルヒットエフェクト
		SysGame.Sound.PlaySE("SE_Btl_Skill_EnemyDefDown_FX");

		var manager = DRObjectRecycleManager.Inst;

		// Each target gets its own receive effect scaled by its unit size, plus a high-priority
		// cry facial animation.
		for (var i = 0; i < TargetList.Count; i++)
		{
			var enemy = TargetList[i] as DREnemyCtrlBase;

			var recycleEffect = manager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.EnemyDefenseDownReceive);
			recycleEffect.Setup(DRTime.Group.PlayerUnit, enemy.MyTransform, enemy.MyTransform.position, DRConstant.PlayerSkillEffectRotation);

			recycleEffect.SetParticleStartSize(GetEffectSize(enemy.EnemyUnitData.Size));

			recycleEffect.Play(false);

			TargetList[i].FacialAnimCtrl.PlayHighPriorityAnim(DRConstant.FacialAnimType.Cry, 1.0f);
		}
	}

	/// <summary>
	/// 即死させる
	/// </summary>
	private void InstantDeath()
	{
		// One L-type camera shake covers all the kills; Update keeps it running through
		// UpdateCamaraShake.
		DRSkillBase.CameraShakeType cameraShakeType = DRSkillBase.CameraShakeType.L;

		StartCameraShake(cameraShakeType, 0.3f, 0.0f);

		for (var i = 0; i < TargetList.Count; i++)
		{
			var enemy = TargetList[i] as DREnemyCtrlBase;
			// Larger enemies get a different death animation through GetDieAnimType.
			enemy.InstantDeath(GetDieAnimType(enemy.EnemyUnitData.Size));
		}
	}

	/// <summary>
	/// 敵サイズ毎の死亡アニメーション種類を返す
	/// </summary>
	/// <returns>死亡アニメーション種類</returns>
	/// <param name="size">敵サイズ</param>
	private DRConstant.AnimType GetDieAnimType(DRData.EUnitSize size = DRData.EUnitSize.S)
	{
		// Maps S, M, L and LL to ShotDie00 through ShotDie03; any other size also returns
		// ShotDie00.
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

	/// <summary>
	/// ウエイトタイムを設定
	/// </summary>
	/// <param name="type">ウエイトタイムの区分</param>
	private void SetWaitTime(WaitType type)
	{
		// Both branches of each ternary give the same value, so a critical use waits 0.5 s, 1.0 s
		// and 1.0 s just like a normal one.
		switch (type)
		{
			case WaitType.InSendEffect:
				WaitTime = IsCritical == true ? 0.5f : 0.5f;
				break;
			case WaitType.InReceiveEffect:
				WaitTime = IsCritical == true ? 1.0f : 1.0f;
				break;
			case WaitType.SkillEnd:
				WaitTime = IsCritical == true ? 1.0f : 1.0f;
				break;
		}
	}

	/// <summary>
	/// ヒットエフェクトを作成
	/// </summary>
	/// <param name="effect">エフェクトのプレハブ</param>
	/// <param name="parent">親（受信対象の敵の位置）</param>
	private void CreateHitEffect(GameObject effect, Transform parent, Color color, float size)
	{
		// If Create returns null, nothing is tinted and nothing is scheduled for destruction.
		var effectGameObject = Create(DrawPlace.Draw3D, effect, parent, Side.Enemy);

		if (effectGameObject == null)
		{
			return;
		}

		// The created object is destroyed after 3 s no matter how long its particles run.
		Destroy(effectGameObject, 3.0f);

		var particleSystems = effectGameObject.GetComponentsInChildren<ParticleSystem>();

		foreach (var particleSystem in particleSystems)
		{
			particleSystem.startColor = color;
			// The size multiplies each particle system's existing start size, so a size of 2
			// doubles it.
			particleSystem.startSize = particleSystem.startSize * size;
		}
	}

	public override void Setting(DRData.DRDataActiveSkillActionPlayer skill, DRCharacterCtrlBase user, bool isCritical, bool isBattleItemSkill, bool isSkipSkillAttackVoice)
	{
		base.Setting(skill, user, isCritical, isBattleItemSkill, isSkipSkillAttackVoice);

		// The cast has to come before SelectTarget and PlayAnimation, because both read
		// InstantDeathSkillData.
		InstantDeathSkillData = skill as DRData.DRDataActiveSkillActionPlayerInstantDeath;

		SelectTarget();

		PlayAnimation();

		SetWaitTime(WaitType.InSendEffect);

		// Initialize receives the list that SelectTarget just built, so the chained skill works on
		// the same enemies.
		ChainSkillCtrl.Initialize(SkillUser, InstantDeathSkillData.ActiveSkillList, TargetList, isBattleItemSkill, false);
	}

	/// <summary>
	/// ウエイトタイムの区分
	/// </summary>
	private enum WaitType : int
	{
		InSendEffect,
		InReceiveEffect,
		SkillEnd,
	}
}
