/*
 * Runs a player skill that lowers enemies' defense for a time and also deals damage proportional
 * to their current HP, as a timed state machine in Update. Setting builds two independent target
 * lists from appeared, escaping, servant and pop enemies, each with its own flags and condition.
 * It then plays the user's motion and voice and passes TargetList to ChainSkillCtrl. In the
 * receive step, TargetList gets effects, a defense-down icon through DRDefenseDownSkillManager and
 * a crying face. DamageTargetList takes the HP-rate damage with a camera shake and hit effects.
 * Camera shake is advanced on every frame after the state machine, and the object destroys itself
 * once any chain has finished.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRPlayerSkillEnemyDefenseDown : DRPlayerSkillBase
{
	public DRData.DRDataActiveSkillActionPlayerReducedDefenseHalf SkillDefenseDownData { get; protected set; }

	/// <summary>
	/// This is filled separately from TargetList, so an enemy can be in both lists, one of them, or
	/// neither.
	/// </summary>
	private List<DRCharacterCtrlBase> DamageTargetList = new List<DRCharacterCtrlBase>();

	void Update()
	{
		// ActTime restarts at each state change, so each WaitTime counts from the start of its own
		// state.
		ActTime += Time.deltaTime;

		switch (State)
		{
			case 0:
				if (ActTime >= WaitTime)
				{
					CreateSendEffect();
					SetWaitTime(WaitType.InReceiveEffect);
					ActTime = 0.0f; State++;
				}
				break;
			case 1:
				if (ActTime >= WaitTime)
				{
					CreateReceiveEffect();
					// Defense-down icons and HP damage are applied in the same frame, before any
					// wait begins.
					TakeRateDamage();
					// 発動時に次スキルがある場合は
					if (ChainSkillCtrl != null && !ChainSkillCtrl.IsNoSkillChain())
					{
						// With chained skills, a fixed 1.2 s passes before state 2 calls
						// CheckSkillChain.
						WaitTime = 1.2f;
						ActTime = 0.0f; State++;
					}
					// 発動時に次スキルがない場合は
					else
					{
						SetWaitTime(WaitType.SkillEnd);
						// State 2 is skipped. Without a chain the skill ends 0.5 + 1.0 + 1.0 = 2.5
						// s after Setting.
						ActTime = 0.0f; State = 3;
					}
				}
				break;
			case 2:
				if (ActTime >= WaitTime)
				{
					// A WaitTime of 0 lets state 3 destroy the object on the first frame no chain
					// is running.
					WaitTime = 0.0f;
					if (ChainSkillCtrl != null)
					{
						ChainSkillCtrl.CheckSkillChain();
					}
					ActTime = 0.0f; State++;
				}
				break;
			case 3:
                // スキルチェインも終了していることを確認してスキルの終了を待機する
                if (ChainSkillCtrl != null && ChainSkillCtrl.CheckRunningChainSkill()) { break; }
				if (ActTime >= WaitTime)
				{
					// スキル終了
					Destroy(gameObject);
				}
				break;
		}

		// This runs every frame, including the frame that calls Destroy, because Unity destroys
		// the object only after the current update.
		UpdateCamaraShake();
	}

	private void SelectTarget()
	{
		// Both lists are rebuilt from scratch.
		TargetList = new List<DRCharacterCtrlBase>();
		DamageTargetList = new List<DRCharacterCtrlBase>();

		DREnemyManager manager = DREnemyManager.Inst;
		bool[] cls, ele, dcls, dele;

		if (SkillDefenseDownData == null)
		{
			// Without skill data both lists use all-true flags: 15 class slots and 6 element
			// slots.
			cls = new bool[] { true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };
			ele = new bool[] { true, true, true, true, true, true };
			dcls = new bool[] { true, true, true, true, true, true, true, true, true, true, true, true, true, true, true };
			dele = new bool[] { true, true, true, true, true, true };
		}
		else
		{
			cls = SkillDefenseDownData.TargetClassFlags;
			ele = SkillDefenseDownData.TargetElementFlags;
			dcls = SkillDefenseDownData.DamageTargetClassFlags;
			dele = SkillDefenseDownData.DamageTargetElementFlags;
		}

		// 雑魚.
		for (int i = 0; i < manager.WaveInfo.AppearedInfos.Count; ++i)
		{
			// Each enemy is tested twice: with ConditionType for the defense-down list and with
			// DamageConditionType for the damage list.
			if (IsSkillTarget(manager.WaveInfo.AppearedInfos[i].Ctrl, SkillDefenseDownData.ConditionType, cls, ele))
			{
				TargetList.Add(manager.WaveInfo.AppearedInfos[i].Ctrl);
			}

			if (IsSkillTarget(manager.WaveInfo.AppearedInfos[i].Ctrl, SkillDefenseDownData.DamageConditionType, dcls, dele))
			{
				DamageTargetList.Add(manager.WaveInfo.AppearedInfos[i].Ctrl);
			}
		}

		// 逃げている雑魚.
		for (int i = 0; i < manager.WaveInfo.EscapeInfos.Count; ++i)
		{
			// EscapeInfos holds controllers directly, while the other groups hold entries with a
			// Ctrl field.
			if (IsSkillTarget(manager.WaveInfo.EscapeInfos[i], SkillDefenseDownData.ConditionType, cls, ele))
			{
				TargetList.Add(manager.WaveInfo.EscapeInfos[i]);
			}

			if (IsSkillTarget(manager.WaveInfo.EscapeInfos[i], SkillDefenseDownData.DamageConditionType, dcls, dele))
			{
				DamageTargetList.Add(manager.WaveInfo.EscapeInfos[i]);
			}
		}

		// 召喚ユニット(黒カエル).
		for (int i = 0; i < manager.WaveInfo.AppearedServants.Count; ++i)
		{
			if (IsSkillTarget(manager.WaveInfo.AppearedServants[i].Ctrl, SkillDefenseDownData.ConditionType, cls, ele))
			{
				TargetList.Add(manager.WaveInfo.AppearedServants[i].Ctrl);
			}

			if (IsSkillTarget(manager.WaveInfo.AppearedServants[i].Ctrl, SkillDefenseDownData.DamageConditionType, dcls, dele))
			{
				DamageTargetList.Add(manager.WaveInfo.AppearedServants[i].Ctrl);
			}
		}

		// ポップ.
		for (int i = 0; i < manager.WaveInfo.AppearedPopInfos.Count; ++i)
		{
			if (IsSkillTarget(manager.WaveInfo.AppearedPopInfos[i].Ctrl, SkillDefenseDownData.ConditionType, cls, ele))
			{
				TargetList.Add(manager.WaveInfo.AppearedPopInfos[i].Ctrl);
			}

			if (IsSkillTarget(manager.WaveInfo.AppearedPopInfos[i].Ctrl, SkillDefenseDownData.DamageConditionType, dcls, dele))
			{
				DamageTargetList.Add(manager.WaveInfo.AppearedPopInfos[i].Ctrl);
			}
		}
	}

	private bool IsSkillTarget(DREnemyCtrlBase ctrl, DRData.EConditionType type, bool[] cls, bool[] ele)
	{
		// Unlike the barrier-break skill, this test has no barrier requirement; being present and
		// not dying is enough.
		if (ctrl == null || ctrl.IsDying) { return false; }

		if (cls == null || ele == null) { return false; }
		if (DRUtility.IsOverTargetClassLength(ctrl.EnemyUnitData.Class, cls.Length)) { return false; }

		// Or accepts either flag, And needs both. For example, a matching class with an unmatched
		// element passes only Or.
		if (type == DRData.EConditionType.Or)
		{
			return cls[(int)ctrl.EnemyUnitData.Class - 1] || ele[(int)ctrl.Element - 1];
		}
		else
		{
			return cls[(int)ctrl.EnemyUnitData.Class - 1] && ele[(int)ctrl.Element - 1];
		}
	}

	private void PlayAnimation()
	{
		// Support applies only when there is no skill data; an unlisted Motion becomes Attack
		// through the default label.
		DRConstant.AnimType type = DRConstant.AnimType.SkillActionSupport;
		if (SkillDefenseDownData != null)
		{
			switch (SkillDefenseDownData.Motion)
			{
				case DRData.ESkillMotion.Attack: default: type = DRConstant.AnimType.SkillActionAttack; break;
				case DRData.ESkillMotion.Support: type = DRConstant.AnimType.SkillActionSupport; break;
				case DRData.ESkillMotion.Shot: type = DRConstant.AnimType.SkillActionShotChange; break;
				case DRData.ESkillMotion.Summon: type = DRConstant.AnimType.SkillActionSummon; break;
			}
		}

		// ユーザー.
		PlaySkillUserAnim(type, true);
		if (IsSkipSkillAttackVoice) { return; }

		SysGame.Sound.PlayVoicePlayer(
            DRData.EVoiceType.SkillAttack,
            "VO_Ply_Skill",
            SkillUser.Model,
            SkillUser.UnitData
        );
	}

	/// <summary>
	/// 送信側のエフェクトを生成
	/// </summary>
	private void CreateSendEffect()
	{
		DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetSkillEffect(
			IsCritical ?
			DRObjectRecycleManager.SkillEffectID.EnemyDefenseDownSendCritical :
			DRObjectRecycleManager.SkillEffectID.EnemyDefenseDownSendNormal);
		effect.Setup(
			DRTime.Group.PlayerUnit,
			SkillUser.MyTransform,
			SkillUser.MyTransform.position,
			DRConstant.PlayerSkillEffectRotation);
		effect.Play();

		// The sound is attached to the send effect's object.
		SysGame.Sound.PlaySE("SE_Btl_Skill_EnemyDefDown", effect.Effect);
	}

	/// <summary>
	/// 受け手側のエフェクトを生成
	/// </summary>
	private void CreateReceiveEffect()
	{
		// This sound plays once per cast, even when TargetList is empty.
		SysGame.Sound.PlaySE("SE_Btl_Skill_EnemyDefDown_FX");

		DRObjectRecycleManager manager = DRObjectRecycleManager.Inst;
		for (int i = 0; i < TargetList.Count; ++i)
		{
			DREnemyCtrlBase ctrl = (DREnemyCtrlBase)TargetList[i];
			DRRecycleEffect effect = manager.GetSkillEffect(DRObjectRecycleManager.SkillEffectID.EnemyDefenseDownReceive);
			effect.Setup(
				DRTime.Group.PlayerUnit,
				ctrl.MyTransform,
				ctrl.MyTransform.position,
				DRConstant.PlayerSkillEffectRotation);
			// Particle start size is scaled by the enemy's size class through the base
			// GetEffectSize.
			effect.SetParticleStartSize(GetEffectSize(ctrl.EnemyUnitData.Size));
			effect.Play();

			// The icon lasts NumSeconds, or 5.0 s when there is no skill data, and carries the
			// ReducedMagnification.
			DRDefenseDownSkillManager.Inst.CreateIcon(
				ctrl,
				SkillDefenseDownData == null ? 5.0f : SkillDefenseDownData.NumSeconds,
				SkillDefenseDownData.ReducedMagnification);

			TargetList[i].FacialAnimCtrl.PlayHighPriorityAnim(DRConstant.FacialAnimType.Cry, 1.0f);
		}
	}

	private void TakeRateDamage()
	{
		// エフェクト
		CameraShakeType type = CameraShakeType.L;

		// A large shake lasting 0.3 is started once per cast, even when DamageTargetList is empty.
		StartCameraShake(type, 0.3f, 0.0f);

		// The hit prefab is loaded once per call and reused for every damage target.
		GameObject eff = (GameObject)Resources.Load("Effect/04_bullet/eff_04_000_hit_xx_01");
		// Hits are tinted with the skill user's element colour.
		Color color = DRUtility.AttributeToColor(SkillUser.UnitData.Element);
		for (int i = 0; i < DamageTargetList.Count; ++i)
		{
			DREnemyCtrlBase ctrl = (DREnemyCtrlBase)DamageTargetList[i];
			// Null entries are skipped.
			if (ctrl == null) { continue; }
			// ダメージスキルで仮にＨＰ最大値１以下の相手を倒すとバグが起きて落ちる可能性があります
			if (ctrl.InstanceData.Hp <= 0) { continue; }
			CreateHitEffect(eff, DamageTargetList[i].MyTransform, color, 1.0f);

			// ダメージを与える.
			int damage = Mathf.CeilToInt(ctrl.InstanceData.Hp - (ctrl.InstanceData.Hp * (1.0f - SkillDefenseDownData.DamageFactor)));
			// The death animation follows the enemy's size in case this damage kills it.
			ctrl.TakeDamageSkill(damage, IsBattleItemSkill, GetDieAnimType(ctrl.EnemyUnitData.Size));
			// The damage reaction plays at the highest priority so it shows over the enemy's
			// current animation.
			DamageTargetList[i].AnimCtrl.PlayMostPriorityAnim(DRConstant.AnimType.SkillInfluenceDamage, true);
		}
	}

	/// <summary>
	/// S, M, L and LL map to ShotDie00 to 03; any other size falls back to ShotDie00, the same as
	/// S.
	/// </summary>
	private DRConstant.AnimType GetDieAnimType(DRData.EUnitSize size = DRData.EUnitSize.S)
	{
		switch (size)
		{
			case DRData.EUnitSize.S: return DRConstant.AnimType.ShotDie00;
			case DRData.EUnitSize.M: return DRConstant.AnimType.ShotDie01;
			case DRData.EUnitSize.L: return DRConstant.AnimType.ShotDie02;
			case DRData.EUnitSize.LL: return DRConstant.AnimType.ShotDie03;
		}

		return DRConstant.AnimType.ShotDie00;
	}

	/// <summary>
	/// 各フェーズの待機時間設定
	/// </summary>
	/// <param name="type"></param>
	private void SetWaitTime(WaitType type)
	{
		switch (type)
		{
			// Both branches of each ternary are equal, so IsCritical only picks the send effect.
			case WaitType.InSendEffect: WaitTime = IsCritical ? 0.5f : 0.5f; break;
			case WaitType.InReceiveEffect: WaitTime = IsCritical ? 1.0f : 1.0f; break;
			case WaitType.SkillEnd: WaitTime = IsCritical ? 1.0f : 1.0f; break;
		}
	}

	private void CreateHitEffect(GameObject effect, Transform parent, Color color, float size)
	{
		GameObject hitEffectObj = Create(DrawPlace.Draw3D, effect, parent, Side.Enemy);
		if (hitEffectObj != null)
		{
			// The hit object is destroyed 3 s after creation; if Create returns null there is
			// nothing to tint.
			Destroy(hitEffectObj, 3.0f);
		}
		if (hitEffectObj == null) { return; }
		ParticleSystem[] particles = hitEffectObj.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem particle in particles)
		{
			// Every child particle system is tinted and has its start size multiplied; the 1.0
			// passed by TakeRateDamage leaves the size unchanged.
			particle.startColor = color;
			particle.startSize = particle.startSize * size;
		}
	}

	public override void Setting(
		DRData.DRDataActiveSkillActionPlayer skill,
		DRCharacterCtrlBase user,
		bool isCritical,
		bool isBattleItemSkill,
		bool isSkipSkillAttackVoice)
	{
		// 各種情報を基底にセットアップ
		base.Setting(skill, user, isCritical, isBattleItemSkill, isSkipSkillAttackVoice);
		// スキルデータを取得
		SkillDefenseDownData = skill as DRData.DRDataActiveSkillActionPlayerReducedDefenseHalf;
		// 対象を取得
		SelectTarget();
		// アニメーション再生
		PlayAnimation();
		// 各フェーズの待機時性設定
		SetWaitTime(WaitType.InSendEffect);

		// This needs TargetList, so it runs after SelectTarget; DamageTargetList is not passed to
		// the chain.
		ChainSkillCtrl.Initialize(SkillUser, SkillDefenseDownData.ActiveSkillList, TargetList, isBattleItemSkill);
	}

	private enum WaitType
	{
		InSendEffect,
		InReceiveEffect,
		SkillEnd,
	}
}
