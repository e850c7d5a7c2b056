/*
 * Decides whether an active skill can be used right now, for both player skills and enemy skills,
 * by looking at the current battle state. PlayerSkillCheck and EnemySkillCheck pick a per-type
 * check from the skill type and pass it the skill's Action cast to the matching action class. Many
 * checks simply return true, while others scan the appeared enemies, players, enemy shots or boss
 * barriers for at least one valid target. PlayerDamageSkill and PlayerSteal also store their
 * target lists on DREnemyManager and DREnemyBarrierManager, so calling them changes shared state.
 * EnemyCoopCheck is separate: it returns the list of enemies chosen to join a chainable enemy
 * skill, or null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using DRData;

/// <summary>
/// Static-only helper; all state it reads or writes lives on the manager singletons reached through
/// their Inst properties.
/// </summary>
public class DRSkillUseCheck
{

	// プレイヤースキルチェック
	public static bool PlayerSkillCheck( DRData.DRDataActiveSkillPlayer skill, DRPlayerCtrl PlayerCtrl )
	{
		// A missing skill is never usable.
		if( skill == null ) {
			return false;
		}
		// For Combo and Random skills the check is decided by the type of the wrapped Action
		// instead of the skill's own type. For example, a Combo skill whose Action reports Recover
		// is checked with PlayerRecoverSkill.
		DRData.EPlayerSkillType type = IsDynamicSkill( skill.Type ) ? skill.Action.Type : skill.Type;
		// Each case casts Action with "as", so an Action of a different class arrives as null;
		// only some checks test for null before reading fields.
		switch( type ) {
		case EPlayerSkillType.Damage:				return PlayerDamageSkill( skill.Action as DRDataActiveSkillActionPlayerDamage );
		case EPlayerSkillType.Recover:				return PlayerRecoverSkill( skill.Action as DRDataActiveSkillActionPlayerHeal );
		case EPlayerSkillType.Shield:				return PlayerShieldSkill( skill.Action as DRDataActiveSkillActionPlayerShield );
		case EPlayerSkillType.ShotChange:			return PlayerShotChangeSkill( skill.Action as DRDataActiveSkillActionPlayerShotChange );
		case EPlayerSkillType.RecoverShotTime:		return PlayerRecoverShotTimeSkill( skill.Action as DRDataActiveSkillActionPlayerRecoverShotTime );
		case EPlayerSkillType.BreakSkillTime:		return PlayerEnemySkillCancelSkill( skill.Action as DRDataActiveSkillActionPlayerBreakSkillTime );
		case EPlayerSkillType.ChargeSkill:			return PlayerChargeSkillSkill( skill.Action as DRDataActiveSkillActionPlayerChargeSkill, PlayerCtrl );
		case EPlayerSkillType.ReducedDefenseHalf:	return PlayerEnemyDefenseDownSkill( skill.Action as DRDataActiveSkillActionPlayerReducedDefenseHalf );
		case EPlayerSkillType.ReinforceAttack:		return PlayerReinforceAttackSkill( skill.Action as DRDataActiveSkillActionPlayerReinforceAttack, PlayerCtrl );
		case EPlayerSkillType.ShotConversion:		return PlayerShotConversionSkill( skill.Action as DRDataActiveSkillActionPlayerShotConversion );
		case EPlayerSkillType.Combo:				return PlayerCombo( skill.Action as DRDataActiveSkillActionPlayerCombo );
		case EPlayerSkillType.FlyingAttack:			return PlayerFlyingAttack( skill.Action as DRDataActiveSkillActionPlayerFlyingAttack );
		case EPlayerSkillType.Steal:				return PlayerSteal( skill.Action as DRDataActiveSkillActionPlayerSteal );
		case EPlayerSkillType.Random:				return PlayerRandom( skill.Action as DRDataActiveSkillActionPlayerRandom );
		case EPlayerSkillType.Unbind:				return PlayerUnbind( skill.Action as DRDataActiveSkillActionPlayerUnbind, PlayerCtrl );
		case EPlayerSkillType.UnbindTime:			return PlayerUnbindTime( skill.Action as DRDataActiveSkillActionPlayerUnbindTime, PlayerCtrl );
		case EPlayerSkillType.Unison:				return PlayerUnison( skill.Action as DRDataActiveSkillActionPlayerUnison, PlayerCtrl );
		case EPlayerSkillType.BarrierBreak:			return PlayerBarrierBreak( skill.Action as DRDataActiveSkillActionPlayerBarrierBreak );
		case EPlayerSkillType.CancelIncreaseWaitTime:		return PlayerCancelIncreaseWaitTime( skill.Action as DRDataActiveSkillActionPlayerCancelIncreaseWaitTime, PlayerCtrl );
		case EPlayerSkillType.CancelSlowPlayer:				return PlayerCancelSlowPlayer( skill.Action as DRDataActiveSkillActionPlayerCancelSlowPlayer, PlayerCtrl );
		case EPlayerSkillType.CancelDecreaseShotChangeTime:	return PlayerCancelDecreaseShotChangeTime( skill.Action as DRDataActiveSkillActionPlayerCancelDecreaseShotChangeTime, PlayerCtrl );
		// This case passes the Action without a cast because its check does not read any field.
		case EPlayerSkillType.LeaderHelperExtraAction:	return PlayerLeaderHelperExtraAction( skill.Action, PlayerCtrl );
		case EPlayerSkillType.ElementCounterShield:		return PlayerElementCounterShieldSkill( skill.Action as DRDataActiveSkillActionPlayerElementCounterShield );
		case EPlayerSkillType.InstantDeath:				return PlayerInstantDeath( skill.Action as DRDataActiveSkillActionPlayerInstantDeath );
		}
		// Player skill types without a case are reported as not usable.
		return false;
	}

	/// <summary>
	/// Collects every enemy, telegraphed special shot and super barrier that stands on a position
	/// where this skill's PositionEffectiveLevels entry is non-zero. It returns true if any of the
	/// three groups has at least one target. As a side effect, the three target lists on the
	/// managers are replaced with the results of this check.
	/// </summary>
	private static bool PlayerDamageSkill( DRData.DRDataActiveSkillActionPlayerDamage skill )
	{
		DREnemyManager enemyMgr = DREnemyManager.Inst;
		// The stored list is cleared first, so targets from an earlier use do not remain when this
		// check finds none.
		enemyMgr.PlayerDamageSkillTargetList.Clear();

		List<DREnemyCtrlBase> targetList = new List<DREnemyCtrlBase>();

		// 通常敵
		foreach( var enemyInfo in enemyMgr.WaveInfo.AppearedInfos )
		{
			var enemy = enemyInfo.Ctrl;
			// Missing, dying and barrier-invincible enemies cannot be hit, so they are never added
			// to the list.
			if( enemy == null || enemy.IsDying || enemy.IsInvincibleByBarrier ) continue;
			// 再チェック（敵の落下等はダメージスキル発動時と違うタイミングだと破綻するので）
			enemy.SetPlaceID();
			// An enemy whose place cannot be resolved has no position to test against the skill,
			// so it is skipped.
			if( enemy.PlaceID == null ) {
				continue;
			}
			// Each value in PlaceID is used as an index into PositionEffectiveLevels. The enemy is
			// added once, at its first effective place. For example, places {3, 4} with levels[3]
			// = 0 and levels[4] = 2 add the enemy at place 4, and the break stops it being added
			// again.
			for(int i = 0; i < enemy.PlaceID.Length; i++ ) {
				if( skill.PositionEffectiveLevels[ enemy.PlaceID[i] ] == 0 ) continue;
				targetList.Add( enemy );
				break;
			}
		}

		// 逃げる戦艦
		if( 0 < enemyMgr.WaveInfo.EscapeInfos.Count ) {
			// EscapeInfos holds enemy controllers directly, so there is no .Ctrl step here, unlike
			// the other groups.
			for( int i = 0; i < enemyMgr.WaveInfo.EscapeInfos.Count; i++ ) {
				var enemy = enemyMgr.WaveInfo.EscapeInfos[i];
				if( enemy == null || enemy.IsDying || enemy.IsInvincibleByBarrier ) continue;
				// 再チェック（敵の落下等はダメージスキル発動時と違うタイミングだと破綻するので）
				enemy.SetPlaceID();
				if( enemy.PlaceID == null ) {
					continue;
				}
				for(int j = 0; j < enemy.PlaceID.Length; j++ ) {
					if( skill.PositionEffectiveLevels[ enemy.PlaceID[j] ] == 0 ) continue;
					targetList.Add( enemy );
					break;
				}
			}
		}

		// 雑魚の侍女
		if( 0 < enemyMgr.WaveInfo.AppearedServants.Count ) {
			for( int i = 0; i < enemyMgr.WaveInfo.AppearedServants.Count; i++ ) {
				// Servants and pop enemies also have to be on the ground: any local y outside the
				// range -0.01 to 0.01 skips them. Normal and escaping enemies are not checked for
				// height.
				var enemy = enemyMgr.WaveInfo.AppearedServants[i].Ctrl;
				if( enemy == null || enemy.IsDying || enemy.IsInvincibleByBarrier ) continue;
				// 地上判定
				if( 0.01f < enemy.transform.localPosition.y || -0.01f > enemy.transform.localPosition.y ) {
					continue;
				}
				// 再チェック（敵の落下等はダメージスキル発動時と違うタイミングだと破綻するので）
				enemy.SetPlaceID();
				if( enemy.PlaceID == null ) {
					continue;
				}
				for(int j = 0; j < enemy.PlaceID.Length; j++ ) {
					if( skill.PositionEffectiveLevels[ enemy.PlaceID[j] ] == 0 ) continue;
					targetList.Add( enemy );
					break;
				}
			}
		}

		// 雑魚の味方
		if( 0 < enemyMgr.WaveInfo.AppearedPopInfos.Count ) {
			for( int i = 0; i < enemyMgr.WaveInfo.AppearedPopInfos.Count; i++ ) {
				var enemy = enemyMgr.WaveInfo.AppearedPopInfos[i].Ctrl;
				if( enemy == null || enemy.IsDying || enemy.IsInvincibleByBarrier ) continue;
				// 地上判定
				if( 0.01f < enemy.transform.localPosition.y || -0.01f > enemy.transform.localPosition.y ) {
					continue;
				}
				// 再チェック（敵の落下等はダメージスキル発動時と違うタイミングだと破綻するので）
				enemy.SetPlaceID();
				if( enemy.PlaceID == null ) {
					continue;
				}
				for(int j = 0; j < enemy.PlaceID.Length; j++ ) {
					if( skill.PositionEffectiveLevels[ enemy.PlaceID[j] ] == 0 ) continue;
					targetList.Add( enemy );
					break;
				}
			}
		}

		// The manager's list is replaced only when something was found; otherwise it stays as the
		// empty list cleared above.
		if( 0 < targetList.Count ) {
			enemyMgr.PlayerDamageSkillTargetList = targetList;
		}
		// The result starts from the enemy targets and is then OR-ed with the results for shots
		// and barriers.
		bool isEffect = 0 < targetList.Count;

		// 予兆攻撃
		enemyMgr.PlayerDamageSkillTargetSpecialShotList.Clear();
		
		List<DREnemySpecialShot> targetSpecialShotList = new List<DREnemySpecialShot>();
		// Telegraphed attacks are found as DREnemySpecialShot components under the shot parent
		// transform.
		var shotlist = DRBattleUtility.Inst.RefShotParentTrans.GetComponentsInChildren<DREnemySpecialShot>();
		foreach( var shot in shotlist ) {
			if( shot == null || shot.IsDying ) continue;
			// Shots report their place through GetPlaceID, unlike enemies, which refresh PlaceID
			// through SetPlaceID.
			var placeId = shot.GetPlaceID();
			if( placeId == null ) {
				continue;
			}
			for(int j = 0; j < placeId.Length; j++ ) {
				if( skill.PositionEffectiveLevels[ placeId[j] ] == 0 ) continue;
				targetSpecialShotList.Add( shot );
				break;
			}
		}

		if( 0 < targetSpecialShotList.Count ) {
			enemyMgr.PlayerDamageSkillTargetSpecialShotList = targetSpecialShotList;
		}

		// Having only a special shot in range is still enough to make the damage skill usable.
		isEffect |= 0 < targetSpecialShotList.Count;

		// バリアボス
		var bossBarrierMng = DREnemyBarrierManager.Inst;
		// Barrier targets are written straight into the barrier manager's list, which is cleared
		// first for the same reason as the enemy list.
		bossBarrierMng.PlayerDamageSkillTargetList.Clear();
		for( int i_Layer = 0; i_Layer < bossBarrierMng.BarrierList.Count; i_Layer++ ) {
			if( bossBarrierMng.BarrierList[i_Layer] == null ) continue;
			for( int i_Object = 0; i_Object < bossBarrierMng.BarrierList[i_Layer].Count; i_Object++ ) {
				var barrier = bossBarrierMng.BarrierList[i_Layer].Barrier[i_Object];
				// Only barriers that are both active and super barriers are considered.
				if( !barrier.IsActive || !barrier.IsSuperBarrier ) continue;
				// 再チェック
				barrier.SetPlaceID();
				if( barrier.PlaceID == null ) {
					continue;
				}
				for(int j = 0; j < barrier.PlaceID.Length; j++ ) {
					if( skill.PositionEffectiveLevels[ barrier.PlaceID[j] ] == 0 ) continue;
					bossBarrierMng.PlayerDamageSkillTargetList.Add( barrier );
					break;
				}
			}
		}
		isEffect |= 0 < bossBarrierMng.PlayerDamageSkillTargetList.Count;

		// True if at least one enemy, special shot or super barrier lies on an effective position.
		return isEffect;
	}

	private static bool PlayerRecoverSkill( DRData.DRDataActiveSkillActionPlayerHeal skill )
	{
		// Healing is only usable while the shared player HP is below its maximum.
		return DRPlayerManager.Inst.PlayerHP < DRPlayerManager.Inst.PlayerHPMax;
	}

	private static bool PlayerShieldSkill( DRData.DRDataActiveSkillActionPlayerShield skill )
	{
		// Shield, shot change, combo, flying attack, random, unison, unbind-time, leader-helper
		// and element-counter-shield checks have no condition and always allow use.
		return true;
	}

	private static bool PlayerShotChangeSkill( DRData.DRDataActiveSkillActionPlayerShotChange skill )
	{
		return true;
	}

	private static bool PlayerReinforceAttackSkill( DRData.DRDataActiveSkillActionPlayerReinforceAttack skill, DRPlayerCtrl playerCtrl )
	{
		// A user-only skill is always usable. Otherwise, at least one player has to match the
		// element and class filters.
		bool result = false;
		// ユーザーだけ可能
		if( skill.IsUserOnly ) {
			result = true;
		} else {
			for( int i = 0; i < DRPlayerManager.Inst.RefPlayerCtrls.Length; i++ ) {
				DRPlayerCtrl player = DRPlayerManager.Inst.RefPlayerCtrls[ i ];
				if( player == null ) continue;
				// Players for which DRUtility.IsOverTargetClassLength returns true are skipped
				// before the class flags are indexed.
				if( DRUtility.IsOverTargetClassLength( player.UnitData.Class, skill.TargetClassFlags.Length ) ) continue;
				// Element and class enum values start at 1 in the flag arrays, so value 1 maps to
				// index 0. For example, Class 3 reads TargetClassFlags[2].
				int eleIdx = (int)player.UnitData.Element - 1;
				int claIdx = (int)player.UnitData.Class - 1;
				// With And, both the element flag and the class flag must be set. Any other
				// condition type is treated as Or below, so a single matching flag is enough.
				if( skill.ConditionType == EConditionType.And ) {
					if( !skill.TargetElementFlags[ eleIdx ] || !skill.TargetClassFlags[ claIdx ] ) continue;
				} else {
					if( !skill.TargetElementFlags[ eleIdx ] && !skill.TargetClassFlags[ claIdx ] ) continue;
				}

				// ユーザーを含まない場合
				if( !skill.IsIncludeOneself && playerCtrl == player ) continue;

				result = true;
			}
		}
		return result;
	}

	private static bool PlayerRecoverShotTimeSkill( DRData.DRDataActiveSkillActionPlayerRecoverShotTime skill )
	{
		// Missing filter arrays mean no player can match, so the skill is refused before any scan.
		if( skill == null || skill.TargetClassFlags == null || skill.TargetElementFlags == null ) {
			return false;
		}
		DRPlayerManager playerMng = DRPlayerManager.Inst;

		foreach( DRPlayerCtrl ctrl in playerMng.RefPlayerCtrls ) {
			// 対象
			if( IsTargetPlayerStatus( ctrl, skill.ConditionType, skill.TargetClassFlags, skill.TargetElementFlags ) ) {
				// SPが満の場合は効果が無い
				if( 1f > ctrl.ActiveTimeGauge ) {
					// The first matching player whose ActiveTimeGauge is below 1 makes the skill
					// usable. A gauge of 1 or more is treated as full, and recovering it would
					// have no effect.
					return true;
				}
			}
		}	
		return false;
	}

	/// <summary>
	/// Skill charge is usable only if some target's NowSPValue is below its gauge's SkillCountMax;
	/// a target at the maximum gains nothing.
	/// </summary>
	private static bool PlayerChargeSkillSkill( DRData.DRDataActiveSkillActionPlayerChargeSkill skill, DRPlayerCtrl PlayerCtrl )
	{
		if( skill == null ) {
			return false;
		}
		bool result = false;
		if( skill.IsUserOnly ) {
			// User-only: only the caster's own gauge is tested, and the filters are ignored.
			if( PlayerCtrl.NowSPValue < PlayerCtrl.PlayerSkillGuage.SkillCountMax ) {
				result = true;
			}
		}
		// すべてのキャラ
		else {
			// Without both filter arrays, no other player can be selected.
			if( skill.TargetClassFlags == null || skill.TargetElementFlags == null ) {
				result = false;
			} else {
				DRPlayerManager playerMng = DRPlayerManager.Inst;
				foreach( DRPlayerCtrl ctrl in playerMng.RefPlayerCtrls ) {
					// ユーザを除く
					if( !skill.IsIncludeOneself && ctrl == PlayerCtrl ) {
						continue;
					}
					// 対象
					if( IsTargetPlayerStatus( ctrl, skill.ConditionType, skill.TargetClassFlags, skill.TargetElementFlags ) ) {
						// SPが満の場合は効果が無い
						if( ctrl.NowSPValue < ctrl.PlayerSkillGuage.SkillCountMax ) {
							result = true;
						}
					}
				}
			}
		}
		return result;
	}

	private static bool PlayerEnemySkillCancelSkill( DRData.DRDataActiveSkillActionPlayerBreakSkillTime skill )
	{
		// The check is refused only when both the immediate filter pair and the delay filter pair
		// are incomplete. One complete pair is enough, because IsSkillTarget returns false for the
		// incomplete pair.
		if( skill == null || 
		   ( skill.TargetClassFlags == null || skill.TargetElementFlags == null ) &&
		   ( skill.DelayTargetClassFlags == null || skill.DelayTargetElementFlags == null ) ) {
			return false;
		}

		DREnemyManager enemyMng = DREnemyManager.Inst;

		// 雑魚処理可能敵
		for( int i = 0; i < enemyMng.WaveInfo.AppearedLesserInfos.Count; i++ ) {
			var enemy = enemyMng.WaveInfo.AppearedLesserInfos[i].Ctrl;
			// Enemies with no skill in use have nothing to cancel or delay.
			if( enemy.UseSkill == null ) {
				continue;
			}
			// 効果対象
			if( IsSkillTarget( enemy, skill.ConditionType, skill.TargetClassFlags, skill.TargetElementFlags ) ) {
				// A match on the immediate-cancel filters is enough.
				return true;
			}
			// Otherwise a match on the delay filters, with their own condition type, also makes
			// the skill usable.
			if( IsSkillTarget( enemy, skill.DelayConditionType, skill.DelayTargetClassFlags, skill.DelayTargetElementFlags ) ) {
				return true;
			}
		}

		// 味方の雑魚
		for( int i = 0; i < enemyMng.WaveInfo.AppearedServants.Count; i++ ) {
			var enemy = enemyMng.WaveInfo.AppearedServants[i].Ctrl;
			if( enemy.UseSkill == null ) {
				continue;
			}
			// 効果対象
			if( IsSkillTarget( enemy, skill.ConditionType, skill.TargetClassFlags, skill.TargetElementFlags ) ) {
				return true;
			}
			if( IsSkillTarget( enemy, skill.DelayConditionType, skill.DelayTargetClassFlags, skill.DelayTargetElementFlags ) ) {
				return true;
			}
		}
		// 雑魚の味方
		for( int i = 0; i < enemyMng.WaveInfo.AppearedPopInfos.Count; i++ ) {
			var enemy = enemyMng.WaveInfo.AppearedPopInfos[i].Ctrl;
			if( enemy.UseSkill == null ) {
				continue;
			}
			// 効果対象
			if( IsSkillTarget( enemy, skill.ConditionType, skill.TargetClassFlags, skill.TargetElementFlags ) ) {
				return true;
			}
			if( IsSkillTarget( enemy, skill.DelayConditionType, skill.DelayTargetClassFlags, skill.DelayTargetElementFlags ) ) {
				return true;
			}
		}
		return false;
	}

	private static bool PlayerEnemyDefenseDownSkill( DRData.DRDataActiveSkillActionPlayerReducedDefenseHalf skill )
	{
		// Same rule as the cancel check: the skill is refused only when neither the base filters
		// nor the on-defeat filters are complete.
		if( skill == null ||
		   ( skill.TargetClassFlags == null || skill.TargetElementFlags == null ) &&
		   ( skill.DamageTargetClassFlags == null || skill.DamageTargetElementFlags == null ) ) {
			return false;
		}

		DREnemyManager enemyMgr = DREnemyManager.Inst;

		// Normal enemies are tested first, then escaping enemies, servants and pop enemies; the
		// first enemy matching either filter set returns true. No position or ground test applies
		// here.
		foreach( var enemy in enemyMgr.WaveInfo.AppearedInfos ) {
			// 基本効果対象
			if( IsSkillTarget( enemy.Ctrl, skill.ConditionType, skill.TargetClassFlags, skill.TargetElementFlags ) ) {
				return true;
			}
			// 撃破時効果対象
			if( IsSkillTarget( enemy.Ctrl, skill.DamageConditionType, skill.DamageTargetClassFlags, skill.DamageTargetElementFlags ) ) {
				// The on-defeat filters use their own condition type, DamageConditionType.
				return true;
			}
		}

		// 逃げる戦艦
		if( 0 < enemyMgr.WaveInfo.EscapeInfos.Count ) {
			for( int i = 0; i < enemyMgr.WaveInfo.EscapeInfos.Count; i++ ) {
				// 基本効果対象
				if( IsSkillTarget( enemyMgr.WaveInfo.EscapeInfos[i], skill.ConditionType, skill.TargetClassFlags, skill.TargetElementFlags ) ) {
					return true;
				}
				// 撃破時効果対象
				if( IsSkillTarget( enemyMgr.WaveInfo.EscapeInfos[i], skill.DamageConditionType, skill.DamageTargetClassFlags, skill.DamageTargetElementFlags ) ) {
					return true;
				}
			}
		}

		// 雑魚の侍女
		if( 0 < enemyMgr.WaveInfo.AppearedServants.Count ) {
			for( int i = 0; i < enemyMgr.WaveInfo.AppearedServants.Count; i++ ) {
				// 基本効果対象
				if( IsSkillTarget( enemyMgr.WaveInfo.AppearedServants[i].Ctrl, skill.ConditionType, skill.TargetClassFlags, skill.TargetElementFlags ) ) {
					return true;
				}
				// 撃破時効果対象
				if( IsSkillTarget( enemyMgr.WaveInfo.AppearedServants[i].Ctrl, skill.DamageConditionType, skill.DamageTargetClassFlags, skill.DamageTargetElementFlags ) ) {
					return true;
				}
			}
		}

		// 雑魚の味方
		if( 0 < enemyMgr.WaveInfo.AppearedPopInfos.Count ) {
			for( int i = 0; i < enemyMgr.WaveInfo.AppearedPopInfos.Count; i++ ) {
				// 基本効果対象
				if( IsSkillTarget( enemyMgr.WaveInfo.AppearedPopInfos[i].Ctrl, skill.ConditionType, skill.TargetClassFlags, skill.TargetElementFlags ) ) {
					return true;
				}
				// 撃破時効果対象
				if( IsSkillTarget( enemyMgr.WaveInfo.AppearedPopInfos[i].Ctrl, skill.DamageConditionType, skill.DamageTargetClassFlags, skill.DamageTargetElementFlags ) ) {
					return true;
				}
			}
		}

		return false;
	}

	private static bool PlayerCombo( DRData.DRDataActiveSkillActionPlayerCombo skill )
	{
		return true;
	}

	private static bool PlayerFlyingAttack( DRData.DRDataActiveSkillActionPlayerFlyingAttack skill )
	{
		return true;
	}

	private static bool PlayerSteal( DRData.DRDataActiveSkillActionPlayerSteal skill )
	{
		// Collects every enemy with a resolvable place that can still drop something by theft
		// (IsDroppableBySteal). Like the damage check, it uses the same ground rule for servants
		// and pop enemies.
		DREnemyManager enemyMgr = DREnemyManager.Inst;
		List<DREnemyCtrlBase> targetList = new List<DREnemyCtrlBase>();
		// The stored list is cleared first, so an empty scan leaves no stale targets.
		enemyMgr.PlayerStealSkillTargetList.Clear();

		// 通常敵
		foreach( var enemyInfo in enemyMgr.WaveInfo.AppearedInfos )
		{
			var enemy = enemyInfo.Ctrl;
			if( enemy == null || enemy.IsDying ) continue;
			// 再チェック
			enemy.SetPlaceID();
			if( enemy.PlaceID == null ) {
				continue;
			}
			// The place is refreshed before this test, but the place value is used only to skip
			// enemies that cannot be located.
			if( enemy.IsDroppableBySteal() ) {
				targetList.Add( enemy );
			}
		}

		// 逃げる戦艦
		if( 0 < enemyMgr.WaveInfo.EscapeInfos.Count ) {
			for( int i = 0; i < enemyMgr.WaveInfo.EscapeInfos.Count; i++ ) {
				var enemy = enemyMgr.WaveInfo.EscapeInfos[i];
				if( enemy == null || enemy.IsDying ) continue;
				// 再チェック
				enemy.SetPlaceID();
				if( enemy.PlaceID == null ) {
					continue;
				}
				if( enemy.IsDroppableBySteal() ) {
					targetList.Add( enemy );
				}
			}
		}

		// 侍女
		if( 0 < enemyMgr.WaveInfo.AppearedServants.Count ) {
			for( int i = 0; i < enemyMgr.WaveInfo.AppearedServants.Count; i++ ) {
				var enemy = enemyMgr.WaveInfo.AppearedServants[i].Ctrl;
				if( enemy == null || enemy.IsDying ) continue;
				// 地上判定
				if( 0.01f < enemy.transform.localPosition.y || -0.01f > enemy.transform.localPosition.y ) {
					continue;
				}
				// 再チェック
				enemy.SetPlaceID();
				if( enemy.PlaceID == null ) {
					continue;
				}
				if( enemy.IsDroppableBySteal() ) {
					targetList.Add( enemy );
				}
			}
		}

		// 味方
		if( 0 < enemyMgr.WaveInfo.AppearedPopInfos.Count ) {
			for( int i = 0; i < enemyMgr.WaveInfo.AppearedPopInfos.Count; i++ ) {
				var enemy = enemyMgr.WaveInfo.AppearedPopInfos[i].Ctrl;
				if( enemy == null || enemy.IsDying ) continue;
				// 地上判定
				if( 0.01f < enemy.transform.localPosition.y || -0.01f > enemy.transform.localPosition.y ) {
					continue;
				}
				// 再チェック
				enemy.SetPlaceID();
				if( enemy.PlaceID == null ) {
					continue;
				}
				if( enemy.IsDroppableBySteal() ) {
					targetList.Add( enemy );
				}
			}
		}

		// The stored list is replaced only when at least one target was found.
		if( 0 < targetList.Count ) {
			enemyMgr.PlayerStealSkillTargetList = targetList;
		}

		// Theft is always usable, even when no enemy can drop anything.
		return true;
	}
	
	private static bool PlayerRandom( DRData.DRDataActiveSkillActionPlayerRandom skill )
	{
		return true;
	}

	private static bool PlayerUnbind( DRData.DRDataActiveSkillActionPlayerUnbind skill, DRPlayerCtrl playerCtrl )
	{
		// Usable as soon as any existing player is bound; null slots in the player array are
		// skipped.
		foreach ( DRPlayerCtrl ctrl in DRPlayerManager.Inst.RefPlayerCtrls ) {
			if( ctrl == null ) {
				continue;
			}
			if( ctrl.IsBound ) {
				return true;
			}
		}	
		return false;
	}

	private static bool PlayerUnison( DRData.DRDataActiveSkillActionPlayerUnison skill, DRPlayerCtrl playerCtrl )
	{
		return true;
	}

	private static bool PlayerUnbindTime( DRData.DRDataActiveSkillActionPlayerUnbindTime skill, DRPlayerCtrl playerCtrl )
	{
		return true;
	}

	private static bool PlayerBarrierBreak( DRData.DRDataActiveSkillActionPlayerBarrierBreak skill )
	{
		// Without both filter arrays, no enemy can match.
		if( skill == null || skill.TargetClassFlags == null || skill.TargetElementFlags == null ) {
			return false;
		}
		DREnemyManager enemyMgr = DREnemyManager.Inst;
		// 雑魚処理可能敵
		for( int i = 0; i < enemyMgr.WaveInfo.AppearedLesserInfos.Count; i++ ) {
			var enemy = enemyMgr.WaveInfo.AppearedLesserInfos[i].Ctrl;
			// Only enemies that currently have a barrier can be targets; the filter is tested on
			// those enemies alone.
			if( !enemy.IsBarrier ) continue;
			// 特攻対象
			if( IsSkillTarget( enemy, skill.ConditionType, skill.TargetClassFlags, skill.TargetElementFlags ) ) {
				return true;
			}
		}

		// 雑魚の侍女
		for( int i = 0; i < enemyMgr.WaveInfo.AppearedServants.Count; i++ ) {
			var enemy = enemyMgr.WaveInfo.AppearedServants[i].Ctrl;
			if( !enemy.IsBarrier ) continue;
			// 特攻対象
			if( IsSkillTarget( enemy, skill.ConditionType, skill.TargetClassFlags, skill.TargetElementFlags ) ) {
				return true;
			}
		}
		// 雑魚の味方
		for( int i = 0; i < enemyMgr.WaveInfo.AppearedPopInfos.Count; i++ ) {
			var enemy = enemyMgr.WaveInfo.AppearedPopInfos[i].Ctrl;
			if( !enemy.IsBarrier ) continue;
			// 特攻対象
			if( IsSkillTarget( enemy, skill.ConditionType, skill.TargetClassFlags, skill.TargetElementFlags ) ) {
				return true;
			}
		}
		return false;
	}

	private static bool PlayerCancelIncreaseWaitTime( DRData.DRDataActiveSkillActionPlayerCancelIncreaseWaitTime skill, DRPlayerCtrl playerCtrl )
	{
		// Each cancel skill is usable only while the matching debuff is active, as reported by
		// DRPlayerManager.
		return DRPlayerManager.Inst.IsValidIncreaseWaitTime();
	}

	private static bool PlayerCancelSlowPlayer( DRData.DRDataActiveSkillActionPlayerCancelSlowPlayer skill, DRPlayerCtrl playerCtrl )
	{
		return DRPlayerManager.Inst.IsValidSlowPlayer();
	}

	private static bool PlayerCancelDecreaseShotChangeTime( DRData.DRDataActiveSkillActionPlayerCancelDecreaseShotChangeTime skill, DRPlayerCtrl playerCtrl )
	{
		return DRPlayerManager.Inst.IsValidDecreaseShotChangeTime();
	}

	private static bool PlayerLeaderHelperExtraAction( DRData.DRDataActiveSkillActionPlayer skill, DRPlayerCtrl playerCtrl )
	{
		return true;
	}

	private static bool PlayerElementCounterShieldSkill( DRData.DRDataActiveSkillActionPlayerElementCounterShield skill )
	{
		return true;
	}

	private static bool PlayerInstantDeath( DRData.DRDataActiveSkillActionPlayerInstantDeath skill )
	{
		// A missing action is refused. Missing filter arrays are handled later, because
		// IsSkillTarget returns false for them.
		if( skill == null ) {
			return false;
		}
	
		DREnemyManager enemyMgr = DREnemyManager.Inst;

		// 雑魚処理可能敵
		for( int i = 0; i < enemyMgr.WaveInfo.AppearedLesserInfos.Count; i++ ) {
			var enemy = enemyMgr.WaveInfo.AppearedLesserInfos[i].Ctrl;
			if( enemy.IsDying ) continue;
			// 特攻対象
			if( !IsSkillTarget( enemy, skill.ConditionType, skill.TargetClassFlags, skill.TargetElementFlags ) ) {
				continue;
			}
			// The enemy qualifies when its HpRate is at or below HpThreshold. For example, a
			// threshold of 0.3 accepts rates 0.25 and 0.3, but not 0.31.
			if( skill.HpThreshold >= enemy.HpRate ) {
				return true;
			}
		}

		// 雑魚の侍女
		for( int i = 0; i < enemyMgr.WaveInfo.AppearedServants.Count; i++ ) {
			var enemy = enemyMgr.WaveInfo.AppearedServants[i].Ctrl;
			if( enemy.IsDying ) continue;
			// 特攻対象
			if( !IsSkillTarget( enemy, skill.ConditionType, skill.TargetClassFlags, skill.TargetElementFlags ) ) {
				continue;
			}
			if( skill.HpThreshold >= enemy.HpRate ) {
				return true;
			}
		}

		// 雑魚の味方
		for( int i = 0; i < enemyMgr.WaveInfo.AppearedPopInfos.Count; i++ ) {
			var enemy = enemyMgr.WaveInfo.AppearedPopInfos[i].Ctrl;
			if( enemy.IsDying ) continue;
			// 特攻対象
			if( !IsSkillTarget( enemy, skill.ConditionType, skill.TargetClassFlags, skill.TargetElementFlags ) ) {
				continue;
			}
			if( skill.HpThreshold >= enemy.HpRate ) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Tests an enemy against class and element filters. A null or dying enemy, or missing arrays,
	/// give false.
	/// </summary>
	private static bool IsSkillTarget( DREnemyCtrlBase enemy, DRData.EConditionType type, bool[] cls, bool[] ele )
	{
		if( enemy == null || enemy.IsDying ) {
			return false;
		}
		if( cls == null || ele == null ) {
			return false;
		}

		// Enemies for which DRUtility.IsOverTargetClassLength returns true are rejected before the
		// class array is indexed.
		if( DRUtility.IsOverTargetClassLength( enemy.EnemyUnitData.Class, cls.Length ) ) {
			return false;
		}

		// Only Or gives either-flag matching here. Every other condition type falls through to the
		// And rule, which is the reverse of the default in PlayerReinforceAttackSkill.
		if( type == DRData.EConditionType.Or ) {	
			return cls[(int)enemy.EnemyUnitData.Class-1] || ele[(int)enemy.Element-1];
		} else {
			// The class comes from EnemyUnitData, but the element comes from the controller's own
			// Element property. Both are shifted by one to index from 0.
			return cls[(int)enemy.EnemyUnitData.Class-1] && ele[(int)enemy.Element-1];
		}
	}

	/// <summary>
	/// The player version of IsSkillTarget. It reads both class and element from UnitData and does
	/// not check whether the player is dying.
	/// </summary>
	private static bool IsTargetPlayerStatus( DRPlayerCtrl playerCtrl, DRData.EConditionType type, bool[] cls, bool[] ele )
	{
		if( playerCtrl == null ) {
			return false;
		}
		if( cls == null || ele == null ) {
			return false;
		}

		if( DRUtility.IsOverTargetClassLength( playerCtrl.UnitData.Class, cls.Length ) ) {
			return false;
		}

		// Unlike IsSkillTarget, only And and Or are accepted; any other condition type fails the
		// check.
		switch( type ) {
		case EConditionType.And:	return cls[(int)playerCtrl.UnitData.Class-1] && ele[(int)playerCtrl.UnitData.Element-1];
		case EConditionType.Or:		return cls[(int)playerCtrl.UnitData.Class-1] || ele[(int)playerCtrl.UnitData.Element-1];
		}
		return false;
	}

	//**************************************************************
	// 敵のスキルチェック
	//**************************************************************
	// 敵スキルチェック
	public static bool EnemySkillCheck( DRData.DRDataActiveSkillEnemy skill )
	{
		// A missing enemy skill is never usable.
		if( skill == null ) {
			return false;
		}
		// The skill type picks the action class for the cast. SpecialAttack reuses the Damage
		// action class.
		switch( skill.Type ) {
		case EEnemySkillType.Damage:			return EnemyDamageSkill( skill.Action as DRData.DRDataActiveSkillActionEnemyDamage );
		case EEnemySkillType.Recover:			return EnemyRecoverSkill( skill.Action as DRData.DRDataActiveSkillActionEnemyHeal );
		case EEnemySkillType.Shield:			return EnemyShieldSkill( skill.Action as DRData.DRDataActiveSkillActionEnemyShield );
		case EEnemySkillType.Flee:				return EnemyEscapeSkill( skill.Action as DRData.DRDataActiveSkillActionEnemyFlee );
		case EEnemySkillType.BlackCurtain:		return EnemyBlackCurtainSkill( skill.Action as DRData.DRDataActiveSkillActionEnemyBlackCurtain );
		case EEnemySkillType.SpecialAttack:		return EnemySpAttackSkill( skill.Action as DRData.DRDataActiveSkillActionEnemyDamage );
		case EEnemySkillType.Barrier:			return EnemyBarrierSkill( skill.Action as DRData.DRDataActiveSkillActionEnemyBarrier );
		case EEnemySkillType.SpeedUp:			return EnemySpeedUpSkill( skill.Action as DRData.DRDataActiveSkillActionEnemySpeedUp );
		case EEnemySkillType.DecreaseSkill:		return EnemyDecreaseSkill( skill.Action as DRData.DRDataActiveSkillActionEnemyDecreaseSkill );
		case EEnemySkillType.EnhancementCancel:	return EnemyEnhancementCancel( skill.Action as DRData.DRDataActiveSkillActionEnemyEnhancementCancel );
		case EEnemySkillType.Bind:				return EnemyBind( skill.Action as DRData.DRDataActiveSkillActionEnemyBind );
		case EEnemySkillType.ReduceShotTime:				return EnemyReduceShotTime( skill.Action as DRData.DRDataActiveSkillActionEnemyReduceShotTime );
		case EEnemySkillType.IncreaseWaitTime:				return EnemyIncreaseWaitTime( skill.Action as DRData.DRDataActiveSkillActionEnemyIncreaseWaitTime );
		case EEnemySkillType.SlowPlayer:					return EnemySlowPlayer( skill.Action as DRData.DRDataActiveSkillActionEnemySlowPlayer );
		case EEnemySkillType.DecreaseShotChangeTime:		return EnemyDecreaseShotChangeTime( skill.Action as DRData.DRDataActiveSkillActionEnemyDecreaseShotChangeTime );
		}
		// Enemy skill types without a case are reported as not usable.
		return false;
	}

	// ダメージ
	private static bool EnemyDamageSkill( DRData.DRDataActiveSkillActionEnemyDamage skill )
	{
		// 条件はなし
		return true;
	}

	private static bool EnemySpAttackSkill( DRData.DRDataActiveSkillActionEnemyDamage skill )
	{
		// 条件はなし
		return true;
	}
	
	// 回復
	private static bool EnemyRecoverSkill( DRData.DRDataActiveSkillActionEnemyHeal skill )
	{
		// 回復できるキャラが生存しているか
		DREnemyManager enemyMgr = DREnemyManager.Inst;

		// Healing is usable while any living appeared enemy has InstanceData.Hp below MaxHp.
		// Servants, pop enemies and escaping enemies are not checked.
		foreach( var info in enemyMgr.WaveInfo.AppearedInfos ) {
			var enemy = info.Ctrl;
			if( enemy == null || enemy.IsDying ) continue;
			// Current HP is read from InstanceData, while the maximum comes from the controller
			// itself.
			if( enemy.InstanceData.Hp < enemy.MaxHp ) {
				return true;
			}
		}
		return false;
	}

	// シールド
	private static bool EnemyShieldSkill( DRData.DRDataActiveSkillActionEnemyShield skill )
	{
		// 条件はなし
		return true;
	}

	// エスケープ
	private static bool EnemyEscapeSkill( DRData.DRDataActiveSkillActionEnemyFlee skill )
	{
		// 条件はなし
		return true;
	}

	// 黒幕
	private static bool EnemyBlackCurtainSkill( DRData.DRDataActiveSkillActionEnemyBlackCurtain skill )
	{
		// 条件はなし
		return true;
	}

	// バリア
	private static bool EnemyBarrierSkill( DRData.DRDataActiveSkillActionEnemyBarrier skill )
	{
		// 条件はなし
		return true;
	}

	// 連携スキル効果をかける対象を取得
	public static List<DREnemyCtrlBase> EnemyCoopCheck( DRData.DRDataActiveSkillActionEnemy skill, DREnemyCtrlBase user )
	{
		// 連携可能者設定は済んでいるか
		if( DREnemyManager.Inst.IsReadyCoopSkill ) {
			// When the manager already reports the cooperative skill as ready, no new list is
			// built and null is returned.
			return null;
		}

		// 連携可能最大数
		int chainCount = 0;
		bool[] elementFlags = null;
		bool[] classFlags = null;
		// Only Damage, Recover and Shield actions can chain. A non-chainable action of these types
		// returns null at once.
		switch( skill.Type ) {
		case EEnemySkillType.Damage:
			{
				var s = (DRData.DRDataActiveSkillActionEnemyDamage)skill;
				if( !s.IsChainable ) {
					return null;
				}
				elementFlags = s.ChainElementFlags;
				classFlags = s.ChainClassFlags;
				// ChainCount is read through .Value; this is the upper limit on the number of
				// enemies returned.
				chainCount = s.ChainCount.Value;
			}
			break;
		case EEnemySkillType.Recover:
			{
				var s = (DRData.DRDataActiveSkillActionEnemyHeal)skill;
				if( !s.IsChainable ) {
					return null;
				}
				elementFlags = s.ChainElementFlags;
				classFlags = s.ChainClassFlags;
				chainCount = s.ChainCount.Value;
			}
			break;
		case EEnemySkillType.Shield:
			{
				var s = (DRData.DRDataActiveSkillActionEnemyShield)skill;
				if( !s.IsChainable ) {
					return null;
				}
				elementFlags = s.ChainElementFlags;
				classFlags = s.ChainClassFlags;
				chainCount = s.ChainCount.Value;
			}
			break;
		}

		// 連携スキル可能な敵がいるか調べる
		List<DREnemyCtrlBase> targetList = new List<DREnemyCtrlBase>();
		var enemyMgr = DREnemyManager.Inst;
		// Candidates come only from AppearedLesserInfos. An enemy joins only if it is not waiting,
		// can act, is not in a special action and is not the user.
		foreach( var enemy in enemyMgr.WaveInfo.AppearedLesserInfos ) {
			var ctrl = enemy.Ctrl;
			if( ctrl.IsWaitSkill ) {
				//待機時間中はスルー
				continue;
			}

			// 行動可能
			if( !ctrl.IsCanSetBattleAbility ) continue;
			// 特殊行動中
			if( ctrl.IsSpecialActionEnemy ) continue;
			// 使用者自身
			if( ctrl == user ) continue;
			// Candidates for which DRUtility.IsOverTargetClassLength returns true are skipped
			// before the class flags are indexed.
			if( DRUtility.IsOverTargetClassLength( ctrl.EnemyUnitData.Class, classFlags.Length ) ) continue;
			// Chaining always requires both the element flag and the class flag to be set; there
			// is no Or form here.
			if( elementFlags[(int)ctrl.Element-1] && classFlags[(int)ctrl.EnemyUnitData.Class-1] ) {
				targetList.Add( ctrl );
			}
		}
		// The list is trimmed only when there are more candidates than ChainCount.
		if( targetList.Count > chainCount ) {
			// 最大数を超えた場合ランダム抽選
			for( int i = 0; i < targetList.Count; i++ ) {
				// UnityEngine.Random.Range with int arguments excludes the upper bound, so rnd is
				// always a valid index. Each position is swapped with a randomly chosen one.
				int rnd = UnityEngine.Random.Range( 0, targetList.Count );
				var tmp = targetList[i];
				targetList[i] = targetList[rnd];
				targetList[rnd] = tmp;
			}
			// After the shuffle, the leading entries are removed so that exactly chainCount
			// remain. For example, 5 candidates with a chainCount of 2 lose indices 0 to 2 and
			// keep the last two.
			targetList.RemoveRange( 0, targetList.Count - chainCount );
		}

		// An empty result is returned as null rather than as an empty list, so callers test for
		// null only.
		if( targetList.Count >= 1 ) {
			return targetList;
		}
		return null;
	}

	// スピードアップ
	private static bool EnemySpeedUpSkill( DRData.DRDataActiveSkillActionEnemySpeedUp skill )
	{
		// 条件はなし
		return true;
	}

	// デクリースキル（スキル使用回数減少）
	private static bool EnemyDecreaseSkill( DRData.DRDataActiveSkillActionEnemyDecreaseSkill skill )
	{
		// 条件はなし
		return true;
	}
	// エンハンスキャンセル
	private static bool EnemyEnhancementCancel( DRData.DRDataActiveSkillActionEnemyEnhancementCancel skill )
	{
		// 条件はなし
		return true;
	}
	
	// バインド
	private static bool EnemyBind( DRData.DRDataActiveSkillActionEnemyBind skill )
	{
		// 条件はなし
		return true;
	}
	
	// ショット時間減少
	private static bool EnemyReduceShotTime( DRData.DRDataActiveSkillActionEnemyReduceShotTime skill )
	{
		// 条件はなし
		return true;
	}

	// 待機時間増加
	private static bool EnemyIncreaseWaitTime( DRData.DRDataActiveSkillActionEnemyIncreaseWaitTime skill )
	{
		// 条件はなし
		return true;
	}

	// プレイヤー減速
	private static bool EnemySlowPlayer( DRData.DRDataActiveSkillActionEnemySlowPlayer skill )
	{
		// 条件はなし
		return true;
	}

	// スキルショット変換
	private static bool EnemyDecreaseShotChangeTime( DRData.DRDataActiveSkillActionEnemyDecreaseShotChangeTime skill )
	{
		// 条件はなし
		return true;
	}

	private static bool PlayerShotConversionSkill( DRData.DRDataActiveSkillActionPlayerShotConversion skill )
	{
		// 敵の弾がflyingに存在するか
		// ヒエラルキー上に無ければスキルは使えない
		UnityEngine.Component[] foundPlayerShot = DRBattleUtility.Inst.RefShotParentTrans.GetComponentsInChildren<DREnemyShotBase>();
		// Usable only while at least one DREnemyShotBase exists under the shot parent.
		// GetComponentsInChildren without arguments skips inactive objects.
		if ( foundPlayerShot.Length > 0 ) 
		{ 
			return true;
		}
		return false;
	}

	private static bool IsDynamicSkill( DRData.EPlayerSkillType type )
	{
		// Combo and Random are the two types whose check depends on their wrapped Action; see
		// PlayerSkillCheck.
		return ( type == DRData.EPlayerSkillType.Combo || DRData.EPlayerSkillType.Random == type );
	}
}
