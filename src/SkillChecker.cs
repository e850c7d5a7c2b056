/*
 * Static helpers for skill checks during battle. One tells whether a player's skill keeps a charge
 * going, and the others list which living enemies in the current wave's counter list would react
 * to a skill.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DRData;

public static class SkillChecker
{
	#region パブリック変数
	#endregion

	#region プライベート変数
	#endregion

	#region プロパティ
	#endregion

	#region パブリック関数
	//スキル使用中のチャージスキルの有無(チャージスキル継続が目的)
	public static bool HasChargeSkill( DRPlayerCtrl player )
	{
		bool upAmount = false;
		// Returns true if the player's own skill is a charge skill or the unit's active skill
		// contains one; SkillData must not be null.
		if( player.SkillData.Type == EPlayerSkillType.ChargeSkill ){
			upAmount = true;
		}else if(player.UnitData.ActiveSkill.ContainsChargeSkill() == true){
			upAmount = true;
		}
		return upAmount;
	}

	//反応スキルを持つ敵を取得
	public static List<DREnemyCtrlBase> GetSkillCounterEnemies(DRPlayerCtrl skillUser)
	{
		//現在のエネミーを取得
		var enemies = new List<DREnemyCtrlBase>( DREnemyManager.Inst.WaveInfo.CounterInfos );

		var reactEnemies = new List<DREnemyCtrlBase>();
		// Works on a copy of the counter list and skips enemies with no HP left. Each other enemy
		// is added once per react skill it returns, so an enemy answering with two skills appears
		// twice.
		for( int i = 0; i < enemies.Count; i++ ) {
			if(enemies[i].InstanceData.Hp <= 0){ continue; }

			//反応するスキルがあるかチェック
			var reactSkills = enemies[i].CheckInvocationPossibleReactSkill( skillUser.UnitData.ActiveSkill, skillUser.UnitData.Element);
			if(reactSkills == null || reactSkills.Count == 0){ continue; }

			//同時攻撃などはDRDataEnemyReactSkillのリストが複数個返ってくるので
			//受け取った数だけ設定しなおす
			for( int j = 0; j < reactSkills.Count; j++ ) {
				reactEnemies.Add( enemies[i] );
			}
		}

		return reactEnemies;
	}

	//反応スキルを持つ敵を取得 (発動したスキル指定)
	public static List<DREnemyCtrlBase> GetSkillCounterEnemies(DRPlayerCtrl skillUser, DRDataActiveSkillPlayer skill)
	{
		//現在のエネミーを取得
		var enemies = new List<DREnemyCtrlBase>( DREnemyManager.Inst.WaveInfo.CounterInfos );

		var reactEnemies = new List<DREnemyCtrlBase>();
		// Uses the same filter as the overload above, but checks the given skill instead of the
		// unit's active skill.
		for( int i = 0; i < enemies.Count; i++ ) {
			if(enemies[i].InstanceData.Hp <= 0){ continue; }

			//反応するスキルがあるかチェック
			var reactSkills = enemies[i].CheckInvocationPossibleReactSkill( skill, skillUser.UnitData.Element);
			if(reactSkills == null || reactSkills.Count == 0){ continue; }

			//同時攻撃などはDRDataEnemyReactSkillのリストが複数個返ってくるので
			//受け取った数だけ設定しなおす
			for( int j = 0; j < reactSkills.Count; j++ ) {
				reactEnemies.Add( enemies[i] );
			}
		}

		return reactEnemies;
	}
	#endregion

	#region プライベート関数
	#endregion

	#region デリゲートFunc
	#endregion

	#region 外部コールバック
	#endregion
}
