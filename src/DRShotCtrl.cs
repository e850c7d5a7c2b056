/*
 * Runs one shooter's firing cycle (player, support option or enemy) as a state machine whose six
 * states live in StateList, indexed by their ShotStateType value. A cycle runs WaitToShoot,
 * FirstShotTiming, ShotForetasteTime (charge and warning effects), RapidFire (spawning shot
 * objects), then ShotInterval. ShotInterval loops back to the charge state, or ends in Finished
 * once the gun's fire count or a pending stop is reached. Every timer counts down with its
 * TimeGroup's delta, and any overshoot past zero is carried into the next timer through
 * _additionalTimeError. One of the InitializeController overloads must run before Update, Fire or
 * the other state-changing calls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//--- Description ---//
// 弾の管理クラス //
//-------------------//
public class DRShotCtrl
{
	/// <summary>
	/// Counts down the gun's first-fire delay before the first charge of a firing run, and arms the
	/// player's shot animation.
	/// </summary>
	protected class DRFirstShotTimingState : DRState<DRShotCtrl>
	{
		/// <summary>
		/// Seconds left before the charge state. It can go negative by the frame's overshoot, which
		/// is handed on through SaveAdditionalTimeError.
		/// </summary>
		private float FirstShotTiming;

		public DRFirstShotTimingState()
			: base((int)DRConstant.ShotStateType.FirstShotTiming, "FirstShotTiming")
		{
		}

		public override void Enter(DRShotCtrl owner)
		{
			base.Enter(owner);
			// Without gun data there is nothing to time, so the controller parks in WaitToShoot,
			// which itself idles while GunData is null.
			if (owner.GunData == null)
			{
				owner.StateMachine.ChangeShotState(owner.StateList[(int)DRConstant.ShotStateType.WaitToShoot]);
				return;
			}
			FirstShotTiming = owner.GunData.FirstFireDelay;
			// FireCount is reset here, so each run through this state starts a fresh count that
			// ShotInterval compares against GunData.FireCount.
			owner.FireCount = 0;
			if (owner.ShotCtrlType == DRConstant.ShotCtrlType.PlayerShotCtrl)
			{
				owner.IsPlayShotAnim = true;
			}
			ResetPlayerRotationAndShadow(owner);
		}

		private void ResetPlayerRotationAndShadow(DRShotCtrl owner)
		{
			// Only resets a lying player's pose, and only while at least one enemy is still alive.
			if (owner.PlayerCtrl != null && owner.PlayerCtrl.IsLying && !DREnemyManager.Inst.AreAllEnemiesDead)
			{
				owner.PlayerCtrl.ResetPlayerRotationAndShadow();
			}
		}

		public override void Update(DRShotCtrl owner)
		{
			base.Update(owner);
			// While a player or option cannot shoot, the timer is frozen and the carried time
			// error is left unconsumed for a later frame.
			if ((owner.ShotCtrlType == DRConstant.ShotCtrlType.PlayerShotCtrl || owner.ShotCtrlType == DRConstant.ShotCtrlType.OptionShotCtrl) && owner.PlayerCtrl != null && !owner.PlayerCtrl.GetCanUseShot())
			{
				return;
			}
			if (owner.ShotCtrlType == DRConstant.ShotCtrlType.PlayerShotCtrl && owner.PlayerCtrl != null && !owner.PlayerCtrl.IsCanCalcActiveTime)
			{
				return;
			}
			// Subtracts this frame's delta plus any overshoot carried from the previous timer.
			// Example: with 0.1 s left and a 0.15 s delta the timer reaches -0.05, and
			// SaveAdditionalTimeError stores +0.05, so the charge timer loses that extra time on
			// its first frame.
			FirstShotTiming -= DRTime.deltaTime[(int)owner.TimeGroup] + owner.GetAndResetAdditionalTimeError();
			if (owner.IsPlayShotAnim)
			{
				owner.PlayShotAnim(FirstShotTiming);
			}
			if (FirstShotTiming <= 0f)
			{
				owner.SaveAdditionalTimeError(FirstShotTiming);
				owner.StateMachine.ChangeShotState(owner.StateList[(int)DRConstant.ShotStateType.ShotForetasteTime]);
			}
		}

		public override void Exit(DRShotCtrl owner)
		{
			base.Exit(owner);
		}
	}

	/// <summary>
	/// Charge phase: shows warning effects and plays the charge sound while ChargeTime runs down,
	/// then hands over to RapidFire.
	/// </summary>
	protected class DRShotForetasteTimeState : DRState<DRShotCtrl>
	{
		private float chargeTime;

		public DRShotForetasteTimeState()
			: base((int)DRConstant.ShotStateType.ShotForetasteTime, "ShotForetasteTime")
		{
		}

		public override void Enter(DRShotCtrl owner)
		{
			base.Enter(owner);
			// Reads GunData without a null check, so entering this state requires gun data to be
			// set.
			chargeTime = owner.GunData.ChargeTime;

			// 貯め時間が0秒以下の場合は、貯め状態をスキップする.
			if (chargeTime <= 0f)
			{
				// Returning here skips every effect and the charge sound, so a gun with no charge
				// time goes straight to firing.
				owner.StateMachine.ChangeShotState(owner.StateList[(int)DRConstant.ShotStateType.RapidFire]);
				return;
			}

			CreatePlayerForetasteEffect(owner);
			CreateEnemyForetasteEffect(owner);
			if (owner.ShotCtrlType == DRConstant.ShotCtrlType.EnemyShotCtrl)
			{
				// Enemies arm the shot animation here, while players arm it in FirstShotTiming and
				// ShotInterval.
				owner.IsPlayShotAnim = true;
			}
		}

		public override void Update(DRShotCtrl owner)
		{
			base.Update(owner);
			UpdatePlayerForetastePosition(owner);
			UpdateEnemyForetastePosition(owner);
			chargeTime -= DRTime.deltaTime[(int)owner.TimeGroup] + owner.GetAndResetAdditionalTimeError();
			if (owner.IsPlayShotAnim)
			{
				owner.PlayShotAnim(chargeTime);
			}
			if (chargeTime <= 0f)
			{
				owner.SaveAdditionalTimeError(chargeTime);
				owner.StateMachine.ChangeShotState(owner.StateList[(int)DRConstant.ShotStateType.RapidFire]);
			}
			// A dying enemy drops its generic warning effect at once rather than waiting for Exit.
			// The laser warning is left for Exit.
			if (owner.ShotCtrlType == DRConstant.ShotCtrlType.EnemyShotCtrl && owner.ForetasteEffect != null && owner.EnemyCtrl.IsDying)
			{
				owner.ForetasteEffect.Despawn();
				owner.ForetasteEffect = null;
			}
			if (owner.LaserForetasteEffect != null)
			{
				// The laser warning is hidden, not despawned, while touch control blocks shooting,
				// so it reappears when the input flips back.
				owner.LaserForetasteEffect.Effect.SetActive(!owner.IsDisableShotByTouchControl);
			}
		}

		/// <summary>
		/// Releases both warning effects so none outlives the charge phase. Each is nulled after
		/// Despawn so later checks see it gone.
		/// </summary>
		public override void Exit(DRShotCtrl owner)
		{
			base.Exit(owner);
			if (owner.ForetasteEffect != null)
			{
				owner.ForetasteEffect.Despawn();
				owner.ForetasteEffect = null;
			}
			if (owner.LaserForetasteEffect != null)
			{
				owner.LaserForetasteEffect.Despawn();
				owner.LaserForetasteEffect = null;
			}
		}

		/// <summary>
		/// Player side: only laser guns get a warning effect, which starts at the player's position
		/// turned by GunData.Angle about the vertical axis.
		/// </summary>
		private void CreatePlayerForetasteEffect(DRShotCtrl owner)
		{
			if (owner.ShotCtrlType != DRConstant.ShotCtrlType.PlayerShotCtrl)
			{
				return;
			}
			if (owner.GunData.Shot.Type != DRData.EShotType.Laser)
			{
				return;
			}

			Quaternion IniRot = Quaternion.Euler(new Vector3(0f, owner.GunData.Angle, 0f));

			// Despawns any leftover warning first, so repeated charges never stack two effects.
			if (owner.LaserForetasteEffect != null)
			{
				owner.LaserForetasteEffect.Despawn();
				owner.LaserForetasteEffect = null;
			}
			DRObjectRecycleManager.LaserEffectID EffectID = DRObjectRecycleManager.LaserEffectID.PlayerLaserForetaste;
			DRData.DRDataShotLaser LaserData = owner.GunData.Shot as DRData.DRDataShotLaser;
			// Lasers flagged IsSingleHitLaser use the beam warning instead of the laser one.
			if (LaserData != null && LaserData.IsSingleHitLaser)
			{
				EffectID = DRObjectRecycleManager.LaserEffectID.PlayerBeamForetaste;
			}
			owner.LaserForetasteEffect = DRObjectRecycleManager.Inst.GetLaserShotForetasteEffect(EffectID);

			// 溜め演出エフェクトの設定.
			Vector3 Offset = Vector3.zero;
			// Setup runs only when a PlayerCtrl is present. The color and Play calls below run
			// either way.
			if (owner.PlayerCtrl != null)
			{
				owner.LaserForetasteEffect.Setup(DRTime.Group.PlayerShot, DRBattleUtility.Inst.RefShotEffectTrans, owner.PlayerCtrl.MyTransform.position, IniRot);
			}
			owner.LaserForetasteEffect.EffectColor = DRUtility.AttributeToColor(owner.GunData.Shot.Element);
			owner.LaserForetasteEffect.Play(false);

			if (owner.Character != null)
			{
				int SEID = SysGame.Sound.PlaySE("SE_Btl_Skill_Atk_Charge_Laser", owner.Character.gameObject);

				// Only a positive ID is kept, so ShotChargeSEID keeps its previous value
				// (initially -1) when the sound did not start.
				if (SEID > 0)
				{
					owner.ShotChargeSEID = SEID;
				}
			}
		}

		/// <summary>
		/// Enemy side: builds a laser warning aimed the way the shot will fly, plus the optional
		/// generic charge effect chosen by GunData.ChargeEffect. Nothing is created for a dying
		/// enemy.
		/// </summary>
		private void CreateEnemyForetasteEffect(DRShotCtrl owner)
		{
			if (owner.ShotCtrlType != DRConstant.ShotCtrlType.EnemyShotCtrl)
			{
				return;
			}
			if (owner.EnemyCtrl.IsDying)
			{
				return;
			}
			if (owner.GunData.Shot.Type == DRData.EShotType.Laser)
			{
				if (owner.LaserForetasteEffect != null)
				{
					owner.LaserForetasteEffect.Despawn();
					owner.LaserForetasteEffect = null;
				}
				owner.LaserForetasteEffect = DRObjectRecycleManager.Inst.GetLaserShotForetasteEffect(DRObjectRecycleManager.LaserEffectID.EnemyLaserForetaste);

				Vector3 FireOriginPos = DRBattleUtility.Inst.CalcCharacterShootPosition(owner.GetNowEnemyCtrl(), owner.GunData);
				// Zeroing y keeps the aim direction flat on the ground plane.
				FireOriginPos.y = 0f;

				// ChargeAngle is kept on the owner because AttachEnemyShotData later gives it to
				// the laser shot. None faces Vector3.back turned by Angle, FixedPoint aims at
				// GunData.TargetPoint, and every other mode aims at the active player's current
				// local position.
				switch (owner.GunData.AimMode)
				{
					case DRData.EAimMode.None:
						owner.ChargeAngle = Quaternion.LookRotation(Vector3.back, Vector3.up) * Quaternion.AngleAxis(owner.GunData.Angle, Vector3.up);
						break;
					case DRData.EAimMode.FixedPoint:
						Vector3 TargetPoint = owner.GunData.TargetPoint;
						Vector3 FireDirection = (TargetPoint - FireOriginPos);
						owner.ChargeAngle = Quaternion.LookRotation(FireDirection, Vector3.up) * Quaternion.AngleAxis(owner.GunData.Angle, Vector3.up);
						break;
					default:
						Vector3 TargetPlayerPosition = DRPlayerManager.Inst.ActivePlayerCtrl.PlayerObjTrans.localPosition;
						TargetPlayerPosition.y = 0f;
						Vector3 FireDirectionPlayer = (TargetPlayerPosition - FireOriginPos);
						owner.ChargeAngle = Quaternion.LookRotation(FireDirectionPlayer, Vector3.up) * Quaternion.AngleAxis(owner.GunData.Angle, Vector3.up);
						break;
				}

				// The start position is the effect root's world position offset by the flattened
				// shoot position.
				Vector3 IniPos = DRBattleUtility.Inst.RefShotEffectTrans.position + FireOriginPos;
				owner.LaserForetasteEffect.Setup(DRTime.Group.EnemyShot, DRBattleUtility.Inst.RefShotEffectTrans, IniPos, owner.ChargeAngle);
				NGUITools.SetLayer(owner.LaserForetasteEffect.Effect, DRConstant.BattleLayerShotEffectEnemy);
				owner.LaserForetasteEffect.Play(false);
			}

			// A ChargeEffect of 0 means no generic warning effect. Nonzero values are cast to
			// EnemyForetasteEffect to pick one.
			if (owner.GunData.ChargeEffect != 0)
			{
				Transform ForetasteEffectTrans = DRBattleUtility.Inst.RefShotEffectTrans;
				owner.ForetasteEffect = DRObjectRecycleManager.Inst.GetEnemyForetasteEffect((DRConstant.EnemyForetasteEffect)owner.GunData.ChargeEffect);
				owner.ForetasteEffect.Setup(DRTime.Group.EnemyShot, ForetasteEffectTrans, ForetasteEffectTrans.position, ForetasteEffectTrans.rotation);
				owner.ForetasteEffect.Play(false);

				DREnemyCtrlBase MyEnemyCtrl = owner.GetNowEnemyCtrl();
				if (owner.ForetasteEffect != null && MyEnemyCtrl != null)
				{
					// Ellipse shots pin the effect to the ellipse center computed from the enemy's
					// position. All other shots place it at the shoot position.
					if (owner.GunData.Shot.IsEllipseShot)
					{
						// 楕円射撃なら、Positionを楕円の中心に固定する.
						Vector3 OriginPos = owner.GetNowEnemyCtrl().MyTransform.localPosition;
						DRData.DRDataShot.EllipseShot Ellipse = owner.GunData.Shot.Ellipse;
						owner.ForetasteEffect.MyTransform.localPosition = DRShotBase.EllipseShot.position(Ellipse, OriginPos);
					}
					else
					{
						owner.ForetasteEffect.MyTransform.localPosition = DRBattleUtility.Inst.CalcCharacterShootPosition(MyEnemyCtrl, owner.GunData);
					}
				}
				int SEID = SysGame.Sound.PlaySE("SE_Btl_Skill_Atk_Charge_Laser", owner.EnemyCtrl.RefModelObject);
				if (SEID > 0)
				{
					owner.ShotChargeSEID = SEID;
				}
			}
		}

		/// <summary>
		/// Keeps the player's laser warning at the current shoot position each frame. Does nothing
		/// for enemies and options.
		/// </summary>
		private void UpdatePlayerForetastePosition(DRShotCtrl owner)
		{
			if (owner.ShotCtrlType != DRConstant.ShotCtrlType.PlayerShotCtrl)
			{
				return;
			}
			if (owner.LaserForetasteEffect != null)
			{
				owner.LaserForetasteEffect.MyTransform.localPosition = DRBattleUtility.Inst.CalcCharacterShootPosition(owner.PlayerCtrl, owner.GunData);
			}
		}

		/// <summary>
		/// Moves enemy warning effects along with the enemy each frame. It is public because
		/// UpdateEnemyForetaste calls it from outside the state.
		/// </summary>
		public void UpdateEnemyForetastePosition(DRShotCtrl owner)
		{
			if (owner.ShotCtrlType != DRConstant.ShotCtrlType.EnemyShotCtrl)
			{
				return;
			}
			if (owner.ForetasteEffect != null)
			{
				if (owner.GunData.Shot.IsEllipseShot)
				{
					// 楕円射撃なら、Positionを楕円の中心に固定する.
					Vector3 OriginPos = owner.GetNowEnemyCtrl().MyTransform.localPosition;
					DRData.DRDataShot.EllipseShot Ellipse = owner.GunData.Shot.Ellipse;
					owner.ForetasteEffect.MyTransform.localPosition = DRShotBase.EllipseShot.position(Ellipse, OriginPos);
				}
				else
				{
					// The generic effect stays put while the player's active time is paused.
					// Otherwise it moves only while the active player's local z is at least -7.
					if (!DRPlayerManager.Inst.PauseActiveTime)
					{
						Vector3 position = DRBattleUtility.Inst.CalcCharacterShootPosition(owner.GetNowEnemyCtrl(), owner.GunData);

						if (DRPlayerManager.Inst.ActivePlayerCtrl != null && DRPlayerManager.Inst.ActivePlayerCtrl.PlayerObjTrans != null)
						{
							if (-7f <= DRPlayerManager.Inst.ActivePlayerCtrl.PlayerObjTrans.localPosition.z)
							{
								// リクエスト： プレイヤーが背後にに行った場合はブレない
								owner.ForetasteEffect.MyTransform.localPosition = DRBattleUtility.Inst.CalcCharacterShootPosition(owner.GetNowEnemyCtrl(), owner.GunData);
							}
						}
					}
				}
			}
			if (owner.LaserForetasteEffect != null)
			{
				owner.LaserForetasteEffect.MyTransform.localPosition = DRBattleUtility.Inst.CalcCharacterShootPosition(owner.GetNowEnemyCtrl(), owner.GunData);
			}
		}
	}

	/// <summary>
	/// Fires the burst. In automatic mode it fires BurstCount shots spaced by BurstInterval; in
	/// manual mode it fires one shot per entry.
	/// </summary>
	protected class DRRapidFireState : DRState<DRShotCtrl>
	{
		/// <summary>
		/// Time until the next shot of the burst. It starts at 0, so the first shot fires on the
		/// first processing.
		/// </summary>
		protected float BurstInterval;

		/// <summary>
		/// Shots fired in the current burst. It is incremented before the shot objects are spawned,
		/// so it is at least 1 inside AttachEnemyShotData.
		/// </summary>
		protected int NowShotCount;

		/// <summary>
		/// Enemy captured on Enter. EnemyShot and AttachEnemyShotData use it instead of
		/// owner.EnemyCtrl.
		/// </summary>
		protected DREnemyCtrlBase enemyCtrl;

		public DRRapidFireState()
			: base((int)DRConstant.ShotStateType.RapidFire, "RapidFire")
		{
		}

		public override void Enter(DRShotCtrl owner)
		{
			base.Enter(owner);
			BurstInterval = 0f;
			NowShotCount = 0;
			if (owner.ShotCtrlType == DRConstant.ShotCtrlType.EnemyShotCtrl)
			{
				enemyCtrl = owner.GetNowEnemyCtrl();
				Vector3 FireOriginPos = DRBattleUtility.Inst.CalcCharacterShootPosition(enemyCtrl, owner.GunData);
				FireOriginPos.y = 0f;
				// BurstAngle is fixed once per burst. Burst and Shot aim at the player's flattened
				// local position, which is also saved in PlayerLocalPositionAtBurst for the shots.
				// FixedPoint aims at TargetPoint, and None or any other mode faces Vector3.back.
				// Each angle is then turned by GunData.Angle.
				switch (owner.GunData.AimMode)
				{
					case DRData.EAimMode.Burst:
					case DRData.EAimMode.Shot:
						if (DRPlayerManager.Inst.ActivePlayerCtrl == null)
						{
							// Returning here also skips the immediate shot below, so with no
							// active player a manual-mode entry fires nothing.
							return;
						}
						Vector3 TargetPlayerPosition = DRPlayerManager.Inst.ActivePlayerCtrl.PlayerObjTrans.localPosition;
						TargetPlayerPosition.y = 0f;
						owner.PlayerLocalPositionAtBurst = TargetPlayerPosition;

						Vector3 FireDirectionTarget = (TargetPlayerPosition - FireOriginPos);

						owner.BurstAngle = Quaternion.LookRotation(FireDirectionTarget, Vector3.up) * Quaternion.AngleAxis(owner.GunData.Angle, Vector3.up);
						break;
					case DRData.EAimMode.FixedPoint:
						Vector3 TargetPoint = owner.GunData.TargetPoint;
						Vector3 FireDirection = TargetPoint - FireOriginPos;
						owner.BurstAngle = Quaternion.LookRotation(FireDirection, Vector3.up) * Quaternion.AngleAxis(owner.GunData.Angle, Vector3.up);
						break;
					case DRData.EAimMode.None:
					default:
						owner.BurstAngle = Quaternion.LookRotation(Vector3.back, Vector3.up) * Quaternion.AngleAxis(owner.GunData.Angle, Vector3.up);
						break;
				}
			}
			// In automatic mode the first shot waits for Update. In manual mode one shot fires
			// right on entry unless the player is stunned.
			if (owner.StateMachine.IsAutoStateChange)
			{
			}
			else
			{
				bool IsEnableShot = true;
				if (owner.PlayerCtrl != null && owner.PlayerCtrl.GetIsStunned())
				{
					IsEnableShot = false;
				}
				if (IsEnableShot)
				{
					ProcRapidShot(owner);
				}
			}
		}

		public override void Update(DRShotCtrl owner)
		{
			base.Update(owner);
			// Manual mode never shoots from Update; it only keeps the shot animation on its own
			// BurstInterval rhythm.
			if (owner.StateMachine.IsAutoStateChange)
			{
				ProcRapidShot(owner);
				return;
			}
			UpdateAnimation(owner);
		}

		public override void Exit(DRShotCtrl owner)
		{
			base.Exit(owner);
		}

		/// <summary>
		/// Fires one shot when BurstInterval has run out. Only automatic mode counts the interval
		/// down and reloads it, so a manual call with BurstInterval at 0 always fires.
		/// </summary>
		protected void ProcRapidShot(DRShotCtrl owner)
		{
			if (owner.StateMachine.IsAutoStateChange)
			{
				BurstInterval -= DRTime.deltaTime[(int)owner.TimeGroup] + owner.GetAndResetAdditionalTimeError();
			}
			if (BurstInterval <= 0f)
			{
				owner.SaveAdditionalTimeError(BurstInterval);
				if (owner.StateMachine.IsAutoStateChange)
				{
					BurstInterval = owner.GunData.BurstInterval;
				}
				// 射撃回数を進める.
				NowShotCount++;
				// The laser warning is despawned before any shot is spawned, so the charge visual
				// ends as the shot appears.
				if (owner.LaserForetasteEffect != null)
				{
					owner.LaserForetasteEffect.Despawn();
					owner.LaserForetasteEffect = null;
				}
				// タッチパネルによる操作無効の場合は無視する.
				if (!owner.IsDisableShotByTouchControl)
				{
					// プレイヤーの弾の発射処理.
					PlayerShot(owner);
					// 敵の弾の発射処理.
					EnemyShot(owner);
					// オプションの弾の発射処理.
					OptionShot(owner);
				}
				// This flag is set even when touch control blocked the shot, and so are NowShotNum
				// and the animation flag below.
				if (owner.PlayerCtrl != null)
				{
					owner.PlayerCtrl.IsFirstShotEnd = true;
				}
				owner.NowShotNum++;
				owner.IsPlayShotAnim = true;
			}

			if (owner.StateMachine.IsAutoStateChange)
			{
				// 指定回数射撃したら、発射間隔終了ステートに移る.
				if (NowShotCount >= owner.GunData.BurstCount)
				{
					// 一連射を終了したので、連射終了の状態へ.
					++owner.FireCount;
					FinishedBurst(owner);

				}
				else
				{
					if (owner.IsPlayShotAnim)
					{
						owner.PlayShotAnim(BurstInterval);
					}
				}
			}
			else
			{
				// In manual mode the animation plays only when the state machine forces it, and
				// the request is consumed here.
				if (owner.StateMachine.IsForcePlayAnim)
				{
					if (owner.IsPlayShotAnim)
					{
						owner.PlayShotAnim(BurstInterval);
					}
					owner.StateMachine.IsForcePlayAnim = false;
				}
			}
		}

		/// <summary>
		/// Manual-mode animation clock: counts BurstInterval down, rearms the animation each time
		/// it runs out, and plays it within 0.15 s of the next expected shot.
		/// </summary>
		protected void UpdateAnimation(DRShotCtrl owner)
		{
			BurstInterval -= DRTime.deltaTime[(int)(owner.TimeGroup)] + owner.GetAndResetAdditionalTimeError();
			if (BurstInterval <= 0f)
			{
				owner.SaveAdditionalTimeError(BurstInterval);
				BurstInterval = owner.GunData.BurstInterval;
				owner.IsPlayShotAnim = true;
			}

			// A single-shot gun on its first fire gets no animation from this state.
			if ((owner.GunData.BurstCount == 1) && (owner.FireCount == 0))
			{
				// 発射数が1で1回目の射撃の場合は、別の状態が面倒をみるのでスキップする.
			}
			else if (owner.StateMachine.IsForcePlayAnim)
			{
				owner.StateMachine.IsForcePlayAnim = false;
				// A forced play sets the remaining time to 0 so it falls inside PlayShotAnim's
				// 0.15 s window, then reloads the full interval.
				BurstInterval = 0f;
				if (owner.IsPlayShotAnim)
				{
					owner.PlayShotAnim(BurstInterval);
				}
				BurstInterval = owner.GunData.BurstInterval;
			}
			else if (owner.IsPlayShotAnim)
			{
				owner.PlayShotAnim(BurstInterval);
			}
		}
		/// <summary>
		/// 一連射終了後のステートへ移る.
		/// </summary>
		protected virtual void FinishedBurst(DRShotCtrl owner)
		{
			owner.IsPlayShotAnim = false;
			owner.StateMachine.ChangeShotState(owner.StateList[(int)DRConstant.ShotStateType.ShotInterval]);
		}

		/// <summary>
		/// プレイヤーショット時の SE を再生する.
		/// </summary>
		/// <param name="PlayerCtrl">キャラクター情報.</param>
		/// <param name="ShotObj">発射した弾.</param>
		private void PlayPlayerShotSE(DRPlayerCtrl PlayerCtrl, GameObject ShotObj)
		{
			// パートナースキルの弾.
			string SELabel = string.Empty;
			// Every entry of the change list is visited and each labelled type overwrites the
			// label, so the last labelled entry wins. Laser, Boomerang and ContinuityExplosive
			// leave the label unchanged.
			if (PlayerCtrl.ChangeGunDataList.Count > 0 && PlayerCtrl.IsShotChange)
			{
				foreach (DRData.DRDataGun ChangeGunData in PlayerCtrl.ChangeGunDataList)
				{
					switch (ChangeGunData.Shot.Type)
					{
						case DRData.EShotType.Laser:
							break;
						case DRData.EShotType.Explosive:
							SELabel = "SE_Btl_LockShot_Fire";
							break;
						case DRData.EShotType.Boomerang:
							break;
						case DRData.EShotType.Cannon:
							SELabel = "SE_Btl_Boomerang_Fire";
							break;
						case DRData.EShotType.HomingLaser:
							SELabel = "SE_Btl_Homing";
							break;
						case DRData.EShotType.SpinSlash:
						case DRData.EShotType.Slash:
							SELabel = "SE_Btl_Shot_Samurai_Slash";
							break;
						case DRData.EShotType.ContinuouslySlash:
							SELabel = "SE_Btl_Shot_Samurai_ContinuoslySlash";
							break;
						case DRData.EShotType.Normal:
						case DRData.EShotType.Arch:
							DRData.DRDataShotNormal NormalData = ChangeGunData.Shot as DRData.DRDataShotNormal;
							if (NormalData != null && NormalData.Effect == DRData.EShotNormalEffect.WizardDeathBall)
							{
								SELabel = "SE_Btl_DeathBall_Fire";
							}
							break;
						case DRData.EShotType.ContinuityExplosive:
							break;
						case DRData.EShotType.ReflectionLaser:
							SELabel = "SE_Btl_ReflectionLaser_Fire";
							break;
						default:
							break;
					}
				}
			}

			// ノーマル弾の発射音.
			if (SELabel == string.Empty && PlayerCtrl.UnitData.Class != DRData.EClass.Golem)
			{
				// Golem gets no class sound here, so its label can stay empty. Golem firing sounds
				// are played in PlayFirstRapidShotAction instead.
				SELabel = GetNormalShotSELabel(PlayerCtrl.UnitData.Class);
			}

			SysGame.Sound.PlaySE(SELabel, ShotObj);
		}

		/// <summary>
		/// エネミーショット時の SE を再生する.
		/// </summary>
		/// <param name="Class">エネミークラス.</param>
		/// <param name="ShotObj">発射した弾.</param>
		private void PlayEnemyShotSE(DRData.EClass Class, GameObject ShotObj)
		{
			// 弾の SE を再生する.
			if (Class != DRData.EClass.Golem)
			{
				// Golem enemies likewise get no per-shot sound here.
				SysGame.Sound.PlaySE(GetNormalShotSELabel(Class), ShotObj);
			}
		}

		/// <summary>
		/// 通常射撃音ラベルの取得.
		/// </summary>
		/// <param name="Class">エネミークラス.</param>
		/// <returns>通常射撃音ラベル.</returns>
		private string GetNormalShotSELabel(DRData.EClass Class)
		{
			// Appends a class suffix. For example, Demon yields "SE_Btl_Shot_Fire_Devil" and an
			// unlisted class yields "SE_Btl_Shot_Fire_Default".
			string SELabel = "SE_Btl_Shot_Fire";
			switch (Class)
			{
				case DRData.EClass.Knight:
					SELabel += "_Knight";
					break;
				case DRData.EClass.Ninja:
					SELabel += "_Ninja";
					break;
				case DRData.EClass.Wizard:
					SELabel += "_Wizard";
					break;
				case DRData.EClass.Beast:
					SELabel += "_Beast";
					break;
				case DRData.EClass.Golem:
					SELabel += "_Golem";
					break;
				case DRData.EClass.Dragon:
					SELabel += "_Dragon";
					break;
				case DRData.EClass.Samurai:
					SELabel += "_Samurai";
					break;
				case DRData.EClass.Angel:
					SELabel += "_Angel";
					break;
				case DRData.EClass.Demon:
					SELabel += "_Devil";
					break;
				default:
					SELabel += "_Default";
					break;
			}
			return SELabel;
		}

		private void PlayerShot(DRShotCtrl owner)
		{
			if (owner.ShotCtrlType != DRConstant.ShotCtrlType.PlayerShotCtrl)
			{
				return;
			}
			// Each shot gets a new GameObject under the shared shot parent, and the shot component
			// attached next drives it.
			GameObject ShotObj = new GameObject("Shot");
			ShotObj.transform.parent = DRBattleUtility.Inst.RefShotParentTrans;
			Vector3 position = DRBattleUtility.Inst.CalcCharacterShootPosition(owner.PlayerCtrl, owner.GunData);
			// Player shots are flattened to the fixed battle shot height. Enemy shots keep the
			// computed height.
			position.y = DRConstant.BattleShotHeight;
			ShotObj.transform.localPosition = position;
			AttachPlayerShotData(owner, ShotObj);
			if (owner.PlayerCtrl != null)
			{
				PlayPlayerShotSE(owner.PlayerCtrl, ShotObj);
			}

			// Acts only on the first shot after each interval, because ShotInterval rearms its
			// flag.
			owner.PlayFirstShotAction();
		}

		private void EnemyShot(DRShotCtrl owner)
		{
			if (owner.ShotCtrlType != DRConstant.ShotCtrlType.EnemyShotCtrl)
			{
				return;
			}
			GameObject ShotObj = new GameObject("Shot");
			ShotObj.transform.parent = DRBattleUtility.Inst.RefShotParentTrans;
			Vector3 GenerationPosition = DRBattleUtility.Inst.CalcCharacterShootPosition(enemyCtrl, owner.GunData);
			ShotObj.transform.localPosition = GenerationPosition;
			AttachEnemyShotData(owner, ShotObj);
			PlayEnemyShotSE(enemyCtrl.EnemyUnitData.Class, ShotObj);

			owner.PlayFirstShotAction();
		}
		/// <summary>
		/// オプション弾に必要な情報.
		/// </summary>
		private void OptionShot(DRShotCtrl owner)
		{
			if (owner.ShotCtrlType != DRConstant.ShotCtrlType.OptionShotCtrl)
			{
				return;
			}

			// Option shots start at the option object's position and use the player shot
			// components. They play no firing sound and do not trigger PlayFirstShotAction.
			GameObject ShotObj = new GameObject("Shot");
			ShotObj.transform.parent = DRBattleUtility.Inst.RefShotParentTrans;
			Vector3 position = owner.OptionObject.OptionObj.transform.localPosition;
			position.y = DRConstant.BattleShotHeight;
			ShotObj.transform.localPosition = position;
			AttachPlayerShotData(owner, ShotObj);
			DRPlayerShotBase Shot = ShotObj.GetComponent<DRPlayerShotBase>();
			if (Shot)
			{
				Shot.SetOptionObj(owner.OptionObject);
			}

			if (owner.GunData.Shot.Type == DRData.EShotType.Laser)
			{
				// Laser option shots are moved 1.5 units toward -z after the component is
				// attached.
				ShotObj.transform.localPosition += new Vector3(0f, 0f, -1.5f);
			}
		}

		protected virtual void AttachPlayerShotData(DRShotCtrl owner, GameObject shotObj)
		{
			// Adds the shot component for the gun's shot type, initializes it with the player and
			// gun, and registers it with the collision manager. A type with no case gets no
			// component, and the IsNormalShot step below then finds nothing.
			switch (owner.GunData.Shot.Type)
			{
				case DRData.EShotType.Normal:
					DRPlayerNormalShot NormalShot = shotObj.AddComponent<DRPlayerNormalShot>();
					NormalShot.Init(owner.PlayerCtrl, owner.GunData);
					DRCollisionManager.Inst.AddPlayerShot(NormalShot, owner.GunData.Shot.Type);
					break;
				case DRData.EShotType.Laser:
					DRPlayerLaserShot Laser = shotObj.AddComponent<DRPlayerLaserShot>();
					Laser.Init(owner.PlayerCtrl, owner.GunData);
					DRCollisionManager.Inst.AddPlayerShot(Laser, owner.GunData.Shot.Type);
					break;
				case DRData.EShotType.Explosive:
					DRPlayerExplosionShot ExplosionShot = shotObj.AddComponent<DRPlayerExplosionShot>();
					ExplosionShot.Init(owner.PlayerCtrl, owner.GunData);
					DRCollisionManager.Inst.AddPlayerShot(ExplosionShot, owner.GunData.Shot.Type);
					break;
				case DRData.EShotType.Boomerang:
					DRPlayerBoomerangShot BoomerangShot = shotObj.AddComponent<DRPlayerBoomerangShot>();
					BoomerangShot.Init(owner.PlayerCtrl, owner.GunData);
					DRCollisionManager.Inst.AddPlayerShot(BoomerangShot, owner.GunData.Shot.Type);
					break;
				case DRData.EShotType.HomingLaser:
					DRPlayerHomingLaserShot HomingLaserShot = shotObj.AddComponent<DRPlayerHomingLaserShot>();
					HomingLaserShot.Init(owner.PlayerCtrl, owner.GunData);
					// Homing and reflection lasers both advance LaserShootNum, so they share one
					// left/right alternation.
					SetHomingShotDirection(owner, HomingLaserShot);
					owner.LaserShootNum++;
					DRCollisionManager.Inst.AddPlayerShot(HomingLaserShot, owner.GunData.Shot.Type);
					break;
				case DRData.EShotType.DamageArea:
					DRPlayerDamageAreaShot DamageAreaShot = shotObj.AddComponent<DRPlayerDamageAreaShot>();
					DamageAreaShot.Init(owner.PlayerCtrl, owner.GunData);
					DRCollisionManager.Inst.AddPlayerShot(DamageAreaShot, owner.GunData.Shot.Type);
					break;
				case DRData.EShotType.ContinuouslySlash:
					DRPlayerContinuouslySlashShot ContinuouslySlashShot = shotObj.AddComponent<DRPlayerContinuouslySlashShot>();
					ContinuouslySlashShot.Init(owner.PlayerCtrl, owner.GunData);
					DRCollisionManager.Inst.AddPlayerShot(ContinuouslySlashShot, owner.GunData.Shot.Type);
					break;
				case DRData.EShotType.Slash:
					DRPlayerSlashShot SlashShot = shotObj.AddComponent<DRPlayerSlashShot>();
					SlashShot.Init(owner.PlayerCtrl, owner.GunData);
					DRCollisionManager.Inst.AddPlayerShot(SlashShot, owner.GunData.Shot.Type);
					break;
				case DRData.EShotType.ReflectionLaser:
					DRPlayerReflectShot ReflectionShot = shotObj.AddComponent<DRPlayerReflectShot>();
					ReflectionShot.Init(owner.PlayerCtrl, owner.GunData);
					owner.LaserShootNum++;
					DRCollisionManager.Inst.AddPlayerShot(ReflectionShot, owner.GunData.Shot.Type);
					break;
				case DRData.EShotType.ContinuityExplosive:
					DRPlayerContinuouslyExplosionShot ContinuouslyExplosionShot = shotObj.AddComponent<DRPlayerContinuouslyExplosionShot>();
					ContinuouslyExplosionShot.Init(owner.PlayerCtrl, owner.GunData);
					DRCollisionManager.Inst.AddPlayerShot(ContinuouslyExplosionShot, owner.GunData.Shot.Type);
					break;
				case DRData.EShotType.SpinSlash:
					DRPlayerSpinSlashShot SpinSlashShot = shotObj.AddComponent<DRPlayerSpinSlashShot>();
					SpinSlashShot.Init(owner.PlayerCtrl, owner.GunData);
					DRCollisionManager.Inst.AddPlayerShot(SpinSlashShot, owner.GunData.Shot.Type);
					break;
				case DRData.EShotType.Arch:
					DRPlayerArchShot ArchShot = shotObj.AddComponent<DRPlayerArchShot>();
					ArchShot.Init(owner.PlayerCtrl, owner.GunData);
					DRCollisionManager.Inst.AddPlayerShot(ArchShot, owner.GunData.Shot.Type);
					break;
				case DRData.EShotType.Cannon:
					DRPlayerCannonShot CannonShot = shotObj.AddComponent<DRPlayerCannonShot>();
					CannonShot.Init(owner.PlayerCtrl, owner.GunData);
					DRCollisionManager.Inst.AddPlayerShot(CannonShot, owner.GunData.Shot.Type);
					break;
			}
			DRPlayerShotBase Shot = shotObj.GetComponent<DRPlayerShotBase>();
			if (Shot)
			{
				Shot.IsNormalShot = owner.IsNormalShotCtrl;
			}
		}

		protected virtual void AttachEnemyShotData(DRShotCtrl owner, GameObject shotObj)
		{
			// Picks the fire angle, adds the enemy shot component and registers it for collision.
			Quaternion FireAngle = owner.BurstAngle;
			// In Shot mode the angle is recomputed from the player's current world position. Since
			// NowShotCount is already at least 1, this happens for every shot; other modes keep
			// BurstAngle.
			if (owner.GunData.AimMode == DRData.EAimMode.Shot)
			{
				if (NowShotCount > 0)
				{
					Vector3 TargetPos = DRPlayerManager.Inst.ActivePlayerCtrl.PlayerObjTrans.position;
					Vector3 FirePos = shotObj.transform.position;
					TargetPos.y = 0f;
					FirePos.y = 0f;
					Vector3 FireDir = TargetPos - FirePos;
					FireAngle = Quaternion.LookRotation(FireDir, Vector3.up) * Quaternion.AngleAxis(owner.GunData.Angle, Vector3.up);
				}
			}

			// DirectDamage and DirectNormalDamage reuse the normal shot, and DirectDamageSpShot
			// reuses the special shot. Any other type leaves the object without a shot component.
			switch (owner.GunData.Shot.Type)
			{
			case DRData.EShotType.DirectDamage:
            case DRData.EShotType.DirectNormalDamage:
			case DRData.EShotType.Normal:
					DREnemyNormalShot NormalShot = shotObj.AddComponent<DREnemyNormalShot>();
					NormalShot.Init(enemyCtrl, owner.GunData);
					NormalShot.FireAngle = FireAngle;
					NormalShot.PlayerLocalPositionAtBurst = owner.PlayerLocalPositionAtBurst;
					DRCollisionManager.Inst.AddEnemyShot(NormalShot, owner.GunData.Shot.Type);
					break;
				case DRData.EShotType.Laser:
					DREnemyLaserShot Laser = shotObj.AddComponent<DREnemyLaserShot>();
					Laser.Init(enemyCtrl, owner.GunData);
					Laser.SettingLaserForetasteEffect(owner.LaserForetasteEffect);
					// In Shot mode the first shot of a burst takes ChargeAngle, the charge
					// warning's aim, and later shots take the re-aimed angle. Every other mode
					// always takes ChargeAngle.
					if (owner.GunData.AimMode == DRData.EAimMode.Shot)
					{
						if (NowShotCount > 0)
						{
							Laser.FireAngle = (NowShotCount == 1) ? owner.ChargeAngle : FireAngle;
						}
						else
						{
							Laser.FireAngle = owner.ChargeAngle;
						}
					}
					else
					{
						Laser.FireAngle = owner.ChargeAngle;
					}
					DRCollisionManager.Inst.AddEnemyShot(Laser, owner.GunData.Shot.Type);
					break;
				case DRData.EShotType.Explosive:
					DREnemyExplosionShot ExplosionShot = shotObj.AddComponent<DREnemyExplosionShot>();
					ExplosionShot.Init(enemyCtrl, owner.GunData);
					ExplosionShot.FireAngle = FireAngle;
					ExplosionShot.PlayerLocalPositionAtBurst = owner.PlayerLocalPositionAtBurst;
					DRCollisionManager.Inst.AddEnemyShot(ExplosionShot, owner.GunData.Shot.Type);
					break;
				case DRData.EShotType.DirectDamageSpShot:
			case DRData.EShotType.SpecialShot:
					DREnemySpecialShot SpecialShot = shotObj.AddComponent<DREnemySpecialShot>();
					SpecialShot.Init(enemyCtrl, owner.GunData);
					SpecialShot.FireAngle = FireAngle;
					SpecialShot.PlayerLocalPositionAtBurst = owner.PlayerLocalPositionAtBurst;
					DRCollisionManager.Inst.AddEnemyShot(SpecialShot, owner.GunData.Shot.Type);
					break;
			}
		}

		private void SetHomingShotDirection(DRShotCtrl owner, DRPlayerHomingLaserShot Shot)
		{
			// LaserShootNum is read before it is incremented, so the first homing laser goes Left,
			// the next Right, and so on.
			if (owner.LaserShootNum % 2 == 0)
			{
				Shot.ShotDirection = LaserDirection.Left;
			}
			else
			{
				Shot.ShotDirection = LaserDirection.Right;
			}
		}
	}

	/// <summary>
	/// Waits GunData.FireInterval between bursts, then either loops back to charging or finishes
	/// once the fire count is reached.
	/// </summary>
	protected class DRShotIntervalState : DRState<DRShotCtrl>
	{
		private float ShotIntervalTime;

		public DRShotIntervalState()
			: base((int)DRConstant.ShotStateType.ShotInterval, "ShotInterval")
		{
		}

		public override void Enter(DRShotCtrl owner)
		{
			base.Enter(owner);
			// Rearms the first-shot action so the next burst plays its opening sound again.
			owner.IsPlayFirstShotAction = true;
			if (owner.StateMachine.IsAutoStateChange)
			{
			}
			else
			{
				// Manual mode counts fires here; automatic mode already counted the burst in
				// ProcRapidShot.
				owner.FireCount++;
				owner.IsPlayShotAnim = false;
			}
			// A stop requested through StopFiring(false) takes effect here, after the burst in
			// progress has completed.
			if (owner.finalFire)
			{
				owner.StateMachine.ChangeShotState(owner.StateList[(int)DRConstant.ShotStateType.Finished]);
				owner.IsFireEnd = true;
			}
			else
			{
				ShotIntervalTime = owner.GunData.FireInterval;
				if (owner.ShotCtrlType == DRConstant.ShotCtrlType.PlayerShotCtrl)
				{
					int? fireCount = owner.GunData.FireCount;
					// A null FireCount means no limit. The animation is armed only if another fire
					// will follow.
					if ((!fireCount.HasValue || owner.FireCount < fireCount.Value))
					{
						owner.IsPlayShotAnim = true;
					}
				}
			}
		}

		public override void Update(DRShotCtrl owner)
		{
			base.Update(owner);
			ProcShotInterval(owner);
		}

		private void ProcShotInterval(DRShotCtrl owner)
		{
			ShotIntervalTime -= DRTime.deltaTime[(int)owner.TimeGroup] + owner.GetAndResetAdditionalTimeError();
			if (owner.StateMachine.IsAutoStateChange)
			{
				owner.PlayShotAnim(ShotIntervalTime);
			}
			else
			{
				// NowShotNum of 0 means no shot was fired since the last animation, so none is
				// played. After the animation plays in the last 0.15 s, the counter is cleared.
				if (owner.NowShotNum == 0)
				{
					owner.IsPlayShotAnim = false;
				}
				if (owner.IsPlayShotAnim && ShotIntervalTime <= 0.15f)
				{
					owner.PlayShotAnim(ShotIntervalTime);
					owner.NowShotNum = 0;
				}
			}
			if (ShotIntervalTime <= 0f)
			{
				owner.SaveAdditionalTimeError(ShotIntervalTime);
				int? fireCount2 = owner.GunData.FireCount;
				// Example: with a FireCount limit of 3, FireCount is 3 after the third burst, so
				// the state moves to Finished instead of charging again.
				if (fireCount2.HasValue && owner.FireCount >= fireCount2.Value)
				{
					owner.StateMachine.ChangeShotState(owner.StateList[(int)DRConstant.ShotStateType.Finished]);
					owner.IsFireEnd = true;
				}
				else
				{
					owner.StateMachine.ChangeShotState(owner.StateList[(int)DRConstant.ShotStateType.ShotForetasteTime]);
				}
			}
		}
	}

	/// <summary>
	/// Idle state. Players and options leave it for FirstShotTiming as soon as they can shoot;
	/// enemies stay until Fire is called.
	/// </summary>
	protected class DRShotWaitToShootState : DRState<DRShotCtrl>
	{
		public DRShotWaitToShootState()
			: base((int)DRConstant.ShotStateType.WaitToShoot, "WaitToShoot")
		{
		}

		public override void Enter(DRShotCtrl owner)
		{
			base.Enter(owner);
		}

		public override void Update(DRShotCtrl owner)
		{
			base.Update(owner);
			if (owner.GunData == null)
			{
				return;
			}
			CheckPlayerShot(owner);
		}

		public override void Exit(DRShotCtrl owner)
		{
			base.Exit(owner);
		}

		private void CheckPlayerShot(DRShotCtrl owner)
		{
			if (owner.ShotCtrlType != DRConstant.ShotCtrlType.PlayerShotCtrl && owner.ShotCtrlType != DRConstant.ShotCtrlType.OptionShotCtrl)
			{
				return;
			}
			// Reads PlayerCtrl without a null check, so player and option controllers need one
			// set.
			if (!owner.PlayerCtrl.GetCanUseShot())
			{
				return;
			}
			owner.StateMachine.ChangeShotState(owner.StateList[(int)DRConstant.ShotStateType.FirstShotTiming]);
		}
	}

	/// <summary>
	/// Has no Update, so the controller stays here until an outside call such as Fire changes the
	/// state.
	/// </summary>
	protected class DRShotFinishedState : DRState<DRShotCtrl>
	{
		public DRShotFinishedState()
			: base((int)DRConstant.ShotStateType.Finished, DRConstant.ShotStateType.Finished.ToString())
		{
		}

		public override void Enter(DRShotCtrl owner)
		{
			base.Enter(owner);
			owner.IsFireEnd = true;
		}
	}

	public enum LaserDirection
	{
		Right,
		Left
	}

	/// <summary>
	/// Set by StopFiring(false) to end after the current burst; cleared by Fire.
	/// </summary>
	private bool finalFire;

	private DRConstant.ShotCtrlType ShotCtrlType;

	/// <summary>
	/// Overshoot carried between timers, stored as a positive amount and consumed by the next
	/// GetAndResetAdditionalTimeError.
	/// </summary>
	private float _additionalTimeError;

	/// <summary>
	/// 持続するレーザー射撃の数(反射レーザー、ホーミングレーザー)
	/// </summary>
	protected int LaserShootNum;

	/// <summary>
	/// SE: CDを操作する IDを格納する変数.
	/// </summary>
	private int ShotChargeSEID = -1;

	/// <summary>
	/// One-shot request for the shot animation; PlayShotAnim clears it after playing.
	/// </summary>
	private bool IsPlayShotAnim;

	/// <summary>
	/// Starts true, so the first Update reports a change only when the player is not inputting.
	/// </summary>
	protected bool IsInputting = true;

	/// <summary>
	/// Whether the next spawned shot still plays the first-shot sounds. PlayFirstShotAction clears
	/// it and ShotInterval rearms it.
	/// </summary>
	private bool IsPlayFirstShotAction = true;

	/// <summary>
	/// Player position captured when an enemy burst was aimed, passed on to the non-laser enemy
	/// shots.
	/// </summary>
	private Vector3 PlayerLocalPositionAtBurst;

	public DRPlayerCtrl PlayerCtrl
	{
		get;
		set;
	}

	public DREnemyCtrlBase EnemyCtrl
	{
		get;
		set;
	}


	public DRTime.Group TimeGroup
	{
		get;
		protected set;
	}

	public Quaternion BurstAngle
	{
		get;
		protected set;
	}

	public Quaternion ChargeAngle
	{
		get;
		protected set;
	}

	public DRCharacterCtrlBase Character
	{
		get;
		protected set;
	}

	public DRShotOptionCtrl.ShotOptionObject OptionObject
	{
		get;
		set;
	}

	public float FirstShotTimingCounter
	{
		get;
		protected set;
	}

	public float ShotForetasteTimeCounter
	{
		get;
		protected set;
	}

	public float RapidFireIntervalCounter
	{
		get;
		protected set;
	}

	public float ShotIntervalCounter
	{
		get;
		protected set;
	}

	/// <summary>
	/// Shots fired since manual-mode ShotInterval last played an animation; also cleared by
	/// ResetNowShotNum.
	/// </summary>
	public int NowShotNum
	{
		get;
		protected set;
	}

	public DRData.DRDataGun GunData
	{
		get;
		protected set;
	}

	public DRRecycleEffect ForetasteEffect
	{
		get;
		protected set;
	}

	public DRRecycleEffect LaserForetasteEffect
	{
		get;
		protected set;
	}

	/// <summary>
	/// Bursts completed in the current run, compared against GunData.FireCount. It is reset in
	/// FirstShotTiming or by ResetFireCount.
	/// </summary>
	public int FireCount
	{
		get;
		protected set;
	}

	public DRShotStateMachine StateMachine
	{
		get;
		set;
	}

	public List<DRState<DRShotCtrl>> StateList
	{
		get;
		protected set;
	}

	public bool IsShotForetasteTime
	{
		get
		{
			if (StateMachine == null || StateMachine.StateCurrent == null)
			{
				return false;
			}
			// Compares against 1, the position ShotForetasteTime takes in StateList.
			return StateMachine.StateCurrent.ID == 1;
		}
	}

	public LaserDirection LaserDirectionRoot
	{
		get;
		set;
	}

	public bool IsFireEnd
	{
		get;
		protected set;
	}

	/// <summary>
	/// タッチ操作を使用するかどうか.
	/// </summary>
	public bool IsEnableTouchControl
	{
		get;
		protected set;
	}

	/// <summary>
	/// IsEnableTouchControl が有効な場合の動作.
	///  true:上にスワイプした際に
	///  false:下にスワイプした際に
	/// </summary>
	public bool IsActiveOnTouch
	{
		get;
		protected set;
	}

	/// <summary>
	/// 入力によって攻撃停止させるか.
	/// </summary>
	public bool IsDisableShotByTouchControl
	{
		get
		{
			// Example: with touch control on and IsActiveOnTouch true, shooting is blocked while
			// the player is not inputting. With IsActiveOnTouch false, it is blocked while the
			// player is inputting.
			return IsEnableTouchControl && (IsInputting != IsActiveOnTouch);
		}
	}

	/// <summary>
	/// 連射アクションを開始しているか.
	/// 特定の操作キャラのみ適用する.
	/// </summary>
	public bool IsEnbaleRapidShotAction { get; set; }

	/// <summary>
	/// ゴーレムコンボ3段目などの、ゴーレムの通常射撃をコントロールしているか.
	/// 操作キャラ: ショット射撃時, 連射終了時の SE を流すかどうかの判定に使用.
	/// 敵: 移動停止、移動再開、死亡状態にならないようにするかの判定に使用.
	/// </summary>
	public bool IsNormalShotCtrl { get; set; }

	// ==================================================================================================== //

	/// <summary>
	/// インスタンスの初期化(プレイヤー).
	/// </summary>
	public void InitializeController(DRPlayerCtrl playerCtrl, DRData.DRDataGun gunData, bool IsEnableTouchControl, bool IsActiveOnTouch)
	{
		// Once set up as an enemy controller, the player and option overloads return without
		// changing anything. The enemy overload likewise returns for a controller already set up
		// as a player one.
		if (ShotCtrlType == DRConstant.ShotCtrlType.EnemyShotCtrl)
		{
			return;
		}
		PlayerCtrl = playerCtrl;
		Character = playerCtrl;
		ShotCtrlType = DRConstant.ShotCtrlType.PlayerShotCtrl;
		TimeGroup = DRTime.Group.PlayerShot;
		GunData = gunData;
		LaserShootNum = 0;

		this.IsEnableTouchControl = IsEnableTouchControl;
		this.IsActiveOnTouch = IsActiveOnTouch;

		IsEnbaleRapidShotAction = false;

		InitializeStateMachine();
	}

	/// <summary>
	/// インスタンスの初期化(エネミー).
	/// </summary>
	public void InitializeController(DREnemyCtrlBase enemyCtrl, DRData.DRDataGun gunData)
	{
		if (ShotCtrlType == DRConstant.ShotCtrlType.PlayerShotCtrl)
		{
			return;
		}
		EnemyCtrl = enemyCtrl;
		Character = enemyCtrl;
		ShotCtrlType = DRConstant.ShotCtrlType.EnemyShotCtrl;
		TimeGroup = DRTime.Group.EnemyShot;
		GunData = gunData;

		this.IsEnableTouchControl = false;
		this.IsActiveOnTouch = false;

		IsEnbaleRapidShotAction = false;

		InitializeStateMachine();
	}

	/// <summary>
	/// インスタンスの初期化(オプション).
	/// </summary>
	public void InitializeController(DRPlayerCtrl playerCtrl, DRShotOptionCtrl.ShotOptionObject Option, DRData.DRDataGun gunData, bool IsEnableTouchControl, bool IsActiveOnTouch)
	{
		if (ShotCtrlType == DRConstant.ShotCtrlType.EnemyShotCtrl)
		{
			return;
		}
		PlayerCtrl = playerCtrl;
		Character = playerCtrl;
		OptionObject = Option;
		ShotCtrlType = DRConstant.ShotCtrlType.OptionShotCtrl;
		TimeGroup = DRTime.Group.PlayerShot;
		GunData = gunData;

		this.IsEnableTouchControl = IsEnableTouchControl;
		this.IsActiveOnTouch = IsActiveOnTouch;

		IsEnbaleRapidShotAction = false;

		InitializeStateMachine();
	}

	/// <summary>
	/// インスタンスの初期化(撃ち返し専用).
	/// </summary>
	public void InitializeControllerForShotBacks(DREnemyCtrlBase ctrl, DRData.DRDataGun gunData)
	{
		// Switches to manual mode and enters RapidFire directly, so each entry fires exactly one
		// shot, as the RapidFire state does when IsAutoStateChange is false.
		InitializeController(ctrl, gunData);

		StateMachine.IsAutoStateChange = false;
		StateMachine.ChangeState(StateList[(int)DRConstant.ShotStateType.RapidFire]);
	}

	public virtual void Update()
	{
		if (StateMachine != null)
		{
			StateMachine.Update();
		}

		// 入力しているかの切り替え判定.
		bool IsCurrentInput = DRUtility.IsPlayerInputting();
		// Only a change in the input state calls PlayInputActon, once per press or release.
		bool IsChangeInputting = IsInputting != IsCurrentInput;
		IsInputting = IsCurrentInput;
		if (IsChangeInputting)
		{
			PlayInputActon(IsCurrentInput);
		}
	}

	public virtual void OnDisable()
	{
		// Despawns the warning effects and fades the charge sound when the owner is disabled.
		DespawnForetasteEffect();
	}

	protected virtual void InitializeStateMachine()
	{
		// The state objects are built once and reused on later initializations. Their order must
		// match the ShotStateType values used as indices.
		if (StateMachine == null)
		{
			StateMachine = new DRShotStateMachine(this);
			StateList = new List<DRState<DRShotCtrl>>();
			StateList.Add(new DRFirstShotTimingState());
			StateList.Add(new DRShotForetasteTimeState());
			StateList.Add(new DRRapidFireState());
			StateList.Add(new DRShotIntervalState());
			StateList.Add(new DRShotWaitToShootState());
			StateList.Add(new DRShotFinishedState());
		}
		// Enemies run automatic state changes. Other controllers call InitShotTimeline instead.
		if (EnemyCtrl != null)
		{
			StateMachine.IsAutoStateChange = true;
		}
		else
		{
			StateMachine.InitShotTimeline(this);
		}
		StateMachine.ChangeShotState(StateList[(int)DRConstant.ShotStateType.WaitToShoot]);
	}

	public virtual void ResetShotState()
	{
		StateMachine.ChangeShotState(StateList[(int)DRConstant.ShotStateType.WaitToShoot]);
		// Also despawns any warning effects left from the state just left.
		DestroyEnemyForetasteEffect();
	}

	public virtual void Fire()
	{
		// Restarts from FirstShotTiming, which resets FireCount, and clears any pending final
		// fire.
		StateMachine.ChangeShotState(StateList[(int)DRConstant.ShotStateType.FirstShotTiming]);
		finalFire = false;
	}

	public void StopFiring(bool immediate)
	{
		// An immediate stop jumps straight to Finished. Otherwise the current burst completes and
		// ShotInterval ends the run.
		if (immediate)
		{
			StateMachine.ChangeShotState(StateList[(int)DRConstant.ShotStateType.Finished]);
			return;
		}
		finalFire = true;
	}

	public virtual void PendingShotState()
	{
		StateMachine.ChangeShotState(StateList[(int)DRConstant.ShotStateType.WaitToShoot]);
	}

	public void ResetFireCount(int Count = 0)
	{
		FireCount = Count;
	}

	/// <summary>
	/// Only valid while in ShotForetasteTime; the cast throws InvalidCastException in any other
	/// state.
	/// </summary>
	public void UpdateEnemyForetaste()
	{
		((DRShotForetasteTimeState)StateMachine.StateCurrent).UpdateEnemyForetastePosition(this);
	}

	public void DestroyEnemyForetasteEffect()
	{
		if (ForetasteEffect != null)
		{
			ForetasteEffect.Despawn();
			ForetasteEffect = null;
		}
		if (LaserForetasteEffect != null)
		{
			LaserForetasteEffect.Despawn();
			LaserForetasteEffect = null;
		}
		// The charge sound is faded only while the charge state is current. DespawnForetasteEffect
		// fades it unconditionally.
		if (IsShotForetasteTime)
		{
			SysGame.Sound.Stop(ShotChargeSEID, SysSound.FadeTimeType.Middle);
		}
	}

	public void ResetNowShotNum()
	{
		NowShotNum = 0;
	}

	public void DespawnForetasteEffect()
	{
		if (ForetasteEffect != null)
		{
			ForetasteEffect.Despawn();
			ForetasteEffect = null;
		}
		if (LaserForetasteEffect != null)
		{
			LaserForetasteEffect.Despawn();
			LaserForetasteEffect = null;
		}
		SysGame.Sound.Stop(ShotChargeSEID, SysSound.FadeTimeType.Middle);
	}

	/// <summary>
	/// 時間のずれを取得して、値を初期値に戻す.
	/// </summary>
	/// <returns>The and reset additional time error.</returns>
	private float GetAndResetAdditionalTimeError()
	{
		// Returns the stored overshoot and zeroes it, so only the first countdown after a
		// transition absorbs it.
		float Error = _additionalTimeError;
		_additionalTimeError = 0f;
		return Error;
	}
	/// <summary>
	/// 指定した時間のずれを記録する.
	/// </summary>
	/// <param name="subTime">Sub time.</param>
	private void SaveAdditionalTimeError(float subTime)
	{
		// Called with a zero or negative remainder, so subtracting it adds the overshoot as a
		// positive amount.
		_additionalTimeError -= subTime;
	}

	/// <summary>
	/// 現在の撃つ側のEnemyCtrlを取得する.
	/// </summary>
	/// <returns>The now enemy ctrl.</returns>
	private DREnemyCtrlBase GetNowEnemyCtrl()
	{
		// Returns EnemyCtrl, which is null for player and option controllers.
		if (EnemyCtrl != null)
		{
			return EnemyCtrl;
		}

		return null;
	}

	/// <summary>
	/// レーザー射撃(ホーミング、反射)の発射方向を決める.
	/// </summary>
	/// <param name="shotIdx">射撃の番号.</param>
	public void SetLaserShotDirection(int shotIdx)
	{
		// 0番目は左、1番目は右、以降は交互に切替える.
		if (shotIdx % 2 == 0)
		{
			LaserDirectionRoot = LaserDirection.Left;
		}
		else
		{
			LaserDirectionRoot = LaserDirection.Right;
		}
	}

	/// <summary>
	/// 射撃モーションを再生する.
	/// </summary>
	/// <param name="time">発射タイミングまでの残り時間.</param>
	private void PlayShotAnim(float time)
	{
		// Plays at most once per request: it returns unless armed, and acts only in the last 0.15
		// s before the shot. When touch control blocks shooting it returns without clearing the
		// request, so the animation can still play later.
		if (!IsPlayShotAnim)
		{
			return;
		}
		// モーションが実行されるべきタイミングではないならスキップ.
		if (0.15f <= time)
		{
			return;
		}
		// 入力があれば、射撃モーション再生しない.
		if (IsDisableShotByTouchControl)
		{
			return;
		}
		// プレイヤー, 連携, 味方
		if (ShotCtrlType == DRConstant.ShotCtrlType.PlayerShotCtrl)
		{
			if (PlayerCtrl != null)
			{
				// 飛翔アタック.
				if (PlayerCtrl.IsFlyingAttack)
				{
					// A flying attack without skill data plays only the leader's shot. Injured
					// flying attacks play the recoil motion and crying face, and unison ones make
					// the other players shoot too.
					DRData.DRDataActiveSkillActionPlayerFlyingAttack FlyingAttackData = PlayerCtrl.FlyingAttackSkillData();
					if (FlyingAttackData != null)
					{
						if (FlyingAttackData.IsInjured)
						{
							// 反動起き上がりモーション.
							PlayerCtrl.AnimCtrl.PlayHighPriorityAnim(DRConstant.AnimType.SkillInfluenceDamage, true);
							PlayerCtrl.FacialAnimCtrl.PlayHighPriorityAnim(DRConstant.FacialAnimType.Cry, 0.5f);
							// 射撃モーション再生.
							MembersShoot();
						}
						else
						{
							PlayerCtrl.AnimCtrl.PlayHighPriorityAnim(DRConstant.AnimType.Shot, false);
							// 射撃モーション再生.
							if (FlyingAttackData.IsUnison)
							{
								MembersShoot();
							}
						}
					}
					else
					{
						PlayerCtrl.AnimCtrl.PlayHighPriorityAnim(DRConstant.AnimType.Shot, false);
					}
				}
				else if (PlayerCtrl.IsUnison)
				{
					UnisonMembersShoot();
				}
				else
				{
					PlayerCtrl.AnimCtrl.PlayHighPriorityAnim(DRConstant.AnimType.Shot, false);
				}
			}
		}
		// エネミー
		else if (ShotCtrlType == DRConstant.ShotCtrlType.EnemyShotCtrl)
		{
			// Dying enemies skip the animation, but the request is still cleared below.
			if (!EnemyCtrl.IsDying)
			{
				EnemyCtrl.AnimCtrl.PlayHighPriorityAnim(DRConstant.AnimType.Shot, false);
			}
		}
		// Option controllers play nothing, yet reaching here still clears the request.
		IsPlayShotAnim = false;
	}

	private void MembersShoot()
	{
		// Every player except the controlling one plays the shot motion.
		foreach (DRPlayerCtrl TempPlayerCtrl in DRPlayerManager.Inst.RefPlayerCtrls)
		{
			if (TempPlayerCtrl != PlayerCtrl)
			{
				TempPlayerCtrl.AnimCtrl.PlayHighPriorityAnim(DRConstant.AnimType.Shot, false);
			}
		}
	}

	private void UnisonMembersShoot()
	{
		// 連携: プレイヤー.
		foreach (DRPlayerCtrl TempPlayerCtrl in DRPlayerManager.Inst.RefPlayerCtrls)
		{
			// 操作発動したキャラ.
			if (TempPlayerCtrl == PlayerCtrl || TempPlayerCtrl.IsUnisonMember)
			{
				// For the controlling player and each unison member, MotionSetting maps the unison
				// settings to a body motion, loop flag and face. The face is played only when it
				// is not Default.
				DRConstant.AnimType MotionType;
				DRConstant.FacialAnimType FaceType;
				bool isLoop;
				// モーションの設定を取得する.
				DRData.DRDataActiveSkillActionPlayerUnison.MotionSetting(TempPlayerCtrl.UnisonSettigs, out MotionType, out isLoop, out FaceType);
				TempPlayerCtrl.AnimCtrl.PlayHighPriorityAnim(MotionType, isLoop);
				if (FaceType != DRConstant.FacialAnimType.Default)
				{
					TempPlayerCtrl.FacialAnimCtrl.PlayHighPriorityAnim(FaceType, 0.5f);
				}
			}
		}
	}

	/// <summary>
	/// 射撃できる状態になった際の入力操作による再生モーションを再生する.
	/// ゴーレムコンボ例.
	/// </summary>
	/// <param name="IsInput">「入力している/していない」のどちらかのアレで処理が変わる.</param>
	protected virtual void PlayInputActon(bool IsInput)
	{
		// 原則派生先に元の処理を書かずに使うこと.
		// わかりやすいように空にしておいている.
	}

	/// <summary>
	/// 初弾を発射したときの処理.
	/// </summary>
	protected void PlayFirstShotAction()
	{
		// Together with the flag reset in ShotInterval's Enter, this limits the opening sound to
		// the first shot spawned after each interval.
		if (!IsPlayFirstShotAction)
		{
			return;
		}

		// ショット変更されている場合は、1つ目の通常ショットを確認する.
		if (PlayerCtrl != null && PlayerCtrl.ChangeGunDataList.Count > 0 && PlayerCtrl.IsShotChange)
		{
			string SELabel = string.Empty;
			// Only the first entry in the change list decides the opening sound: homing and laser
			// types have one, and Demon lasers use the beam sound.
			switch (PlayerCtrl.ChangeGunDataList[0].Shot.Type)
			{
				case DRData.EShotType.HomingLaser:
					SELabel = "SE_Btl_Homing_Fire";
					break;
				case DRData.EShotType.Laser:
					SELabel = "SE_Btl_Skill_Atk_Fire_Laser";
					if (PlayerCtrl.UnitData.Class == DRData.EClass.Demon)
					{
						SELabel = "SE_Btl_Beam_Fire";
					}
					break;
				default:
					break;
			}
			// SE を再生する.
			SysGame.Sound.PlaySE(SELabel, PlayerCtrl.RefPlayerObj);
		}

		// The Golem rapid-fire sound is tried on every opening shot and is gated by
		// IsEnbaleRapidShotAction.
		PlayFirstRapidShotAction();
		IsPlayFirstShotAction = false;
	}

	/// <summary>
	/// 連射アクションを開始した時の処理.
	/// </summary>
	protected void PlayFirstRapidShotAction()
	{
		if (!IsEnbaleRapidShotAction)
		{
			return;
		}

		// プレイヤーの処理.
		if (PlayerCtrl != null && PlayerCtrl.UnitData.Class == DRData.EClass.Golem)
		{
			string SELabel = string.Empty;
			// ショット変更されている場合は、1つ目の通常ショットを確認する.
			if (PlayerCtrl.ChangeGunDataList.Count > 0 && PlayerCtrl.IsShotChange)
			{
				// With a changed shot, the Golem sound plays only if the first changed gun fires
				// normal shots.
				if (PlayerCtrl.ChangeGunDataList[0].Shot.Type == DRData.EShotType.Normal)
				{
					SELabel = "SE_Btl_Shot_Fire_Golem";
				}
			}
			else
			{
				SELabel = "SE_Btl_Shot_Fire_Golem";
			}

			// SE を再生する.
			SysGame.Sound.PlaySE(SELabel, PlayerCtrl.RefPlayerObj);
		}
		// エネミーの処理.
		else if (EnemyCtrl != null && EnemyCtrl.EnemyUnitData.Class == DRData.EClass.Golem)
		{
			string SELabel = "SE_Btl_Shot_Fire_Golem";
			// Enemy golems add a size suffix; for example, size L gives
			// "SE_Btl_Shot_Fire_Golem_L", and other sizes keep the plain label.
			switch (EnemyCtrl.EnemyUnitData.Size)
			{
				case DRData.EUnitSize.S:
					SELabel += "_S";
					break;
				case DRData.EUnitSize.L:
					SELabel += "_L";
					break;
				case DRData.EUnitSize.LL:
					SELabel += "_LL";
					break;
				default:
					break;
			}
			// SE を再生する.
			SysGame.Sound.PlaySE(SELabel, EnemyCtrl.RefModelObject);
		}
	}
}
