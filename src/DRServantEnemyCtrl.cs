/*
 * Controls a summoned minor enemy. Init fills in its data from the battle info, builds its AI,
 * model and shot controllers, and starts skill delays only for skill servants or enemies that can
 * counter. Each frame after the model loads, Update runs the base update, pushes an Idle command
 * when the command stack is empty, and updates shooting. A shield break pauses fire for two
 * seconds, after which firing resumes. Death removes the servant through the enemy manager, hides
 * its HP bar and stops fire.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 召喚する雑魚敵制御
/// </summary>
public class DRServantEnemyCtrl : DREnemyCtrlBase
{
	// コマンドリスト
	[SerializeField]
	protected DREnemyCmdBase CmdIdle = null;
	[SerializeField]
	protected DREnemyCmdBase CmdDie = null;
	[SerializeField]
	protected DREnemyCmdBase CmdServantMove = null;
	[SerializeField]
	protected DREnemyCmdBase CmdEscape = null;

	/// <summary>
	/// Countdown in seconds during which shots are held after a shield break. ProcShotWhenBreak
	/// sets it to 2.
	/// </summary>
	protected float ShotStopTime;

	public int ServantOwnerNumber { get; protected set; }

	// ----------------------------------------
	// プロパティ
	// ----------------------------------------

	protected override void Update()
	{
		// Nothing, base update included, runs until the model has loaded.
		if(IsLoadedModel == false)
		{
			return;
		}

		base.Update();

		WhatToDoNext();
		
		UpdateShot();
	}

	/// <summary>
	/// スキル発動
	/// </summary>
	public override void StartEnemySkill()
	{
		base.StartEnemySkill();
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Init(DRData.DREnemyBattleInfo enemyInfo, DRCharacterManager manager, int servantOwnerNumber, bool isMoleBehavior, bool isSkillServant)
	{
		// モグラ行動する
		if(isMoleBehavior == true)
		{
			// The ability flag follows the mole-behavior argument.
			this.SetIsCanSetBattleAbility(true);
		}
		else
		{
			this.SetIsCanSetBattleAbility(false);
		}

		IsMoleBehavior = isMoleBehavior;

		// スキル召喚フラグ
		IsSkillServant = isSkillServant;

		////////////////////////////////////////////
		// データ類
		////////////////////////////////////////////
		this.EnemyUnitData = enemyInfo.EnemyUnit;
		this.EnemyBattleInfo = enemyInfo;
		this.InstanceData = new DREnemyInstanceData(this.EnemyBattleInfo.HP);
		// Max HP is taken from the starting HP of the battle info.
		this.MaxHp = this.InstanceData.Hp;
		this.Manager = manager;

		// 被ダメージ軽減率
		this.ShieldReduceRatio = new float[]{-1f,-1f,-1f,-1f,-1f,-1f};

		this.DieAnimType = DRConstant.AnimType.ShotDie00;

		// 使用する戦闘用スキル
		this.UseAbilityList = new List<DRData.DRDataBattleAbility>();
		this.UseShootBackList = new List<DRData.DRDataGunSet>();

		// 戦闘用スキル抽選管理部
		this.BattleAbilityLotManager = new DREnemyBattleAbilityLotManager();

		// 属性
		this.Element = this.EnemyUnitData.Element;

		// 召喚者番号
		ServantOwnerNumber = servantOwnerNumber;
		
		// 実態
		this.MyTransform = this.transform;
		this.MyTransform.localPosition = new Vector3(10f,0f,0f);

		// 弾ヒットチェック処理部
		InitHitItemCtrl();

		////////////////////////////////////////////
		// AI設定
		////////////////////////////////////////////
		this.AttachDecisionData();

		// キャラクター
		this.LoadCharacter();

			// 厳選した戦闘用スキル設定
			this.SetUseBattleAbilityList(0);

			// 反撃する
			if(EnemyUnitData.IsCanCounter == true)
			{
				// 特殊行動ON
				IsCanSpecialAction = true;
				IsSpecialActionEnemy = true;
			}

		// 弾
		this.ChangeShot(this.EnemyUnitData.GunSet);

		// スキル召喚が可能なら
		if(isSkillServant == true || EnemyUnitData.IsCanCounter == true)
		{
			// Skill delay is set up only for skill servants or enemies that can counter.
			InitSkillDelay(enemyInfo);
		}
	}
	
	/// <summary>
	/// 外見やモーション変更
	/// </summary>
	public void ChangeShot(DRData.DRDataGunSet gunSet)
	{
		// A null gun set leaves the current shot controllers unchanged.
		if(gunSet != null)
		{
			if(ShotCtrl == null){ ShotCtrl = new List<DRShotCtrl>(); }

			ShotCtrl.Clear();

			int count = 0;
			foreach(DRData.DRDataGun gun in gunSet.GunList)
			{
				DRShotCtrl shotCtrl = new DRShotCtrl();

				// Each gun's position in the list is passed as its laser direction index, so the
				// third gun gets 2.
				shotCtrl.SetLaserShotDirection(count);
				shotCtrl.InitializeController(this, gun);

				ShotCtrl.Add(shotCtrl);
				count++;
			}
		}
	}

	/// <summary>
	/// コマンド設定
	/// </summary>
	public override DRCharacterCmdBase PushCmd(DRConstant.EnemyCmdType cmdType)
	{
		// Once the die command is running it is never replaced; it is returned as is.
		if(this.NowCmd as DREnemyCmdDie != null)
		{
			return this.NowCmd;
		}

		// 上書
		PopCmd();
	
		DREnemyCmdBase cmd = null;

		switch (cmdType)
		{
			// 待機
		case DRConstant.EnemyCmdType.Idle :
			CmdIdle.enabled = true;
			cmd = CmdIdle;
			break;

			// 死亡
		case DRConstant.EnemyCmdType.Die :
			CmdDie.enabled = true;
			cmd = CmdDie;
			break;

			// 雑魚移動して配置
		case DRConstant.EnemyCmdType.ServantMove :
			CmdServantMove.enabled = true;
			cmd = CmdServantMove;
			break;
			
			// 逃げる
		case DRConstant.EnemyCmdType.Escape :
			CmdEscape.enabled = true;
			cmd = CmdEscape;
			break;
		}

		if(cmd != null)
		{
			this.CmdList.Push(cmd);
			cmd.OnStartCmd(this);
		}
	
		return cmd;
	}

	/// <summary>
	/// フレームスキル減らす
	/// </summary>
	public override void SubSkillDelay()
	{
		base.SubSkillDelay();
	}

	protected void WhatToDoNext()
	{
		DecideAct();
	}

	protected void DecideAct()
	{
		// コマンドが入っていなければ抽選入る
		if(0 < this.CmdList.Count)
		{
			return;
		}

		// モデル読み込みが終わっていなければ抽選行かない
		if(RefModelObject == null)
		{
			return;
		}

		//コマンド実行中なので、次のコマンドを抽選して設定
		this.PushCmd(DRConstant.EnemyCmdType.Idle);
	}

	protected void UpdateShot()
	{
		if(ShotCtrl == null){ return; }

		////////////////////////////////////////
		// 行動封印中は予兆だけ更新
		////////////////////////////////////////
		if(IsCanActiveMove == false)
		{
			foreach(DRShotCtrl shotCtrl in ShotCtrl)
			{
				if(shotCtrl.IsShotForetasteTime == true)
				{
					shotCtrl.UpdateEnemyForetaste();
				}
			}
		
			return;
		}


		// フィーバー演出
		if((DRTime.GetTimeScale(DRTime.Group.EnemyUnit) <= 0f))
		{
			return;
		}
		
		if(this.ShotStopTime > 0f)
		{
			// Counts down on the enemy clock. On the frame it reaches zero, Fire is called and the
			// gun updates below run in the same frame.
			this.ShotStopTime -= DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];
			if(this.ShotStopTime <= 0f)
			{
				this.Fire();
			}
			else
			{
				return;
			}
		}

		// シールド無くても撃つ
		foreach(DRShotCtrl shotCtrl in ShotCtrl)
		{
			shotCtrl.Update();
		}
	}

	/// <summary>
	/// シールド破壊したときの処理
	/// </summary>
	public override void ProcShotWhenBreak()
	{
		StopFire();
		this.ShotStopTime = 2f;
	}
	

	protected override void Dead(DRPlayerShotBase causeShot, DRPlayerCtrl causeSkillUser, bool isBattleItemSkill)
	{
		// The base death handling runs first, before the servant is removed and its HP bar and
		// fire are stopped.
		base.Dead(causeShot, causeSkillUser, isBattleItemSkill);
		
		// 雑魚敵除去
		DREnemyManager.Inst.DestroyServantEnemyObj(this);
		
		// HPスライダー非表示
		HpSlider.AlwaysDisp = false;
		
		// スキルアイコンアニメ再生
		if(SkillIconAnim != null)
		{
			SkillIconAnim.PlayDeadCancelAnim();
		}
		
		this.StopFire();
	}
}
