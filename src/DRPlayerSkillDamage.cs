/*
 * Runs one player damage skill from setup to self-destruction. Setting either prepares a summon
 * skill at once or starts EffectSetting, which builds hidden per-cell effects grouped into delay
 * tiers, picks targets and plays the user animation. Update then steps ActTime, WaitTime and State
 * through five stages: wait, reveal the tiers through CreateDelayEffect, apply damage with a
 * camera shake, optionally check a skill chain, and destroy this object once any chain has
 * finished. While a summon skill is auto-playing, Update stays idle until GodSummonDemoEnd either
 * destroys the object or resumes the machine at the chain check. IsCreateEffect is the handshake
 * between Update and the reveal coroutine, and OnDestroy removes every effect object still held in
 * the tier lists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// プレイヤーダメージスキル.
/// </summary>
public class DRPlayerSkillDamage : DRPlayerSkillBase
{
	/// <summary>
	/// Compared with a strict greater-than against accumulated deltaTime, so a value of 0 reveals
	/// the next tier on every frame whose deltaTime is positive.
	/// </summary>
	private const float DelayEffectTime = 0.0f;											// 遅延表示用生成待ち.

	/// <summary>
	/// Number of delay tiers; an effective level n is stored in tier n-1, so levels must lie
	/// between 1 and this count, and 0 means no effect.
	/// </summary>
	private const int DelayListCount = 15;												// 遅延表示リスト作成用.

	/// <summary>
	/// Outer index is the delay tier and inner lists hold damage effects created inactive, revealed
	/// together by CreateDelayEffect.
	/// </summary>
	private List<List<GameObject>> 	DelayDamageEffectObjList;							// 遅延生成エフェクト保持用.
	/// <summary>
	/// Kept parallel to the damage list: the same tier and inner index hold the effect for the same
	/// grid cell, and CreateDelayEffect indexes both lists with one counter.
	/// </summary>
	private List<List<GameObject>> 	DelayAttributeEffectObjList;						// 属性エフェクト保持用.
	/// <summary>
	/// Update sets this before starting CreateDelayEffect and the coroutine clears it after the
	/// last tier; state 1 waits on it.
	/// </summary>
	private bool IsCreateEffect = false;												// エフェクト生成中フラグ.

	/// <summary>
	/// Snapshot taken in SelectTarget; only the non-summon damage branch hits these shots.
	/// </summary>
	protected List<DREnemySpecialShot> TargetSpecialShotList;
	/// <summary>
	/// Filled in SelectTarget and damaged through AddDamageToBarrier in both damage branches.
	/// </summary>
	protected List<DREnemyBarrierManager.BarrierObject> TargetBarrierList;				// ダメージバリア対象リスト.

	/// <summary>
	/// ダメージスキルのデータプロパティ.
	/// </summary>
	public DRData.DRDataActiveSkillActionPlayerDamage SkillDamageData { get; protected set; }

	// セットアップ中フラグ.
	private bool IsSetup = false;

	// 自動召喚専用の自動再生フラグ.
	private bool IsSummonAutoPlay = false;

	/// <summary>
	/// 更新.
	/// </summary>
	void Update()
	{
		// While the summon demo auto-plays, nothing advances here; GodSummonDemoEnd clears the
		// flag to resume. Setting must have run first, since SkillDamageData is read here.
		if (SkillDamageData.IsSummon && IsSummonAutoPlay)
		{
			return;
		}

		// For non-summon skills this turns true only at the end of EffectSetting, so no time
		// accumulates until the effects are built.
		if (!IsSetup) 
		{
			return;
		}

		ActTime += Time.deltaTime;

		switch (State)
		{
			case 0:				// エフェクト生成待ち.
				// WaitTime is 0.8 here, set by SetWaitTime(InSkillEffect) at the end of setup.
				if (ActTime >= WaitTime)
				{
					// エフェクト生成フラグを有効にしてコルーチンを開始.
					IsCreateEffect = true;
					StartCoroutine(CreateDelayEffect());
					++State;
				}
				break;
			case 1:				// エフェクト生成完了待ち.
				if (!IsCreateEffect)
				{
					// Damage lands 0.4 seconds after the last tier is revealed.
					SetWaitTime(WaitType.InDamageEffect);
					ActTime = 0.0f;
					++State;
				}
				break;
			case 2:				// ダメージエフェクト生成.
				if (ActTime >= WaitTime)
				{
					// 敵の小さな震動.
					DRSkillBase.CameraShakeType type = DRSkillBase.CameraShakeType.S;		// 震度：小.
					// Above 100 the hundreds digit chooses the shake strength, e.g. EffectID 205
					// gives 205/100 = 2 cast to CameraShakeType; 100 or less keeps S.
					if (SkillDamageData.EffectID > 100)
					{
						type = (DRSkillBase.CameraShakeType)(SkillDamageData.EffectID / 100);
					}
					StartCameraShake(type, 0.3f);

					CreateDamageEffect();
					// 連撃数の増加.
					DRHitComboManager.Inst.AddDamageSkillCombo();

					// The 0.6 is used by state 4 when there is no chain; the chain branch
					// overwrites it below.
					SetWaitTime(WaitType.SkillEnd);
					
					// スキルチェイン親のアクイベ制御.
					if (ChainSkillCtrl == null || ChainSkillCtrl.IsNoSkillChain())
					{
						ActTime = 0.0f;
						// With no chain the check stage is skipped and state 4 waits the 0.6
						// seconds set above.
						State = 4;
					}
					else 
					{
						ActTime = 0.0f;
						++State;
						// The chain branch waits 0.5 seconds for summon skills and 1.0 otherwise
						// before the chain check.
						WaitTime = SkillDamageData.IsSummon ? 0.5f : 1.0f;
					}
				}
				break;
			case 3:				// スキルチェインチェック.
				if (ActTime >= WaitTime)
				{
					ActTime = 0.0f;
					// With WaitTime zeroed, state 4 destroys the object on the first frame no
					// chain skill is running.
					WaitTime = 0.0f;
					if (ChainSkillCtrl != null)
					{
						ChainSkillCtrl.CheckSkillChain();	// スキルチェインの発生判定.
					}
					// スキルチェイン発生がなければここから進まないのでアクイベは開始しない.
					++State;
				}
				break;
			case 4:				// アクイベ完了待ち.
				// Returning here also skips UpdateCamaraShake for that frame.
				if (ChainSkillCtrl != null && ChainSkillCtrl.CheckRunningChainSkill())
				{
					return;
				}
				
				if (ActTime >= WaitTime)
				{
					// 終了したら自分を削除.
					Destroy(this.gameObject);
				}
				break;

				
		}
		// Runs after the state logic on every frame that did not return early.
		UpdateCamaraShake();

			
	}

	/// <summary>
	/// 太高召喚デモ終了.
	/// </summary>
	public void GodSummonDemoEnd()
	{
		// 連撃数の増加.
		DRHitComboManager.Inst.AddDamageSkillCombo();

		// スキルチェイン親のアクイベ制御.
		if (ChainSkillCtrl == null || ChainSkillCtrl.IsNoSkillChain())
		{
			// Without a chain the object is destroyed at once and the state machine is never
			// resumed.
			Destroy(this.gameObject);
		}
		else 
		{
			// スキルチェインを開始.
			IsSummonAutoPlay = false;
			// IsSetup was set true in Setting, so clearing IsSummonAutoPlay lets Update continue
			// straight at the chain check.
			State = 3;
			ActTime = 0.0f;
			WaitTime = SkillDamageData.IsSummon ? 0.5f : 1.0f;
		}
	}

	/// <summary>
	/// 削除時.
	/// </summary>
	void OnDestroy()
	{
		// コルーチンを止める.
		StopAllCoroutines();

		// Both lists stay null on the summon path, because only EffectSetting creates them.
		if( this.DelayDamageEffectObjList != null )
		{
			for( int index1 = 0; index1 < this.DelayDamageEffectObjList.Count; ++ index1 )
			{
				if( this.DelayDamageEffectObjList[ index1 ] == null )
				{
					continue;
				}

				for( int index2 = 0; index2 < this.DelayDamageEffectObjList[ index1 ].Count; ++ index2 )
				{
					if( this.DelayDamageEffectObjList[ index1 ][ index2 ] == null )
					{
						continue;
					}

					// The effects are parented to the shared 3D skill parent rather than this
					// object, so they would outlive it; this removes tiers never revealed and cuts
					// short revealed ones still inside their 3-second life.
					Destroy( this.DelayDamageEffectObjList[ index1 ][ index2 ] );
					this.DelayDamageEffectObjList[ index1 ][ index2 ] = null;
				}
			}

			this.DelayDamageEffectObjList.Clear();
		}

		if( this.DelayAttributeEffectObjList != null )
		{
			for( int index1 = 0; index1 < this.DelayAttributeEffectObjList.Count; ++ index1 )
			{
				if( this.DelayAttributeEffectObjList[ index1 ] == null )
				{
					continue;
				}

				for( int index2 = 0; index2 < this.DelayAttributeEffectObjList[ index1 ].Count; ++ index2 )
				{
					if( this.DelayAttributeEffectObjList[ index1 ][ index2 ] == null )
					{
						continue;
					}

					Destroy( this.DelayAttributeEffectObjList[ index1 ][ index2 ] );
					this.DelayAttributeEffectObjList[ index1 ][ index2 ] = null;
				}
			}

			this.DelayAttributeEffectObjList.Clear();
		}
	}

	/// <summary>
	/// 攻撃対象を抽出.
	/// </summary>
	void SelectTarget()
	{
		// 攻撃対象を抽出.
		this.TargetList = new List<DRCharacterCtrlBase>();
		// New lists copy only non-null entries, so later changes to the managers' lists do not
		// affect this skill's targets.
		for( int index = 0; index < DREnemyManager.Inst.PlayerDamageSkillTargetList.Count; ++ index )
		{
			if( DREnemyManager.Inst.PlayerDamageSkillTargetList[ index ] == null )
			{
				continue;
			}

			this.TargetList.Add( DREnemyManager.Inst.PlayerDamageSkillTargetList[ index ] );
		}

		this.TargetSpecialShotList = new List<DREnemySpecialShot>();
		// This list is null-checked, while the enemy and barrier target lists are read directly.
		if( DREnemyManager.Inst.PlayerDamageSkillTargetSpecialShotList != null )
		{
			for( int index = 0; index < DREnemyManager.Inst.PlayerDamageSkillTargetSpecialShotList.Count; ++ index )
			{
				if( DREnemyManager.Inst.PlayerDamageSkillTargetSpecialShotList[ index ] == null )
				{
					continue;
				}

				this.TargetSpecialShotList.Add( DREnemyManager.Inst.PlayerDamageSkillTargetSpecialShotList[ index ] );
			}
		}

		// ダメージバリア対象抽出.
		this.TargetBarrierList = new List<DREnemyBarrierManager.BarrierObject>( 4 );
		var barrierList = DREnemyBarrierManager.Inst.PlayerDamageSkillTargetList;
		for (int i = 0; i < barrierList.Count; ++i)
		{
			if (barrierList[i] == null)
			{
				continue;
			}
			this.TargetBarrierList.Add(barrierList[i]);
		}
	}

	/// <summary>
	/// アニメーション.
	/// </summary>
	void PlayAnimation()
	{
		DRConstant.AnimType animType = DRConstant.AnimType.Natual;
		// A summon skill always uses the summon animation, whatever its Motion value.
		if (this.SkillDamageData.IsSummon)
		{
			animType = DRConstant.AnimType.SkillActionSummon;
			// 発動音.
			SysGame.Sound.PlaySE("SE_Btl_Skill_Summon", this.SkillUser.Model);
		}
		else
		{
			// Motion values not listed keep the Natual animation.
			switch (this.SkillDamageData.Motion)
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
		}
		PlaySkillUserAnim(animType);

		// スキル発動ボイス.
		if (this.IsSkipSkillAttackVoice)
		{
			// Only the voice is skipped; the animation above has already started.
			return;
		}
		SysGame.Sound.PlayVoicePlayer(DRData.EVoiceType.SkillAttack, "VO_Ply_Skill", this.SkillUser.Model, this.SkillUser.UnitData);
	}

	/// <summary>
	/// ダメージエフェクト生成.
	/// </summary>
	void CreateDamageEffect()
	{
		// Starts as the S-size death animation and is replaced per target from its size.
		var enemyDieAnimType = GetDieAnimType();
		var color = DRUtility.AttributeToColor(this.SkillDamageData.Element);
		if (this.SkillDamageData.IsSummon)
		{
			// 自動召喚.
			var placeIds = this.SkillDamageData.PositionEffectiveLevels;
			// Read with .Value, so a summon skill must carry a DamageFactor.
			var damageFactor = this.SkillDamageData.DamageFactor.Value;
			for (var i = 0; i < this.TargetList.Count; i++)
			{
				// The cast requires every entry of TargetList to be a DREnemyCtrlBase.
				var target = (DREnemyCtrlBase)this.TargetList[i];
				// Find yields null when no entry matches, and CreateHitEffect then treats the hit
				// as Normal compatibility.
				var resistance = target.EnemyUnitData.ResistanceValues.Find(data => data.Kind == this.SkillData.DamageResistanceKind);

				this.CreateHitEffect(resistance, this.TargetList[i].MyTransform, color);

				// ダメージ値取得.
				var dmgRate = GetGodDamageRate(placeIds, target.PlaceID, damageFactor);
				dmgRate *= GetIncreaseAttackSkillRate();
				enemyDieAnimType = GetDieAnimType(target.EnemyUnitData.Size);
				var dmg = DRDamageUtility.PlayerSkillDamage(this.SkillUser, this.SkillDamageData, dmgRate, target, IsBattleItemSkill);
				target.TakeDamageSkill(dmg, IsBattleItemSkill, enemyDieAnimType);
			}
			// Barriers use the same cell-level lookup as enemies, by their own PlaceID.
			this.AddDamageToBarrier(barrier => {
				return GetGodDamageRate(placeIds, barrier.PlaceID, damageFactor);
			});
		}
		else 
		{
			SysGame.Sound.PlaySE(this.GetSkillHitSE(SkillDamageData.EffectID), null);
			for (var i = 0; i < this.TargetList.Count; i++)
			{
				var target = (DREnemyCtrlBase)this.TargetList[i];
				var resistance = target.EnemyUnitData.ResistanceValues.Find(data => data.Kind == this.SkillData.DamageResistanceKind);

				this.CreateHitEffect(resistance, this.TargetList[i].MyTransform, color);

				// ダメージ値取得.
				var dmgRate = 1.0f;
				// When the enemy class lies beyond the flag array the rate stays 1, which also
				// keeps the index below in range.
				if (DRUtility.IsOverTargetClassLength(target.EnemyUnitData.Class, SkillDamageData.TargetClassFlags.Length))
				{
					dmgRate = 1.0f;
				}
				else if (SkillDamageData.ConditionType == DRData.EConditionType.Or)
				{
					// Flags are indexed by enum value minus one, e.g. class 3 reads
					// TargetClassFlags[2]; if either flag is set the factor applies, defaulting to
					// 1 when absent.
					dmgRate = SkillDamageData.TargetClassFlags[(int)target.EnemyUnitData.Class - 1]
					|| SkillDamageData.TargetElementFlags[(int)target.Element - 1] ? (SkillDamageData.DamageFactor.HasValue ? SkillDamageData.DamageFactor.Value : 1.0f) : 1.0f;
				}
				else if (SkillDamageData.ConditionType == DRData.EConditionType.And)
				{
					// Both flags must be set here; any other ConditionType leaves the rate at 1.
					dmgRate = SkillDamageData.TargetClassFlags[(int)target.EnemyUnitData.Class - 1]
					&& SkillDamageData.TargetElementFlags[(int)target.Element - 1] ? (SkillDamageData.DamageFactor.HasValue ? SkillDamageData.DamageFactor.Value : 1.0f) : 1.0f;
				}
				dmgRate *= GetIncreaseAttackSkillRate();

				enemyDieAnimType = GetDieAnimType(target.EnemyUnitData.Size);
				var dmg = DRDamageUtility.PlayerSkillDamage(this.SkillUser, this.SkillDamageData, dmgRate, target, IsBattleItemSkill);
				target.TakeDamageSkill(dmg, IsBattleItemSkill, enemyDieAnimType);
			}

			// 弾.
			for (int si = 0; si < TargetSpecialShotList.Count; ++si)
			{
				DREnemySpecialShot target = TargetSpecialShotList[si];

				var resistance = target.GetResistanceValues().Find(data => data.Kind == this.SkillData.DamageResistanceKind);
				this.CreateHitEffect(resistance, TargetSpecialShotList[si].transform, color);

				// ダメージ値取得.
				float dmgRate = 1.0f;
				// Only the Or condition checks the element flag for shots; And and other types
				// keep the rate at 1.
				if (SkillDamageData.ConditionType == DRData.EConditionType.Or)
				{
					dmgRate = SkillDamageData.TargetElementFlags[ (int)target.Element - 1 ] ? (SkillDamageData.DamageFactor.HasValue ? SkillDamageData.DamageFactor.Value : 1.0f) : 1.0f;
				}
				dmgRate *= GetIncreaseAttackSkillRate();

				// The element relation is computed here and passed to the shot, unlike the enemy
				// path.
				var attrRel = DRUtility.AttributeCheck( SkillDamageData.Element, target.Element );

				var dmg = DRDamageUtility.PlayerSkillDamageSpecialShot(this.SkillUser, this.SkillDamageData, dmgRate, target);
				target.TakeDamage( null, dmg, null, attrRel, false, false, false, true, false, false );
			}

			// ダメージバリア.
			AddDamageToBarrier(barrier =>
			{
				// Barriers hit by non-summon skills get a base rate of 1 before the increase is
				// applied.
				return 1f;
			});
		}

		// 吹き飛ばす.
		this.PlaySkillTargetAnim(DRConstant.AnimType.SkillInfluenceDamage, false);
	}

	/// <summary>
	/// ダメージバリアにダメージを付ける.
	/// </summary>
	private void AddDamageToBarrier(GetRateDelegate getRate)
	{
		for (int i = 0; i < this.TargetBarrierList.Count; ++i )
		{
			var target = this.TargetBarrierList[ i ];
			// The callback gives the per-barrier base rate, and the damage increase is applied
			// once here.
			var dmgRate = getRate(target);
			dmgRate *= GetIncreaseAttackSkillRate();
			var dmg = DRDamageUtility.PlayerSkillDamageEnemyBarrier(this.SkillUser, this.SkillDamageData, dmgRate, target);
			target.TakeDamage(null, null, dmg, false, false, true, IsBattleItemSkill);
		}
	}

	/// <summary>
	/// レベルから戦闘ダメージ値を取得.
	/// </summary>
	private float GetGodDamageRate(int[] damageLevels, int[] placeId, float damageFactor)
	{
		// damageLevels is indexed by grid cell and placeId lists the cells the unit covers; an
		// empty placeId leaves the level at None.
		var maxLevel = DRData.EDamageLevel.None;
		for (var i = 0; i < placeId.Length; i++)
		{
			var damageLevel = (DRData.EDamageLevel)damageLevels[placeId[i]];
			if (maxLevel < damageLevel)
			{
				maxLevel = damageLevel;
			}
		}

		var dmgRate = 0.0f;
		// Levels other than Normal and Factor, including None, give a rate of 0, so a unit outside
		// every active cell takes zero-rate damage.
		switch (maxLevel)
		{
			case DRData.EDamageLevel.Normal:
				dmgRate = 1.0f;
				break;
			case DRData.EDamageLevel.Factor:
				dmgRate = damageFactor;
				break;
		}
		return dmgRate;
	}

	/// <summary>
	/// 修正後ダメージ倍率計算.
	/// </summary>
	private float GetIncreaseAttackSkillRate()
	{
		// アイテムの効果はスキル効果を増幅させる.
		float skillRatio = 1.0f;
		// Battle item skills ignore the user's SkillDamageIncrease and always get 1.
		if ( this.IsBattleItemSkill == false )
		{
			skillRatio = this.SkillUser.ReceivedSkillEffect.SkillDamageIncrease;
		}

		return skillRatio;
	}

	/// <summary>
	/// ヒットエフェクト生成.
	/// </summary>
	GameObject CreateHitEffect(DRData.DRDataEnemyResistanceValues resistanceValuesData, Transform parent, Color color, bool isInvalid = false)
	{
		// With effect reduction on, no effect is made and null is returned; no caller in this
		// class uses the return value.
		if ( DRBattleUtility.Inst.IsCreateEffectFromReductionOption == false )
		{
			return null;
		}

		// The Data of ResistanceValues may not be set. If it is not set then default values are used.
		DRData.ECompatibilityType compatibilityType = DRData.ECompatibilityType.Normal;
		if (resistanceValuesData != null)
		{
			compatibilityType = resistanceValuesData.ResistanceCompatibility;
		}

		var hitDamageEffect = this.GetHitDamageEffect(this.SkillData.HitDamageEffectType, isInvalid);
		float sizeRate = 1f;
		// A compatibility type not listed keeps the size rate at 1.
		switch (compatibilityType)
		{
			case DRData.ECompatibilityType.Advantage:
				sizeRate = DRData.DRDataManager.Instance.ParameterManager.BattleParameters.AdvantageHitDamageEffectSizeRate;
				break;
			case DRData.ECompatibilityType.Normal:
				sizeRate = 1f;
				break;
			case DRData.ECompatibilityType.Disadvantage:
				sizeRate = DRData.DRDataManager.Instance.ParameterManager.BattleParameters.DisadvantageHitDamageEffectSizeRate;
				break;
		}

		// The pooled effect is attached to the target's transform at its current position.
		hitDamageEffect.Setup(DRTime.Group.Other, parent, parent.position);
		hitDamageEffect.EffectColor = color;
		hitDamageEffect.SetParticleStartSize(sizeRate);
		hitDamageEffect.Play(true);

		return hitDamageEffect.Effect;
	}

	/// <summary>
	/// ダメージエフェクトのタイプからヒットエフェクトを取得する.
	/// </summary>
	DRRecycleEffect GetHitDamageEffect(DRData.EDamageElementType damageElementType, bool isInvalid)
	{
		if (isInvalid)
		{
			return DRObjectRecycleManager.Inst.GetCommonShotEffect(DRObjectRecycleManager.CommonShotEffectID.HitEffectInvalid);
		}

		// Damage element types not listed fall back to the default hit effect.
		var effectId = DRObjectRecycleManager.CommonShotEffectID.HitDefaultEffect;
		switch (damageElementType)
		{
			case DRData.EDamageElementType.Slash:
				effectId = DRObjectRecycleManager.CommonShotEffectID.HitSlashEffect;
				break;
			case DRData.EDamageElementType.Blow:
				effectId = DRObjectRecycleManager.CommonShotEffectID.HitBlowEffect;
				break;
			case DRData.EDamageElementType.Piercing:
				effectId = DRObjectRecycleManager.CommonShotEffectID.HitPiercingEffect;
				break;
			case DRData.EDamageElementType.Magic:
				effectId = DRObjectRecycleManager.CommonShotEffectID.HitMagicEffect;
				break;
			case DRData.EDamageElementType.Explosion:
				effectId = DRObjectRecycleManager.CommonShotEffectID.HitExplosionEffect;
				break;
		}

		return DRObjectRecycleManager.Inst.GetCommonShotEffect(effectId);
	}

	/// <summary>
	/// ダメージアニメーションエフェクト生成.
	/// </summary>
	void CreateAnimEffect()
	{
		// A user class not listed leaves the path empty.
		string filepath = string.Empty;
		if (SkillDamageData.IsSummon)
		{
			// 自動召喚.
			filepath = "Effect/11_summon/eff_11_000_start_xx_01";
		}
		else 
		{
			switch (SkillUser.UnitData.Class)
			{
				case DRData.EClass.Knight:	filepath = "Effect/10_damge/eff_10_001_atk_xx_01";	break;
				case DRData.EClass.Wizard:	filepath = "Effect/10_damge/eff_10_002_atk_xx_01";	break;
				case DRData.EClass.Samurai:	filepath = "Effect/10_damge/eff_10_003_atk_xx_01";	break;
				case DRData.EClass.Ninja:	filepath = "Effect/10_damge/eff_10_004_atk_xx_01";	break;
				case DRData.EClass.Beast:	filepath = "Effect/10_damge/eff_10_005_atk_xx_01";	break;
				case DRData.EClass.Golem:	filepath = "Effect/10_damge/eff_10_006_atk_xx_01";	break;
				case DRData.EClass.Dragon:	filepath = "Effect/10_damge/eff_10_007_atk_xx_01";	break;
				case DRData.EClass.Angel:	filepath = "Effect/10_damge/eff_10_008_atk_xx_01";	break;
				case DRData.EClass.Demon:	filepath = "Effect/10_damge/eff_10_009_atk_xx_01";	break;
			}
		}

		var effect = (GameObject)Resources.Load(filepath);
		// A failed load ends silently, with no animation effect.
		if (effect == null) return;
		var effectObj = Create(DrawPlace.Draw3D, effect.gameObject, SkillUserTransform, Side.Player);
		if (effectObj != null) 
		{
			if (SkillDamageData.IsSummon)
			{
				// 自動召喚用の属性カラーを適用.
				var particleSystems = effectObj.GetComponentsInChildren<ParticleSystem>();
				var color = DRUtility.AttributeToColor(this.SkillDamageData.Element);
				foreach (var particle in particleSystems)
				{
					// Only summon skills tint their particles with the element color.
					particle.startColor = color;
				}
			}
			// The animation effect is removed 3 seconds after creation.
			Destroy(effectObj, 3.0f);
		}
	}

	/// <summary>
	/// 撃破用アニメーションのタイプを取得する.
	/// </summary>
	DRConstant.AnimType GetDieAnimType(DRData.EUnitSize size = DRData.EUnitSize.S)
	{
		// Sizes not listed, and calls with no argument, give ShotDie00.
		var type = DRConstant.AnimType.ShotDie00;
		switch (size)
		{
			case DRData.EUnitSize.S:
				type = DRConstant.AnimType.ShotDie00;
				break;
			case DRData.EUnitSize.M:
				type = DRConstant.AnimType.ShotDie01;
				break;
			case DRData.EUnitSize.L:
				type = DRConstant.AnimType.ShotDie02;
				break;
			case DRData.EUnitSize.LL:
				type = DRConstant.AnimType.ShotDie03;
				break;
		};
		return type;
	}

	/// <summary>
	/// 待ち時間計算.
	/// </summary>
	void SetWaitTime(WaitType type)
	{
		// 太高スキル演出.
		switch (type)
		{
			// Types not listed leave WaitTime unchanged.
			case WaitType.InSkillEffect:
				// スキル演出の待ち時間.
				WaitTime = 0.8f;
				break;
			case WaitType.InDamageEffect:
				WaitTime = 0.4f;
				break;
			case WaitType.SkillEnd:
				WaitTime = 0.6f;
				break;
		}
	}

	/// <summary>
	/// 待ち時間用.
	/// </summary>
	private enum WaitType
	{
		/// <summary>
		/// Selects one of the fixed waits in SetWaitTime: 0.8, 0.4 or 0.6 seconds.
		/// </summary>
		InSkillEffect,
		InDamageEffect,
		SkillEnd,
	}

	/// <summary>
	/// 位置ごとのエフェクト遅延生成コルーチン.
	/// </summary>
	IEnumerator CreateDelayEffect()
	{
		float		t_Time = 0.0f;		// 時間用.
		int			t_Count = 0;		// 再生位置のエフェクト配列へのカウント用.

		SysGame.Sound.PlaySE("SE_Btl_Skill_Atk", this.SkillUser.Model); 

		// Trailing empty tiers are trimmed: with tiers 0 to 4 filled, the scan stops at i = 4 with
		// end = 6, so tier 5 is still visited; with all tiers empty, end is 1.
		var end = DelayDamageEffectObjList.Count;
		for( int i = DelayDamageEffectObjList.Count - 1; i >= 0; --i )
		{
			if( DelayAttributeEffectObjList[ i ].Count == 0 )
			{
				end = i + 1;
				continue;
			}
			break;
		}


		// One tier is revealed per pass; empty tiers inside the range still use a frame, leaving
		// gaps between visible waves.
		while( t_Count < end )
		{
			// 時間加算.
			t_Time += Time.deltaTime;

			if( t_Time > DelayEffectTime )
			{
				for( int i = 0; i < DelayDamageEffectObjList[ t_Count ].Count; ++ i )
				{
					// ダメージエフェクト生成.
					DelayDamageEffectObjList[ t_Count ][ i ].SetActive( true );
					// Each revealed effect is destroyed 3 seconds after it appears.
					Destroy( DelayDamageEffectObjList[ t_Count ][ i ], 3.0f );
										
					// 属性エフェクト生成.
					DelayAttributeEffectObjList[ t_Count ][ i ].SetActive( true );
					Destroy( DelayAttributeEffectObjList[ t_Count ][ i ], 3.0f );
				}

				// 遅延表示用カウントを進める.
				++t_Count;

				// 時間リセット.
				t_Time = 0.0f;
			}

			// Waits one frame before the next tier.
			yield return 0;
		}

		// 全エフェクト生成終了.
		IsCreateEffect = false;

		yield break;
	}

	/// <summary>
	/// 太高スキルバトルエフェクト生成コルーチン.
	/// </summary>
	IEnumerator EffectSetting()
	{
		// エフェクトリストの作成.
		DelayDamageEffectObjList		= new List<List<GameObject>>( DelayListCount );
		// Every tier list exists even when empty, so CreateDelayEffect can index any tier below
		// DelayListCount.
		DelayAttributeEffectObjList		= new List<List<GameObject>>( DelayListCount );
		for( int i = 0; i < DelayListCount; ++i )
		{
			DelayDamageEffectObjList.Add	( new List<GameObject>() );
			DelayAttributeEffectObjList.Add	( new List<GameObject>() );
		}


		// エフェクト生成.
		string		t_DamageEffectFilename		= GetDamageEffectFilePath( IsCritical ? SkillDamageData.EffectID + 100 : SkillDamageData.EffectID);
		// A critical hit loads the effect 100 IDs higher, e.g. EffectID 105 loads the file for
		// 205.
		GameObject	t_DamageEffect				= (GameObject)Resources.Load( t_DamageEffectFilename );
		// A missing prefab destroys the whole skill before IsSetup is set, so Update never
		// advances it.
		if (t_DamageEffect == null)
		{
			Destroy( this.gameObject );
			yield break;
		}

		string		t_AttributeEffectFilename	= GetAttributeEffectFilePath( SkillDamageData.EffectID );
		GameObject	t_AttributeEffect			= (GameObject)Resources.Load( t_AttributeEffectFilename );
		if (t_AttributeEffect == null)
		{
			Destroy( this.gameObject );
			yield break;
		}
		
		// EffectID 0 maps to level 1; otherwise the hundreds digit is used, e.g. 305 gives 3.
		float t_AttributeEffectSize = DRUtility.GetDamageAttributeEffectSize( (DRConstant.DamageEffectLevel)( (SkillDamageData.EffectID == 0) ? 1 : SkillDamageData.EffectID / 100 ) );

		// 指定した座標に、生成しアニメーションさせる.
		Vector3 setPos = Vector3.zero;
		var parentTrans = DRBattleUtility.Inst.RefSkill3DParentObj.transform;
		// PositionEffectiveLevels is a grid stored row by row: index i is column i %
		// GodRangeHorizontalCount and row i / GodRangeHorizontalCount; if the width were 5, index
		// 7 would be column 2, row 1.
		for( int i = 0; i < SkillDamageData.PositionEffectiveLevels.Length; ++ i )
		{
			int effectiveLevel = SkillDamageData.PositionEffectiveLevels[ i ];

			// 0なら飛ばしスキップ.
			if (effectiveLevel == 0)
			{
				// Cells with level 0 get no effect and no tier entry.
				continue;
			}

			// x grows to the right with the column and z falls with each row, one unit per cell.
			setPos.x = DRConstant.GodRangeLeftPos + i % DRConstant.GodRangeHorizontalCount;
			int rowIndex = i / DRConstant.GodRangeHorizontalCount;
			setPos.z = DRConstant.GodRangeTopPos - rowIndex;

			// ダメージ値用のエフェクト.
			GameObject damageEffectObj = DRUtility.Instantiate(t_DamageEffect, parentTrans);
			damageEffectObj.transform.localPosition = setPos;
			// Kept inactive until CreateDelayEffect reveals its tier.
			damageEffectObj.SetActive( false ); // 最初は非表示.

			GameObject attributeEffectObj = DRUtility.Instantiate(t_AttributeEffect, parentTrans);
			ParticleSystem[] pss = attributeEffectObj.GetComponentsInChildren<ParticleSystem>();
			foreach( ParticleSystem p in pss )
			{
				// Scales every particle system under the attribute effect by the size taken from
				// the effect level.
				p.startSize *= t_AttributeEffectSize;
			}
			attributeEffectObj.transform.localPosition = setPos;
			attributeEffectObj.SetActive( false ); // 最初は非表示.


			// リストに入れる.
			DelayDamageEffectObjList	[ effectiveLevel - 1 ].Add( damageEffectObj  );
			// A cell's effective level picks its tier, so cells with the same level appear in the
			// same frame.
			DelayAttributeEffectObjList	[ effectiveLevel - 1 ].Add( attributeEffectObj );
		}

        // ターゲットの抽出.
        SelectTarget();

		// ここでアニメーションを開始する.
		PlayAnimation();
		// Targets are selected before the animations start, and IsSetup is set only after both
		// run.
		CreateAnimEffect();

		// 待ち設定.
		SetWaitTime(WaitType.InSkillEffect);
		
		// 準備OKのフラグ.
		IsSetup = true;

		// Nothing in this coroutine yields before this point, so StartCoroutine runs the whole
		// body before returning.
		yield break;
	}

	/// <summary>
	/// セットアップ処理 スキル.
	/// </summary>
	public override void Setting(DRData.DRDataActiveSkillActionPlayer skill, DRCharacterCtrlBase user, bool isCritical, bool isBattleItemSkill, bool isSkipSkillAttackVoice)
	{
		// The as cast gives null unless skill is a DRDataActiveSkillActionPlayerDamage.
		this.SkillDamageData = skill as DRData.DRDataActiveSkillActionPlayerDamage;

		base.Setting(skill, user, isCritical, isBattleItemSkill, isSkipSkillAttackVoice);
		// The summon path sets up at once, with no grid effects, so the delay lists stay null.
		if (SkillDamageData.IsSummon)
		{
			IsSummonAutoPlay = true;
			IsSetup = true;

			SelectTarget();
			// When the summon image is disabled, neither the user animation nor the start effect
			// plays.
			if( !SkillDamageData.DisableSummonImage ) 
			{
				PlayAnimation();
				CreateAnimEffect();
			}
			
			SetWaitTime(WaitType.InSkillEffect);
		}
		else
		{
			// コルーチンでエフェクト生成開始.
			StartCoroutine( EffectSetting() );
		}

		// スキルチェインパネルを持っている場合はこのタイミングで渡す.
		if (ChainSkillCtrl != null)
		{
            // On both paths TargetList is filled before this call, because EffectSetting runs
            // synchronously to its end inside StartCoroutine.
            ChainSkillCtrl.Initialize(SkillUser, SkillDamageData.ActiveSkillList, TargetList, isBattleItemSkill, true);
		}
	}

	/// <summary>
	/// Gives AddDamageToBarrier a per-barrier base rate, by cell level for summons or a fixed 1
	/// otherwise.
	/// </summary>
	private delegate float GetRateDelegate(DREnemyBarrierManager.BarrierObject barrier);
}
