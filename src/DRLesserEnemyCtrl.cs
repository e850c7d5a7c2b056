/*
 * Drives a grid-placed enemy. Each frame, once its model is loaded, it runs the base update,
 * pushes Idle when its command stack is empty, and then steps its shot controllers. Commands are
 * inspector-assigned components: PushCmd pops the current one, enables the chosen one and pushes
 * it, except while a Die command runs. Init builds shot controllers from the unit's gun set and
 * places the enemy 18 units further along z than its arranged slot, ready for StartQuestStartMove
 * or StartBossHelperMove to walk it in. A weapon swap that arrives while a lock laser is busy is
 * stored and replayed from UpdateShot once that laser ends.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//下級スクリプト
public class DRLesserEnemyCtrl : DREnemyCtrlBase
{
	/// <summary>
	/// Command components that PushCmd enables and pushes; each one a reachable switch case selects
	/// must be assigned, since PushCmd sets enabled on it directly.
	/// </summary>
	[SerializeField]
	protected DREnemyCmdBase CmdIdle;
	[SerializeField]
	protected DREnemyCmdBase CmdWalk;
	[SerializeField]
	protected DREnemyCmdBase CmdDie;
	[SerializeField]
	protected DREnemyCmdBase CmdAttack;
	[SerializeField]
	protected DREnemyCmdBase CmdDeadlineBack;
	[SerializeField]
	protected DREnemyCmdBase CmdPlayerKill;
	[SerializeField]
	protected DREnemyCmdBase CmdEscape;
	[SerializeField]
	protected DREnemyCmdBase CmdCallHelper;

	////////////////////////////////
	public Vector3 StartMoveFrom{ get; set; }
	/// <summary>
	/// Both endpoints are set by InitTransform; StartMoveTo also becomes DefaultPos, and the entry
	/// walks travel from StartMoveFrom to StartMoveTo.
	/// </summary>
	public Vector3 StartMoveTo{ get; set; }

	////////////////////////////////

	protected override void Update()
	{
		// Until the model is loaded the whole frame is skipped, base update included.
		if (!IsLoadedModel)
		{
			return;
		}
		base.Update();
		// Runs after the base update, and weapons are stepped only after a possible Idle push.
		this.WhatToDoNext();
		this.UpdateShot();
	}

	// ボーナス敵スキル発動→ステータスバフ効果
	public override void StartEnemySkill()
	{
		base.StartEnemySkill();
	}

	//デッドラインガードON
	public override void OnDeadlineDamageStart()
	{
		base.OnDeadlineDamageStart();

		//デッドアタック開始
		this.PushCmd(DRConstant.EnemyCmdType.Attack);
	}

	public void OnBattleStartMoveFinished()
	{
		//ゲーム開始時の移動が完了
		DRBattleUtility.Inst.BroadcastMessageForControllers("OnStartEnemyMoved", SendMessageOptions.DontRequireReceiver);
	}

	//ヘルパー登場完了
	protected void OnBossHelperMoveFinished()
	{
		// Invoke finds the target by method name after 0.2 seconds, so the method name string must
		// match the method below.
		this.Invoke("OnBossHelperMoveFinishedInvoke" ,0.2f );
	}
	protected void OnBossHelperMoveFinishedInvoke()
	{
		DREnemyManager enemyMgr = DREnemyManager.Inst;
		// Clears the helper flag, then resets the wave movement controller and rechecks wave
		// movement with false.
		enemyMgr.IsCreateHelper = false;
		enemyMgr.WaveMoveCtrl.Init();//移動方向を逆に
		enemyMgr.CheckWaveMove(false);
	}

	//デッドラインデフォルト帰還完了
	public override void OnDeadlineReturnToDefaultPosXFinished()
	{
		this.Invoke("OnDeadlineReturnToDefaultPosXFinishedInvoke" ,0.2f );
	}
	protected void OnDeadlineReturnToDefaultPosXFinishedInvoke()
	{
		DREnemyManager enemyMgr = DREnemyManager.Inst;
		// Same delayed sequence as the helper finish, but it clears the deadline-return flag
		// instead.
		enemyMgr.IsMoveDeadlineDefaultPosX = false;
		enemyMgr.WaveMoveCtrl.Init();//移動方向を逆に
		enemyMgr.CheckWaveMove(false);
	}

	//クエストシーンが終了
	protected override void OnFinishScene()
	{
		base.OnFinishScene();
		// Cancels every pending Invoke on this component, so the delayed finish handlers above
		// cannot run after the scene ends.
		this.CancelInvoke();
	}

	//敵作成
	public override void Init(DRData.DREnemyBattleInfo enemyInfo, DRCharacterManager manager, int heightCount, int widthCount )
	{
		// Set before base.Init runs.
		this.SetIsCanSetBattleAbility(true);

		base.Init(enemyInfo, manager, heightCount, widthCount );

		//武器作成
		if (this.EnemyUnitData.GunSet != null)
		{
			this.ShotCtrl = new List<DRShotCtrl>();

			// Counts guns so each controller gets its index in the gun list; the third gun gets 2.
			int length = 0;
			foreach ( var value in this.EnemyUnitData.GunSet.GunList)
			{
				// LockLaser shots get the lock-laser subclass, which is what ChangeShot and
				// UpdateShot look for when deferring swaps.
				DRShotCtrl ctrl = (value.Shot.Type == DRData.EShotType.LockLaser) ? new DRLockLaserCtrl() : new DRShotCtrl();
				ctrl.SetLaserShotDirection( length );//シュットの内容(ロックマーカー作成用)
				ctrl.InitializeController( this, value);
				this.ShotCtrl.Add(ctrl);
				length++;
			}
		}

		//バトル開始時の移動
		this.InitTransform( heightCount, widthCount );
		this.InitSkillDelay(enemyInfo);

		// InitTransform must run first because it fills StartMoveFrom; the enemy starts off its
		// slot and later walks to StartMoveTo.
		this.MyTransform.localPosition = StartMoveFrom;

		//移動完了した時の位置
		this.DefaultPos = StartMoveTo;

		//イベントで呼ぶ敵か
		this.IsCallSupportEnemy = enemyInfo.SpawnsSupport;
	}

	//召喚されたジェネラルが武器を変更する
	public bool ChangeShot( DRData.DRDataGunSet gunSet)
	{
		// A null gun set leaves the weapons untouched and still returns true.
		if (gunSet != null)
		{
			//武器作成
			if ( this.ShotCtrl == null) this.ShotCtrl = new List<DRShotCtrl>();

			//ロックオン中は武器を変更できない
			foreach ( DRShotCtrl ctrl in this.ShotCtrl)
			{
				DRLockLaserCtrl laserCtrl = ctrl as DRLockLaserCtrl;
				if (laserCtrl != null)
				{
					// If any lock laser is still running, the swap is deferred: the gun set is
					// stored, the laser gets a callback, and false tells the caller nothing
					// changed. A later deferred call overwrites the stored set, so only the latest
					// one is applied.
					if (!IsEndLaserCtrl(laserCtrl)) {
						laserCtrl.OnCheckTarggeting = IsNotAbleChangeShot;
						TempGunSetData = gunSet;
						return false;
                    }
                    
				}
			}

			// Firing stops before the old controllers are dropped, and each one clears its
			// foretaste effect before the list is emptied.
			this.StopFire();

			//武器は誤差程度の破棄タイミング・生成タイミングで対応
			foreach (DRShotCtrl ctrl in this.ShotCtrl)
			{
				ctrl.DespawnForetasteEffect();
			}
			this.ShotCtrl.Clear();

			// Rebuilds the controllers as Init does, each with its index in the new gun list.
			int length = 0;
			foreach ( var value in gunSet.GunList)
			{
				DRShotCtrl ctrl = null;
				if (value.Shot.Type == DRData.EShotType.LockLaser)
				{
					ctrl = new DRLockLaserCtrl();
				}
				else
				{
					ctrl = new DRShotCtrl();
				}

				ctrl.SetLaserShotDirection( length );//シュットの内容(ロックマーカー作成用)
				ctrl.InitializeController( this, value);
				this.ShotCtrl.Add(ctrl);
				length++;
			}
		}

		// Also reached for a null gun set, where nothing changed.
		return true;
	}

	/// <summary>
	/// Gun set waiting for a lock laser to end; read by IsNotAbleChangeShot.
	/// </summary>
	private DRData.DRDataGunSet TempGunSetData;


	/// <summary>
	/// Called from UpdateShot through the laser's callback; it retries the stored swap and fires
	/// again only when the swap succeeds.
	/// </summary>
	protected void IsNotAbleChangeShot()
	{
		if ( this.ChangeShot( TempGunSetData ))
		{
			this.Fire();
		}
	}

	//敵の場所取得
	protected void InitTransform(int heightCount, int widthCount)
	{
		// Target is the grid arrangement position plus an offset from the unit size; the start
		// point is that target 18 units further along z, so a target z of 4 starts at z 22.
		Vector3 endPos = DRBattleUtility.Inst.GetEnemyArrangePos(heightCount, widthCount) + DRBattleUtility.Inst.GetModelCenterOffset(this.EnemyUnitData.Size);
		this.StartMoveTo = endPos;
		this.StartMoveFrom = new Vector3(endPos.x, endPos.y, endPos.z + 18.0f);
	}

	//スキル発動スタック設置
	public override void InstallSkill()
	{
		base.InstallSkill();
	}

	//スキル発動スタック処理(フリーズ等による行動停止で減少)
	public override void SubSkillDelay()
	{
		base.SubSkillDelay();
	}

	//初期CmdStackの作成
	public override DRCharacterCmdBase PushCmd(DRConstant.EnemyCmdType cmdType)
	{
		// While dying, any request returns the die command without popping it, so death cannot be
		// replaced.
		if ( this.NowCmd as DREnemyCmdDie != null)
		{
			//死亡中は行動しない
			return this.NowCmd;
		}

		//履歴を削除
		this.PopCmd();

		// At most one command is on the stack: the old one was popped above, and a type with no
		// case here pushes nothing and returns null.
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
			case DRConstant.EnemyCmdType.Attack:
			{
				this.CmdAttack.enabled = true;
				setCmd = this.CmdAttack;
				break;
			}
			case DRConstant.EnemyCmdType.DeadLineBack:
			{
				this.CmdDeadlineBack.enabled = true;
				setCmd = this.CmdDeadlineBack;
				break;
			}
			case DRConstant.EnemyCmdType.PlayerKill:
			{
				this.CmdPlayerKill.enabled = true;
				setCmd = this.CmdPlayerKill;
				break;
			}
			case DRConstant.EnemyCmdType.Escape:
			{
				this.CmdEscape.enabled = true;
				setCmd = this.CmdEscape;
				break;
			}
			case DRConstant.EnemyCmdType.CallHelper:
			{
				this.CmdCallHelper.enabled = true;
				setCmd = this.CmdCallHelper;
				break;
			}
		}
		if (setCmd != null)
		{
			// Pushed onto CmdList before OnStartCmd is called on it.
			this.CmdList.Push(setCmd);
			setCmd.OnStartCmd(this);
		}

		return setCmd;
	}
	
	public void StartQuestStartMove( bool useCallBack = false )
	{
		DREnemyCmdWalk walk = this.PushCmd(DRConstant.EnemyCmdType.Walk) as DREnemyCmdWalk;
        
		if (useCallBack)
		{
			// With useCallBack set, the controllers are told when the entry walk finishes.
			walk.DoMovePosition(10f, this.StartMoveFrom, this.StartMoveTo, OnBattleStartMoveFinished, DRConstant.AnimType.Run, true, true);
		}
		else
		{
			walk.DoMovePosition(10f, this.StartMoveFrom, this.StartMoveTo, null, DRConstant.AnimType.Run, true, true);
		}
	}
	
	public void SettingNextWaveStartPos()
	{
		// Moves straight to the entry target without walking.
		MyTransform.localPosition = StartMoveTo;
	}
	
	public void StartBossHelperMove( bool useCallBack = false )
	{
		DREnemyCmdWalk walk = this.PushCmd(DRConstant.EnemyCmdType.Walk) as DREnemyCmdWalk;
        
		if (useCallBack)
		{
			// The helper's target is moved forward along z by the wave's AddHelperSlideValue; a
			// slide of 2 turns a target z of 4 into 6.
			walk.DoMovePosition(10f, StartMoveFrom, StartMoveTo + Vector3.forward * DREnemyManager.Inst.WaveInfo.AddHelperSlideValue, OnBossHelperMoveFinished, DRConstant.AnimType.NextWaveMove, true, true);
		}
		else
		{
			walk.DoMovePosition(10f, StartMoveFrom, StartMoveTo + Vector3.forward * DREnemyManager.Inst.WaveInfo.AddHelperSlideValue, null, DRConstant.AnimType.NextWaveMove, true, true);
		}

		// The voice coroutine runs alongside the walk; the shadow is then attached to the model
		// and its sync object activated.
		StartCoroutine(PlayHelperVoice());
		
		SetShadowObj( RefModelObject );
		
		ShadowSyncPosition.gameObject.SetActive(true);
	}

	private IEnumerator PlayHelperVoice()
	{
		// Waits a random 0 to 1.5 seconds, that is 3 times a value from 0 to 0.5.
		yield return new WaitForSeconds(3.0f * UnityEngine.Random.Range(0f, 0.5f));
		SysGame.Sound.PlayVoiceEnemy(DRData.EVoiceType.EnemyBossHelper, "VO_Enm_BossHelper", RefModelObject, EnemyUnitData, EnemyBattleInfo.EnemyUnit.SortOrder);
	}
	
	//=======================================================================
	#region 動作操作系
	//=======================================================================
	//通常動作を作成する①
	protected void WhatToDoNext()
	{
		// Pushes Idle only when CmdList is empty and the model reference exists, so a finished
		// command falls back to Idle.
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
		// No gun set at Init means no controllers and no shooting.
		if (this.ShotCtrl == null)
		{
			return;
		}

		if (!IsCanActiveMove)
		{
			// While the enemy cannot act, only the foretaste of shots already in that phase keeps
			// updating; the shots themselves do not advance.
			for (int i = 0, imax = this.ShotCtrl.Count; i < imax; i++)
			{
				if (this.ShotCtrl[i].IsShotForetasteTime)
				{
					this.ShotCtrl[i].UpdateEnemyForetaste();
				}
			}
			return;
		}

		if (DRTime.GetTimeScale(DRTime.Group.EnemyUnit) <= 0.0f)
		{
			return;
		}

		DRLockLaserCtrl endLaserCtrl = null;
		// Stays true only if every controller reports IsFireEnd this frame; an empty list also
		// leaves it true.
		bool isEndApplyForetaste = true;

		foreach ( var value in this.ShotCtrl)
		{
			value.Update();

			if (!value.IsFireEnd)
			{
				isEndApplyForetaste = false;
			}
			// The lock laser holding a pending swap callback is kept, so the pending swap
			// waits on that one.
			if (value is DRLockLaserCtrl && ((DRLockLaserCtrl)value).OnCheckTarggeting != null) endLaserCtrl = (DRLockLaserCtrl)value;
		}

		// When the laser holding the pending-swap callback has ended, the callback runs once and
		// is then cleared. If several lasers hold one, only the last in the list is checked this
		// frame.
		if (endLaserCtrl != null && IsEndLaserCtrl(endLaserCtrl) && endLaserCtrl.OnCheckTarggeting != null)
		{
			endLaserCtrl.OnCheckTarggeting();
			endLaserCtrl.OnCheckTarggeting = null;
		}

		// For shot-only abilities the ability flag is re-enabled once every shot has finished
		// firing.
		if (UseBattleAbilityType == DRConstant.EnemyBattleAbilityType.ShotOnly && isEndApplyForetaste)
		{
			SetIsCanSetBattleAbility(true);
		}
	}

	public override void ProcShotWhenBreak()
	{
		// Firing just stops here, without the timed restart the pop enemy uses.
		this.StopFire();
	}
	#endregion
	
	#region 死亡

	//死亡イベント
	protected override void Dead( DRPlayerShotBase causeShot, DRPlayerCtrl causeSkillUser, bool isBattleItemSkill )
	{
		// Base death handling runs first; removal goes through DestroyEnemyObj, whereas the pop
		// enemy uses DestroyPopEnemyObj.
		base.Dead(causeShot, causeSkillUser, isBattleItemSkill );
		//範囲内のオブジェクトを破壊して削除
		DREnemyManager.Inst.DestroyEnemyObj(this);

		//取りあえずドロップの消し方
		this.HpSlider.AlwaysDisp = false;//ダウン時にHPゲージを非表示にする
		// スキル重ねるとスキル開始前に死によるアイコンで赤くなるように
		if (this.SkillIconAnim != null) this.SkillIconAnim.PlayDeadCancelAnim();

		//射撃は停止
		this.StopFire();
	}

	protected bool IsEndLaserCtrl(DRLockLaserCtrl LaserCtrl)
	{
		// Both the swap check and UpdateShot use this one end test.
		return LaserCtrl.IsEndLaserCtrl();
	}
	#endregion
}
