/*
 * Drives an enemy placed from a pop point instead of a grid slot. Each frame, once its model is
 * loaded, it runs the base update, pushes Idle when its command stack is empty, and steps its shot
 * controllers. Init parks it at local x 20 and builds plain shot controllers; InitQuestStartMove
 * must run before StartQuestStartMove, since it sets the walk endpoints. A break stops fire for 2
 * seconds of enemy time, after which UpdateShot restarts firing.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class DRPopEnemyCtrl : DREnemyCtrlBase
{
	[SerializeField]
	protected DREnemyCmdBase CmdIdle;
	[SerializeField]
	protected DREnemyCmdBase CmdWalk;
	[SerializeField]
	protected DREnemyCmdBase CmdDie;
	[SerializeField]
	protected DREnemyCmdBase CmdPatternMove;
	
	////////////////////////////////
	public Vector3 StartMoveFrom{ get; set; }
	public Vector3 StartMoveTo{ get; set; }
	
	public bool IsAttack
	{
		// True only while the current command is a pattern move reporting an attack; any other
		// command gives false.
		get { return this.NowCmd is DREnemyCmdPatternMove ? (( DREnemyCmdPatternMove )this.NowCmd).IsAttack : false; }
	}
	
	////////////////////////////////
	
	protected override void Update()
	{
		if (!IsLoadedModel)
		{
			return;
		}
		base.Update();
		this.WhatToDoNext();
		this.UpdateShot();
	}
	
	//デッドラインガードON
	public override void OnDeadlineDamageStart()
	{
		base.OnDeadlineDamageStart();
		
		//デッドアタック開始
		var attackCmd = this.NowCmd as DREnemyCmdPatternMove;
		// No attack command is pushed. The deadline only switches a running pattern move into
		// attack, and otherwise nothing happens.
		if (attackCmd != null)
		{
			attackCmd.SetAttack();
		}
	}
	
	public void OnBattleStartMoveFinished()
	{
		//ゲーム開始時の移動が完了
		DRBattleUtility.Inst.BroadcastMessageForControllers("OnStartEnemyMoved", SendMessageOptions.DontRequireReceiver);
	}

	//敵作成
	public void Init(DRData.DREnemyBattleInfo enemyInfo, DRCharacterManager manager,  DRData.DRDataWaveEnemyPopPoint popPoint, DRPopEnemyResumeData.DRPopEnemyUnitResumeData resumeData )
	{
		this.SetIsCanSetBattleAbility(true);
		
		// Grid counts are passed as 0; the position is set below instead.
		base.Init(enemyInfo, manager, 0, 0);

		this.PopPoint = popPoint;
		this.ResumeData = resumeData;
        
		// Shots are built through ChangeShot, which skips building when the gun set is null.
		this.ChangeShot(this.EnemyUnitData.GunSet);

		//バトル開始時の移動
		this.InitSkillDelay(enemyInfo);
		
		this.MyTransform = this.transform;
		// DefaultPos below is taken from this parked world position, not from StartMoveTo.
		this.MyTransform.localPosition = new Vector3( 20, 0, 0 );//マスクの外にだして開始位置が見えないように
		
		//移動完了した時の位置
		this.DefaultPos = this.MyTransform.position;

		//イベントで呼ぶ敵か
		this.IsCallSupportEnemy = enemyInfo.SpawnsSupport;
	}

	public DRData.DRDataWaveEnemyPopPoint PopPoint{ get; protected set; }

	public DRPopEnemyResumeData.DRPopEnemyUnitResumeData ResumeData{ get; protected set; }

	//召喚されたジェネラルが武器を変更する
	public void ChangeShot( DRData.DRDataGunSet gunSet)
	{
		// A null gun set leaves existing controllers as they are. Every gun gets a plain
		// DRShotCtrl whatever its shot type, indexed by its position in the gun list.
		if (gunSet != null)
		{
			//武器作成
			if ( this.ShotCtrl == null) this.ShotCtrl = new List<DRShotCtrl>();

			this.ShotCtrl.Clear();

			int length = 0;
			foreach ( var value in gunSet.GunList)
			{
				DRShotCtrl ctrl = new DRShotCtrl();
				ctrl.SetLaserShotDirection( length );//シュットの内容(ロックマーカー作成用)
				ctrl.InitializeController( this, value);
				this.ShotCtrl.Add(ctrl);
				length++;
			}
		}
	}

	//初期CmdStackの作成
	public override DRCharacterCmdBase PushCmd(DRConstant.EnemyCmdType cmdType)
	{
		// A running die command blocks every other request and is returned unchanged.
		if ( this.NowCmd as DREnemyCmdDie != null)
		{
			//死亡中は行動しない
			return this.NowCmd;
		}

		//履歴を削除
		this.PopCmd();
		
		// Types other than these four push nothing and return null, after the old command has
		// already been popped.
		DREnemyCmdBase setCmd = null;
		switch (cmdType)
		{
		case DRConstant.EnemyCmdType.Idle:
		{
			this.CmdIdle.enabled = true;
			setCmd = this.CmdIdle;
			break;
		}
		case DRConstant.EnemyCmdType.Walk:
		{
			this.CmdWalk.enabled = true;
			setCmd = this.CmdWalk;
			break;
		}
		case DRConstant.EnemyCmdType.Die:
		{
			this.CmdDie.enabled = true;
			setCmd = this.CmdDie;
			break;
		}
		case DRConstant.EnemyCmdType.PatternMove:
		{
			this.CmdPatternMove.enabled = true;
			setCmd = this.CmdPatternMove;
			break;
		}
		}
		if (setCmd != null)
		{
			this.CmdList.Push(setCmd);
			setCmd.OnStartCmd(this);
		}
		
		return setCmd;
	}

	//スキル発動スタック処理(フリーズ等による行動停止で減少)
	public override void SubSkillDelay()
	{
		base.SubSkillDelay();
	}
	
	public void InitQuestStartMove( float PosX, float PosZ )
	{
		// Keeps the current height and starts 18 units further along z than the target; PosZ 3
		// walks from z 21 to z 3.
		this.StartMoveFrom = new Vector3(PosX, MyTransform.localPosition.y, PosZ + 18.0f );
		this.StartMoveTo = new Vector3(PosX, MyTransform.localPosition.y, PosZ );
	}

	public void StartQuestStartMove( bool useCallBack = false)
	{
		DREnemyCmdWalk walk = this.PushCmd(DRConstant.EnemyCmdType.Walk) as DREnemyCmdWalk;
        
		if (useCallBack)
		{
			walk.DoMovePosition(10f, this.StartMoveFrom, this.StartMoveTo, OnBattleStartMoveFinished, DRConstant.AnimType.Run, true, true);
		}
		else
		{
			walk.DoMovePosition(10f, this.StartMoveFrom, this.StartMoveTo, null, DRConstant.AnimType.Run, true, true);
		}
	}
	
	public void SettingNextWaveStartPos()
	{
		// Moves straight to the entry target, skipping the walk.
		MyTransform.localPosition = StartMoveTo;
	}
	
	//=======================================================================
	#region 動作操作系
	//=======================================================================
	//通常動作を作成する①
	protected void WhatToDoNext()
	{
		// Pushes Idle only when CmdList is empty and the model exists.
		this.DecideAct();
	}
	
	//立ち止まりが終わったら移動
	protected void DecideAct()
	{
		//立ち止まりとかしてる最中は新しく作製しない
		if (0 < this.CmdList.Count)
		{
			return;
		}
		
		//まだ初期化が済んでない時は行動しない
		if (this.RefModelObject == null)
		{
			return;
		}
		//立ち止まる
		this.PushCmd(DRConstant.EnemyCmdType.Idle);
	}
	
	#endregion
	
	#region 射撃関係1
	//射撃関係1開始
	protected void UpdateShot()
	{
		if (this.ShotCtrl == null)
		{
			return;
		}
		
		if (!IsCanActiveMove)
		{
            // While the enemy cannot act, only foretaste updates run.
            foreach(var shotctrl in ShotCtrl)
            {
                if (shotctrl.IsShotForetasteTime)
                {
                    shotctrl.UpdateEnemyForetaste();
                }
            }
			return;
		}
		
		if (DRTime.GetTimeScale(DRTime.Group.EnemyUnit) <= 0.0f)
		{
			return;
		}
		
		// Break cooldown counts down by the enemy group's delta time. At 0.5 per frame, 2 seconds
		// takes four frames; Fire runs on the frame it reaches zero, and the shots update that
		// same frame.
		if (this.ShotStopTime > 0.0f)
		{
			this.ShotStopTime -= DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];
			
			if (this.ShotStopTime <= 0.0f)
			{
				this.Fire();
			}
			else
			{
				return;
			}
		}
		
		foreach ( var value in this.ShotCtrl)
		{
			value.Update();
		}
	}

	// 下級は射撃を急停止する
	protected float ShotStopTime;
	/// <summary>
	/// Stops fire and starts the 2-second cooldown that UpdateShot counts down before firing again;
	/// another break resets it to 2.
	/// </summary>
	public override void ProcShotWhenBreak()
	{
		this.StopFire();
		ShotStopTime = 2;
	}
	#endregion
	
	#region 死亡
	
	//死亡イベント
	protected override void Dead( DRPlayerShotBase causeShot, DRPlayerCtrl causeSkillUser, bool isBattleItemSkill )
	{
		// Same teardown as the grid enemy, except that removal goes through DestroyPopEnemyObj.
		base.Dead(causeShot, causeSkillUser, isBattleItemSkill );
		//範囲内のオブジェクトを破壊して削除
		DREnemyManager.Inst.DestroyPopEnemyObj(this);
		
		//取りあえずドロップの消し方
		this.HpSlider.AlwaysDisp = false;//ダウン時にHPゲージを非表示にする
		// スキル重ねるとスキル開始前に死によるアイコンで赤くなるように
		if (this.SkillIconAnim != null)this.SkillIconAnim.PlayDeadCancelAnim();
        
		//射撃は停止
		this.StopFire();
	}
	#endregion
}
