/*
 * Drives an enemy special bullet, breakable or unbreakable, from spawn to removal. Start reads the
 * gun's shot data and decides breakability and size. It then spawns the launch and bullet effects,
 * sets the first pose (straight or on an ellipse) and takes HP and defense from the enemy level.
 * Last it registers with DREnemySpecialShotManager, builds the HP gauge and starts the loop sound,
 * in that order because later steps read flags set by earlier ones. Update moves the bullet with
 * any skill-field slowdown, keeps the gauge beside it and removes it by time, position or player
 * contact. TakeDamage lowers HP; at zero the bullet bursts, drops items and is destroyed, and
 * OnDestroy releases the effect, sound, gauge and manager entry.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 敵オリジナルのIR弾.
/// </summary>
public class DREnemySpecialShot : DREnemyShotBase
{
	// =================================================================
	// メンバ変数
	// =================================================================
	/// <summary>存在期限(秒).</summary>
	public float LifeTime; // @see	DRData.DRDataShotBreakableBullet.LifeTime相対做し.

	/// <summary>弾マニュアル攻撃時のPlayerのローカル座標.</summary>
	public Vector3 PlayerLocalPositionAtBurst; ///< マニュアル攻撃で弾を当てた時のPlayerのローカル座標　バリア反射弾移動に必要

	/// <summary>弾データ.</summary>
	protected DRData.DRDataShotBreakableBullet _shotData;
	/// <summary>スペシャルショットエフェクトオブジェクト</summary>
	private DRRecycleEffect _effect;
	/// <summary>
	/// Launch flash spawned in CreateStartEffect under the shot-effect parent rather than this
	/// transform, so it stays at the firing point while the bullet moves on.
	/// </summary>
	private DRRecycleEffect _shootEffect;
	/// <summary>
	/// Copied from the shot data's IsUnbreakable in SetBreakablle. When true, HP never drops and no
	/// HP gauge is built. The bullet effect uses the next, plain effect ID and colour changes to
	/// the effect are skipped.
	/// </summary>
	private bool _isNotAbleDestroy;
	private bool _isDefaultCollision; // @11384 ダッシュ中や無敵中なしに当たり判定が発生するか否か
	private bool _isDeceleration; // 技のエフェクトに触れて減速しているか
	/// <summary>
	/// Set from the skill gain field on entry. Update turns the frame speed v into v * alpha +
	/// beta, e.g. v = 4, alpha = 0.5, beta = 0.2 gives 2.2.
	/// </summary>
	private float _coefficientAlpha; // 減速時の移動速度計算用の乗数
	private float _coefficientBeta; // 減速時の移動速度計算用の加数
	/// <summary>
	/// Handle of the looping bullet sound from PlaySound, stopped in OnDestroy; it holds -1 until
	/// Start has played the sound.
	/// </summary>
	private int _seID = -1;
	/// <summary>
	/// Element colour given to the bullet effect in CreateStartEffect; the damage-amplify flash
	/// blends away from it and ResetDamageAmplifyFieldFlashing puts it back.
	/// </summary>
	private Color _myColor = Color.white;
	/// <summary>
	/// Built in Start from the shot data and asked every Update for the current speed given the
	/// frame time.
	/// </summary>
	private DRShotBase.Speed CurSpeed;
	/// <summary>
	/// Created only when the shot data asks for an elliptical path; otherwise it stays null and
	/// Update moves along forward.
	/// </summary>
	private DRShotBase.EllipseShot Ellipse;

	// =================================================================
	// プロパティ
	// =================================================================

	/// <summary>被ダメージで消滅演出中か.</summary>
	public bool  IsDying  { get; private set; }

	/// <summary>残りHP.</summary>
	public int  HitPoint  { get; private set; }

	/// <summary>最大HP.</summary>
	public int  MaxHitPoint  { get; private set; }

	/// <summary>防御力.</summary>
	public int Defense  { get; private set; }
	
	/// <summary>属性.</summary>
	public DRData.EElement Element  { get { return _shotData.Element; } }

	/// <summary>HPゲージオブジェクト.</summary>
	public GameObject HpGaugeObj  { get; private set; }

	/// <summary>HPスライダー.</summary>
	public DREnemyHpSlider HpGauge  { get; private set; }

	/// <summary>
	/// World position captured in each Update after moving; the HP gauge is placed relative to it.
	/// </summary>
	public Vector3 LastPosition { get; private set; }

	/// <summary>弾を破壊出来ない(=バリアで消し飛ばされない)かどうか.</summary>
	public bool IsNotAbleDestroy { get { return _isNotAbleDestroy; } }

	/// <summary>
	/// L for the three Large effect types, otherwise M. It is set in Start before any effect is
	/// created, because it scales both the launch and bullet effects and the break burst.
	/// </summary>
	public DRData.EUnitSize ShotSize { get; private set; }

	/// <summary>ダッシュ中や無敵中なしに当たり判定が発生するか否か</summary>
	public bool IsDefaultCollision
	{
		get { return this._isDefaultCollision; }
	}

	#region 与ダメージフィールドにヒット関連
	/// <summary>与ダメージフィールドにヒット済か.</summary>
	public bool IsInDamageAmplifyField { get; set; }
	/// <summary>与ダメージフィールドのαと同一値.</summary>
	public float DamageAmplifyFieldCoefficientAlpha { get; set; }
	/// <summary>与ダメージフィールドのβと同一値.</summary>
	public float DamageAmplifyFieldCoefficientBeta { get; set; }
	/// <summary>与ダメージフィールドの発動者(ownerのInstanceID).</summary>
	public int DamageAmplifyFieldOwnerID { get; set; }
	#endregion

	// =================================================================
	// PublicMethod
	// =================================================================
    
	/// <summary>開始処理／生成時に１回だけコールされます.</summary>
	protected override void Start()
	{
		base.Start();

        this.IsDying = false;

		//----------------------------------
		// データ取得
		//----------------------------------
		this._shotData = this.GunData.Shot as DRData.DRDataShotBreakableBullet;
		this._isDefaultCollision = this._shotData.IsDefaultCollision;

		//----------------------------------
		// 破壊可能か？
		//----------------------------------
		SetBreakablle();

		//−−−−−−−−−−−−−−−−−−−−−−−
		// サイズは弾タイプから決める
		//−−−−−−−−−−−−−−−−−−−−−−−
		SetShotSize();

		//−−−−−−−−−−−−−−−−−−−−−−−
		// ショットエフェクト
		//−−−−−−−−−−−−−−−−−−−−−−−
		CreateStartEffect();

		//−−−−−−−−−−−−−−−−−−−−−−−
		// 初期位置・初期方向を決めて終了
		//−−−−−−−−−−−−−−−−−−−−−−−

		this._myTransform.rotation = this.FireAngle;	// 角度の設定

		this.CurSpeed = new DRShotBase.Speed(_shotData);

		if (this._shotData.IsEllipseShot)
		{
			// PlayerLocalPositionAtBurst must be assigned before Start runs, because the ellipse
			// path is built from it together with the owner's transform.
			this.Ellipse = new DRShotBase.EllipseShot(this._shotData.Ellipse, this._myTransform, GunData, PlayerLocalPositionAtBurst, this.Ctrl.MyTransform);

			this._myTransform.localPosition = this.Ellipse.InitialPosition();

			if (this.Ellipse.DirectionOfBullet)
			{
				this._myTransform.forward = this.Ellipse.Direction();
			}
		}

		//------------------------
		// あたり半径を取得
		//------------------------
		this.IsCollision = true;
		this.ShotRadius = this._shotData.CollisionRadius;
		this.CollisionOffset = new Vector3(0f, 0f, this._shotData.CollisionOffset);

		//------------------------
		// HP
		//------------------------
		this.HitPoint = this._shotData.GetBulletLife(Ctrl.EnemyBattleInfo.Level);
		this.Defense = this._shotData.GetBulletDefense(this.Ctrl.EnemyBattleInfo.Level);
		// MaxHitPoint keeps the level-based starting HP so ShowHpGauge can show the remaining
		// ratio, e.g. 3 left of 10 shows 0.3.
		this.MaxHitPoint = this.HitPoint;

        //----------------------------------
		// 管理リストに登録
		//----------------------------------
		DREnemySpecialShotManager.Inst.AddSpecialShot(this);

		//----------------------------------
		// 小ゲージ生成
		//----------------------------------
		this.CreateHpGauge();

		// 効果音再生
		this.PlaySound();

		//----------------------------------
		// プレハブ演出
		//----------------------------------
		if (this.Avatar != null)
		{
			// The Avatar prefab follows this transform's local position; when an Avatar exists,
			// its visuals replace the particle effects.
			this.Avatar.transform.localPosition = this._myTransform.localPosition;
		}
	}

	/// <summary>破棄される時にコールされます.</summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		//--------------------
		// スペシャルショットエフェクト破棄
		//--------------------
		if (this._effect != null)
		{
			// The effect is moved back to its parent's origin before being returned to the pool.
			if (this._effect.Effect)
			{
				this._effect.MyTransform.localPosition = Vector3.zero;
			}

			this._effect.Despawn();
			this._effect = null;
		}

		// PlaySound runs with or without an Avatar, so the sound stops either way.
		SysGame.Sound.Stop(this._seID);

		//-------------------------------
		// ＨＰゲージ破棄
		//-------------------------------
		this.DestroyHpGauge();

		//----------------------------------
		// リストから削除
		//----------------------------------
		DREnemySpecialShotManager.Inst.RemoveSpecialShot(this);
	}
	
	/// <summary>更新処理／フレーム毎に１回呼ばれます.</summary>
	protected override void Update()
	{
		base.Update();

		//----------------------------------
		// 移動速度を取得
		//----------------------------------
		float deltaTime = DRTime.deltaTime[(int)DRTime.Group.EnemyShot];
		// This frame's speed comes from CurSpeed, using the enemy-shot time group's delta so that
		// group's time scale also governs the bullet.
		float speed = this.CurSpeed.CurSpeed(deltaTime);
		if (this._isDeceleration)
		{
			// Inside a decelerating skill field the speed becomes speed * alpha + beta, e.g. 4 *
			// 0.5 + 0.2 = 2.2.
			speed = speed * this._coefficientAlpha + this._coefficientBeta;
		}
		// Distance for this frame, e.g. speed 2.2 and delta 0.016 moves about 0.035 units.
		float distance = speed * deltaTime;

		//----------------------------------
		// 移動 楕円の場合はfloat型の移動距離だと場合多少の空間ができ軌道がガタガタになるためDRShotBase.EllipseShotの軌道計算に対応する
		//---------------------------------
		if (this._shotData.IsEllipseShot)
		{
			if (this._isDeceleration)
			{
				// While decelerating, the ellipse move receives both the already-reduced distance
				// and the two coefficients.
				this._myTransform.localPosition = this.Ellipse.Move(distance, deltaTime, this._coefficientAlpha, this._coefficientBeta);
			}
			else
			{
				this._myTransform.localPosition = this.Ellipse.Move(distance,deltaTime);
			}
			
			if (this.Ellipse.DirectionOfBullet)
			{
				this._myTransform.forward = this.Ellipse.Direction();
			}
		}
		else
		{
			// Straight shots advance along their facing, which Start set from FireAngle.
			this._myTransform.localPosition += this._myTransform.forward * distance;
		}

		if (this.GunData.Shot.IsReflectionShot)
		{
			// Reflection shots then have their position replaced by the reflection move, applied
			// after this frame's straight or elliptical step.
			this._myTransform.localPosition = this.GunData.Shot.Reflection.Move(this._myTransform, distance);
		}

		//----------------------------------
		//プレハブ演出
		//----------------------------------
		if (this.Avatar != null)
		{
			this.Avatar.transform.localPosition = this._myTransform.localPosition;
		}

		//----------------------------------
		// ＨＰゲージとの距離修正
		//----------------------------------
		this.LastPosition = _myTransform.position;

		if (this.HpGauge != null)
		{
			// The gauge sits 1.75 units behind the bullet along world z.
			this.HpGauge.RepositioningBarrierSlider(this.LastPosition + new Vector3(0f, 0f, -1.75f));
		}

		//----------------------------------
		// ゲージは一定距離離れると消す
		//----------------------------------
		if (this._myTransform.localPosition.z < -6.5f)
		{
			// Past local z -6.5 the gauge is hidden; ShowHpGauge does nothing once dying or when
			// no gauge exists.
			this.ShowHpGauge(false);
		}

		//----------------------------------
		// 直接ダメージタイプ
		//----------------------------------
		if (this._shotData.Type == DRData.EShotType.DirectDamageSpShot)
		{
			// 一定のZで衝突時に攻撃を開始
			if (this._myTransform.localPosition.z < -6f)
			{
				// Direct-damage bullets strike the player as soon as they pass local z -6.
				// PlayerDamage then destroys them through Hit, so the strike lands once.
				this.PlayerDamage();
			}
		}

		//----------------------------------
		// 時間で弾を消す
		//----------------------------------
		this.DestroyOnDuration();

		//----------------------------------
		// 画面外で弾を消す
		//----------------------------------
		this.DestroyOnDisappearPosition();
	}

	/// <summary>
	/// プレイヤーにダメージ判定.
	/// </summary>
	private void PlayerDamage()
	{
		//---------------------------
		// ダメージ計算
		//---------------------------
		int damage = DRDamageUtility.EnemyShotDamage(this._shotData, this.Ctrl.EnemyBattleInfo, true);

		// プレイヤーにダメージ付与
		if (DRPlayerManager.Inst.TakeDamage(null, damage, true, DRConstant.AnimType.SkillInfluenceDamage, true, DRConstant.DamageSoundType.DefaultDamage))
		{
			//-----------------------------
			// アクション記録
			//-----------------------------
			// 倒された原因を設定
			DRTemporaryGameData.DRActionLogData.SetReasonOfDeath(DRPhaseManager.Inst.NowWaveData.ID, RequestActionLog.ReasonOFDeath.byShot );

			//--------------------
			// 倒されたウェーブを設定
			//--------------------
			DRTemporaryGameData.DRActionLogData.SetGameOverWave(DRPhaseManager.Inst.UseWaveRouteData.ID, DRPhaseManager.Inst.NowWaveData.ID);
		}

		// 弾を消滅
		Hit();
	}

	/// <summary>[OutGameSpec-3-1] 当たり判定発生時.</summary>
	/// <param name="player"></param>
	public override void TriggerEnter(DRPlayerCtrl player)
	{
		base.TriggerEnter(player);

		//------------------------------------------
		// 直接ダメージのエネミー弾はプレイヤーのダメージ計算をする
		//------------------------------------------
		if (this._shotData.Type == DRData.EShotType.DirectDamageSpShot)
		{
			// Direct-damage bullets deal damage and remove themselves without stopping the player
			// shot.
			this.PlayerDamage();
			return;
		}

		//------------------------------------------
		// 直接ダメージのエネミー弾以外は「阻害可能弾」
		//------------------------------------------
		// プレイヤー弾ならば消滅.
		this.StopPlayerShot(player);

		// 弾を消滅
		this.Hit();
	}

	/// <summary>[MPS_OS-3] 当たり判定発生時.</summary>
	/// <param name="skillGainField"></param>
	public override void TriggerEnter(DRUtmostSkillSkillGainFieldCtrl skillGainField)
	{
		base.TriggerEnter(skillGainField);

		// スキル効果判定用に弾の参照渡し
		skillGainField.AddHitShot(this);

		// 減速効果がある場合は減速中フラグON
		if (skillGainField.SkillData.IsDeceleration)
		{
			// Deceleration stays on until TriggerExit for the skill gain field; Update reads the
			// stored coefficients each frame.
			this._isDeceleration = true;
			this._coefficientAlpha = skillGainField.SkillData.CoefficientAlpha;
			this._coefficientBeta = skillGainField.SkillData.CoefficientBeta;
		}
	}

	/// <summary>[MPS_OS-3] 当たり判定消失時.</summary>
	/// <param name="skillGainField"></param>
	public override void TriggerExit(DRUtmostSkillSkillGainFieldCtrl skillGainField)
	{
		base.TriggerExit(skillGainField);

		// リストから参照をなくす
		skillGainField.RemoveHitShot(this);

		// 減速フラグOFF
		this._isDeceleration = false;
	}

	#region [MPS_TN-1]技エネミーと弾との衝突処理
	/// <summary>[MPS_TN-1] 当たり判定発生時.</summary>
	/// <param name="damageAmplifyField"></param>
	public void TriggerEnter(DRUtmostSkillDamageAmplifyFieldCtrl damageAmplifyField)
	{
		// Registers with the field and copies its coefficients and its owner's instance ID. The
		// flashing coroutine is started by name so that TriggerExit can stop it by the same name.
		damageAmplifyField.AddHitEnemySpecialShot(this);
		this.IsInDamageAmplifyField = true;
		this.DamageAmplifyFieldCoefficientAlpha = damageAmplifyField.SkillData.CoefficientAlpha;
		this.DamageAmplifyFieldCoefficientBeta = damageAmplifyField.SkillData.CoefficientBeta;
		this.DamageAmplifyFieldOwnerID = damageAmplifyField.SkillOwner.GetInstanceID();
		this.StartCoroutine("DamageAmplifyFieldFlashing");
	}
	/// <summary>[MPS_TN-1] 当たり判定消失時.</summary>
	/// <param name="damageAmplifyField"></param>
	public void TriggerExit(DRUtmostSkillDamageAmplifyFieldCtrl damageAmplifyField)
	{
		damageAmplifyField.RemoveHitEnemySpecialShot(this);
		this.IsInDamageAmplifyField = false;
		// Neutral values after leaving: both coefficients back to 1 and the owner ID to 0.
		this.DamageAmplifyFieldCoefficientAlpha = 1f;
		this.DamageAmplifyFieldCoefficientBeta = 1f;
		this.DamageAmplifyFieldOwnerID = 0;
		// Stopping by string works only because TriggerEnter started the coroutine by the same
		// string. The colour is then restored, since the blend may have stopped partway.
		this.StopCoroutine("DamageAmplifyFieldFlashing");
		this.ResetDamageAmplifyFieldFlashing();
	}
	#endregion

	/// <summary>
	/// end_dragの場合の移動完了通知.
	/// </summary>
	public void WaitStarted()
	{
		// Shows the gauge and marks it as always displayed.
		this.ShowHpGauge(true, true);
	}

	/// <summary>
	/// 戦闘開始通知.
	/// </summary>
	public void ActiveStarted()
	{
		this.ShowHpGauge(false);
	}

	/// <summary>
	/// 当たり判定を消す.
	/// </summary>
	public void SetDisableCollision()
	{
		// Called by the manager once the bullet passes local z -7; TakeDamage ignores every hit
		// while collision is off.
		this.IsCollision = false;
	}


	/// <summary>
	/// [DRUtmostSkillDamageAmplifyFieldCtrl,MPS_TN]ダメージ.
	/// </summary>
	/// <param name="playerShot"></param>
	/// <param name="damage"></param>
	/// <param name="isMinimumDamage"></param>
	/// <param name="advantage"></param>
	/// <param name="isCleanHit"></param>
	/// <param name="isDamageAmplifyEnable"></param>
	/// <param name="isEnabledBreakableShotDamageRatio"></param>
	/// <param name="destroyShot">この呼び出しで対象の弾を破壊するかどうか。QATESTで弾との挙動を暫定対応</param>
	public void TakeDamage(DRPlayerShotBase playerShot, int damage, bool? isMinimumDamage, DRConstant.AttributeRelativeMeritsType advantage, bool isCleanHit, bool isDamageAmplifyEnable, bool isEnabledBreakableShotDamageRatio, bool destroyShot = false, bool isBattleItemSkill = false, bool ignoreDisplayDamage = false)
	{
		//---------------------------
		// すでに破壊されたか判定
		//---------------------------
		if (this.IsDying || !this.IsCollision)
		{
			// When already dying or no longer collidable, the hit is ignored entirely, including
			// the combo timer and gauge refresh.
			return;
		}

		//-----------------------------
		// アイテムスキル時は必中攻撃なのでスキップ
		//-----------------------------
		if(playerShot!=null && this._isDefaultCollision)
		{
			// Bullets that collide by default ignore hits from a player shot; only calls with no
			// player shot, such as ForceDead, reach the damage step.
			return;
		}
		
		//--------------------
		// ヒットコンボ蓄積
		//--------------------
		DRHitComboManager.Inst.ResetGaugeStayTime();

		//-------------------
		// 破壊可能なショットか
		//-------------------
		if ( this._isNotAbleDestroy == false )
		{
			//-------------------
			// 通常ショットのため、攻撃によるダメージを計算する.
			//-------------------
			this.HitPoint -= damage;
			// ignoreDisplayDamage, set by ForceDead, hides the damage number but still applies the
			// HP loss.
			if (!ignoreDisplayDamage)
			{
				this.CreateDamageLabel(damage, isMinimumDamage, advantage, isCleanHit, isDamageAmplifyEnable, isEnabledBreakableShotDamageRatio);
			}

			// Example: HitPoint 10 and damage 4 leave 6 and the bullet survives; damage 12 leaves
			// -2 and takes the destroy branch, so HP can go negative.
			if (this.HitPoint > 0)
			{
				//------------------
				// 破壊不可
				//------------------
			}
			else
			{
                // Destruction adds one to the hit combo, and the combo bonus is skipped for
                // battle-item skills. IsDying is set last, after DestroyShotBreak has already
                // scheduled destruction and removed the gauge, so the ShowHpGauge call below does
                // nothing.
                DRHitComboUtility.CountUpHitCombo(1.0f);

				if ( !isBattleItemSkill )
				{
					 DRHitComboUtility.SetComboBonus(playerShot, null, this.Element, false);
				}

				// 拡散演出
				this.DestroyShotBreak();

				// 抽選アイテムドロップ処理
				this.ItemDrop(playerShot,null, this.Element);

				//-------------------
				// HPが0になったので死亡演出再生
				//-------------------
				this.IsDying = true;
			}
		}
		else
		{
			//-------------------
			// 破壊不能ショットのため
			// 通常攻撃ではダメージを与えない.
			//-------------------
			this.CreateDamageLabel(0, isMinimumDamage, advantage, isCleanHit, isDamageAmplifyEnable, false);
		}

		//--------------------
		// HPは0になっても小ゲージは0にして表示.
		//--------------------
		this.ShowHpGauge(true);

		//--------------------------------
		// 引数によって弾の破壊処理
		// QATEST 判定を行った結果、衝突を発生させない仕組みで消滅させる暫定対応
		//--------------------------------
		if (playerShot != null )
		{
			//---破壊する場合
			if (destroyShot)
			{
				// Reached only with a player shot. ForceDead passes destroyShot true but no player
				// shot, so nothing is destroyed here in that case.
				UnityEngine.Object.Destroy(playerShot.gameObject);
			}

			//プレイヤー弾の属性とサムライフレンジ効果の有無を調べる
			DRData.EElement playerShotElement = DRData.EElement.None;
			// Element and Samurai flag default to None and false when the player shot carries no
			// gun or shot data.
			bool playerShotIsSamurai = false;
			if (playerShot.UseGunData == null || //一応nullの場合考慮
				playerShot.UseGunData.Shot == null) {
			} else {
				playerShotElement = playerShot.UseGunData.Shot.Element;

				if (playerShot.UseGunData.Shot.Type == DRData.EShotType.Normal)
				{
					DRData.DRDataShotNormal normalShot = playerShot.UseGunData.Shot as DRData.DRDataShotNormal;
					if (normalShot != null)
					{
						// Only Normal-type player shots can carry the Samurai effect.
						playerShotIsSamurai = (normalShot.Effect == DRData.EShotNormalEffect.Samurai);
					}
				}
			}

			// Plays the hit effect and sounds even when no HP was lost because the bullet is
			// unbreakable.
			this.HitPlayerShot(playerShotElement,playerShotIsSamurai);

		}
	}

	/// <summary>即時に破壊する.</summary>
	public void ForceDead()
	{
		//---------------
		// HPを０に可して体力ゲージを消し
		// 「弾が破壊されていないか」のチェックを行わないダメージ計算結果を弾に与える.
		//---------------
		this.TakeDamage(null, this.HitPoint, null, DRConstant.AttributeRelativeMeritsType.None, false, false, false, true, false, true);
	}

	/// <summary>ID取得.</summary>
	/// <returns></returns>
	public int[] GetPlaceID()
	{
		// The radius is floored at 0.45 before the place lookup, e.g. 0.3 becomes 0.45 while 0.6
		// is kept.
		float radius = ShotRadius;
		// Vector3.Distanceに対する0.1fの割合程度を水増しで補正.
		if (ShotRadius <= 0.45f)
		{
			radius = 0.45f;
		}

		return DRUtility.GetPlaceID(this._myTransform.localPosition, radius);
	}

    /// <summary>HPゲージ破棄</summary>
	public void DestroyHpGauge()
	{
		// Repeated calls do nothing once the references have been cleared.
		if (this.HpGaugeObj != null)
		{
			UnityEngine.Object.Destroy(this.HpGaugeObj);
            this.HpGaugeObj = null;
            this.HpGauge = null;
		}
	}

	/// <summary>プレイヤーの弾を受けた時の演出.</summary>
	/// <param name="element"></param>
	public void HitPlayerShot(DRData.EElement element, bool isSamurai = false)
	{
		if (this._isNotAbleDestroy)
		{
			// Unbreakable bullets show the blast in the player shot's element colour with the last
			// flag true, and play only the invalidation sound.
			this.CreateDefaultHitBlastEffect(this._myTransform.position, DRUtility.AttributeToColor(element), true);

			// 破壊されない敵エフェクトと音を鳴らす
			SysGame.Sound.PlaySE("SE_Btl_Enm_Invalidate_Shot", gameObject);

            return;
		}

		// ヒットエフェクトを発生
		this.CreateDefaultHitBlastEffect(this._myTransform.position, DRUtility.AttributeToColor(element), false);

        //--------------------
	    // レジスト/アドバンテージ により音を鳴らす
	    //--------------------
        var elementRelation = DRUtility.AttributeCheck(element, this.Element);

        // The resist sound is skipped when the leader skill ignores disadvantage. The normal hit
        // sound at the end plays for every breakable bullet, after any element sound.
        if (elementRelation == DRConstant.AttributeRelativeMeritsType.Disadvantage && !DRPlayerManager.Inst.HasLeaderSkillIgnoreDamageDisadvantage)
        {
			SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Resist", gameObject); //アドバンテージ/レジストの音が鳴る
		}
        else if (elementRelation == DRConstant.AttributeRelativeMeritsType.Advantage )
        {
			SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Critical", gameObject); //アドバンテージ/レジストの音が鳴る
        }
		SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Normal", gameObject);  //プレイヤーショットがヒットした時の音
                
	}

	public List<DRData.DRDataEnemyResistanceValues> GetResistanceValues()
	{
		List<DRData.DRDataEnemyResistanceValues> values = new List<DRData.DRDataEnemyResistanceValues>();

		values = this._shotData.ResistanceValues;

		return values;
	}

	// =================================================================
	// ProtectedMethod
	// =================================================================
    
	/// <summary>作成時に初期化処理を行います.</summary>
	/// <param name="ctrl"></param>
	/// <param name="gunData"></param>
	public override void Init(DRCharacterCtrlBase ctrl, DRData.DRDataGun gunData)
	{
		base.Init(ctrl, gunData);
		// Marks this enemy shot as one that is checked against player shots.
		this.IsCheckPlayerShotCollision = true;
	}

	/// <summary>画面外に消えた時に死亡判定をします.</summary>
	/// <returns></returns>
	protected override bool IsCanDestroy()
	{
		float zMin = -11.0f;
		// The bullet becomes removable once local z leaves the open range -11 to 20, e.g. at -11.5
		// or 20.5.
		return (this._myTransform.localPosition.z < zMin) || (20f < this._myTransform.localPosition.z);
	}

	// =================================================================
	// PrivateMethod
	// =================================================================
	/// <summary>弾を消滅演出付で消滅</summary>
	private void Hit()
	{
		// 破壊されないエフェクト
		this.IsCollision = false;
		// Collision was switched off above so nothing else can hit the bullet before destruction.
		// The hit sound is attached to the new effect because this object is being destroyed.
		var hitEffect = this.CreateDefaultHitBlastEffect(this._myTransform.position, DRConstant.EnemyShotHitEffectColor, false);

		// 弾ヒット音（03_システム効果音集-備考参照）
		this.PlayShotHitSE(hitEffect);

		UnityEngine.Object.Destroy(this.gameObject);
	}

	/// <summary>弾ヒット音</summary>
	/// <param name="HitEffect">音を鳴らすヒットエフェクト</param>
	private void PlayShotHitSE( GameObject HitEffect = null )
	{
		// 弾ヒット音（03_システム効果音集-備考参照）
		SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Normal", HitEffect);	
	}

	/// <summary>弾を破棄 演出付.</summary>
	private void DestroyShotBreak()
	{
		// 破壊されるエフェクト
		UnityEngine.Object.Destroy(this.gameObject);
		// Object.Destroy above is deferred to the end of the frame, so the transform can still be
		// read to place the burst effect.
		var effect = DRObjectRecycleManager.Inst.GetEnemySpecialDestroyEffect();
		effect.Setup(DRTime.Group.PlayerUnit, DRBattleUtility.Inst.RefShotHitParentTrans, this._myTransform.position, this._myTransform.rotation);

		// Large bullets burst at double particle size.
		if ( this.ShotSize == DRData.EUnitSize.L )
		{
			effect.SetParticleStartSize(2f);
		}
		else
		{
			effect.SetParticleStartSize(1f);
		}
		effect.Play();

		//スペシャルショットの破壊時の効果音
		SysGame.Sound.PlaySE("SE_Btl_Enm_Break_SpecialShot", gameObject);

		// ＨＰゲージを破棄する.
		this.DestroyHpGauge();
	}
    
	/// <summary>カメラアニメーションを行います.</summary>
	protected override void ShakeCamera()
	{
		// Does nothing while a 3D camera animation is already playing, so shakes never overlap.
		if (DRUtility.IsPlayCameraAnimation( DRUtility.SetAnimCameraType.All3D) )
		{
			return;
		}

		// ボスゴーレムのカメラアニメーションを開始
		DRUtility.PlayCameraAnimation(DRUtility.SetAnimCameraType.All3D, DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.Golem));
	}

	/// <summary>[DRProbabilityItemDataController] [Drop RDT_1] ドロップ.</summary>
	/// <param name="causeShot"></param>
	/// <param name="causeSkillUser"></param>
	/// <param name="targetElement"></param>
	private void ItemDrop(DRPlayerShotBase causeShot, DRPlayerCtrl causeSkillUser, DRData.EElement targetElement)
	{

		// Nothing drops when the death drop list is null or empty; the skill bonus is skipped too.
		if (this._shotData.OnDeathDropList != null && 0 < this._shotData.OnDeathDropList.Count)
		{
			//------------------------------
			// まず普通の撃破ドロップを処理
			// 必ず出る場所なのでスキルゲージは増やさない.
			//-----------------------------
			DRData.DRDataDrop dropSkill = null;
			// Every entry spawns one item at the bullet, and the last Skill-type entry is kept for
			// the bonus below.
			foreach (DRData.DRDataDrop data in this._shotData.OnDeathDropList)
			{
				if (data.Type == DRData.EDropType.Skill)
				{
					dropSkill = data;
				}

				DRRecycleItem item = DRObjectRecycleManager.Inst.GetItemObject();
				item.MyTransform.parent = DRBattleUtility.Inst.RefItemParentTrans;
				item.MyTransform.localPosition = this._myTransform.localPosition;
				item.InitSettingItem(null, data);
			}

			//-----------
			// スキル取得
			//-----------
			DRSupportSkillController sc = null;
			// The support skill controller comes from the shot's owner first, else from the skill
			// user; the only call in this class passes a null skill user.
			if (causeShot != null && causeShot.Ctrl != null)
			{
				sc = causeShot.Ctrl.SupportSkillCtrl;
			}
			else if (causeSkillUser != null)
			{
				sc = causeSkillUser.SupportSkillCtrl;
			}

			//----------------------------
			// スキルに関係するドロップは通常倒した上で、抽選の末にプラスで出現するようにする.
			//----------------------------
			if (dropSkill != null && sc != null)
			{
				// Bonus count for the bullet's element, e.g. 2 spawns two extra copies of the
				// skill drop and 0 spawns none.
				int bonus = sc.GetSkillResourceBonusValue(targetElement);
				for (int i=0; i<bonus; i++)
				{
					DRRecycleItem item = DRObjectRecycleManager.Inst.GetItemObject();
					item.MyTransform.parent = DRBattleUtility.Inst.RefItemParentTrans;
					item.MyTransform.localPosition = this._myTransform.localPosition;
					item.InitSettingItem(null, dropSkill);
				}
			}
		}
	}

	/// <summary>与ダメージを発生.</summary>
	private void CreateDamageLabel(int damage, bool? isMinimumDamage, DRConstant.AttributeRelativeMeritsType advantage, bool isCleanHit, bool isDamageAmplifyEnable, bool isEnabledBreakableShotDamageRatio)
	{
		// 最小ダメージ判定（nullの場合は想定外のパラメータから来るのでfalse扱い）
		bool isNotMinimumDamage = (isMinimumDamage == null) ? false : !isMinimumDamage.Value;

		//-----------------------------
		// クリーンヒット有効判定
		//-----------------------------
		bool enableCleanHit = (isCleanHit || isDamageAmplifyEnable || isEnabledBreakableShotDamageRatio) && isNotMinimumDamage;

		//-------------------
		// ダメージラベル
		//-------------------
		DRObjectRecycleManager.EnemyDamageID labelType = DRObjectRecycleManager.EnemyDamageID.Normal;
		// Label type from the element relation: Advantage shows Critical, and Disadvantage shows
		// Resist unless the leader skill ignores it. Everything else shows Normal.
		switch (advantage)
		{
		case DRConstant.AttributeRelativeMeritsType.Advantage:
			labelType = DRObjectRecycleManager.EnemyDamageID.Critical;
			break;
		case DRConstant.AttributeRelativeMeritsType.Disadvantage:
			labelType = DRPlayerManager.Inst.HasLeaderSkillIgnoreDamageDisadvantage ? DRObjectRecycleManager.EnemyDamageID.Normal: DRObjectRecycleManager.EnemyDamageID.Resist;
			break;
		case DRConstant.AttributeRelativeMeritsType.None:
		default:
			labelType = DRObjectRecycleManager.EnemyDamageID.Normal;
			break;
		}
		DRRecycleEnemyDamage label = DRObjectRecycleManager.Inst.GetEnemyDamageObject(labelType);
		label.MyTransform.parent = DREnemyManager.Inst.RefDamageParentTrans;
		// Clean-hit labels are enlarged. enableCleanHit needs one of the three hit flags and a
		// non-minimum hit, so a null isMinimumDamage never enlarges the label.
		label.MyTransform.localScale = enableCleanHit ? DRConstant.CleanHitDamageObjectSize : Vector3.one;
		label.MyTransform.localPosition = DRUtility.GetPositionToScreen(DRPhaseManager.Inst.Ref3DCamera, this._myTransform.position);

		// The outline stays black unless it is a clean hit; the colour choice follows the same
		// rules as the label type above.
		Color color = Color.black;
		if (enableCleanHit)
		{
			switch (advantage)
			{
			case DRConstant.AttributeRelativeMeritsType.Advantage:
				color = DRConstant.CleanHitOutLineCriticalColor;
				break;
			case DRConstant.AttributeRelativeMeritsType.Disadvantage:
				color = DRPlayerManager.Inst.HasLeaderSkillIgnoreDamageDisadvantage ? DRConstant.CleanHitOutLineNormalColor : DRConstant.CleanHitOutLineResistColor;
				break;
			case DRConstant.AttributeRelativeMeritsType.None:
				color = DRConstant.CleanHitOutLineNormalColor;
				break;
			}
		}

		label.Play(damage, color, true);
	}

	/// <summary>HPゲージ表示.</summary>
	private void ShowHpGauge(bool isShow, bool isAlwaisDisp = false)
	{
		// 撃破時の演出でゲージが作られないケース
		if (this.IsDying == true)
		{
            return;
		}

		//-----------------------
		// HPゲージなし
		//-----------------------
		if (this.HpGaugeObj == null)
		{
			return;
		}

		//-----------------------
		// 表示切替
		//-----------------------
		if (isShow)
		{
			if (!this.HpGaugeObj.activeSelf)
			{
				this.HpGaugeObj.SetActive(true);
			}
		}
		else
		{
			if (this.HpGaugeObj.activeSelf)
			{
				this.HpGaugeObj.SetActive(false);
			}
		}

		//--------------------
		// ゲージ表示変更
		//--------------------
		float percent = 0f;
		// A MaxHitPoint of 0 leaves the ratio at 0 instead of dividing by zero.
		if (this.MaxHitPoint != 0)
		{
			percent = ( (float) this.HitPoint / (float) this.MaxHitPoint );
		}
		this.HpGauge.RefreshHpSlider((this._isNotAbleDestroy) ? 1f : percent);
		// AlwaysDisp is reset to false on every call except the one from WaitStarted.
		this.HpGauge.AlwaysDisp = isAlwaisDisp;
	}

	/// <summary>スペシャルショットエフェクト.</summary>
	private void SetShotEffectColor(Color color)
	{
		// プレハブのエフェクトはアバターから
		if (this.Avatar != null)
		{
			// With an Avatar no particle effect was created, so there is nothing to recolour.
			return;
		}

		if (this._isNotAbleDestroy == false)
		{
			//----------------
			// エフェクト自体に色を変えるコンポーネントを子オブジェクトに取っているので
			// 子オブジェクトをループしながら色を変えていきます。
			//----------------
			for (int cnt = 0; cnt < this._effect.MyTransform.childCount; cnt++)
			{
				Transform effectChild = this._effect.MyTransform.GetChild(cnt);
				if (effectChild == null)
				{
					continue;
				}

				// Only the first child that has an e_shot child is recoloured; the loop breaks
				// right after it.
				Transform effectChild_e_shot = effectChild.FindChild("e_shot");
				if (effectChild_e_shot == null)
				{
					continue;
				}

				// Passing true also collects inactive particle systems, so hidden parts get the
				// colour too.
				ParticleSystem[] particleSystems = effectChild_e_shot.GetComponentsInChildren<ParticleSystem>(true);
				foreach (ParticleSystem ps in particleSystems)
				{
					ps.startColor = color;
				}
				
				break;
			}
		}
		else
		{
			// アルパのスペシャルショットの弾は白色が常用でべつに変更しなくていいし、
			// 変更するのは感想戦で見る限り難しすぎると感じたので変更しない
		}
	}

	/// <summary>スペシャルショットエフェクトを生成.</summary>
	private DRRecycleEffect CreateBulletEffect()
	{
		//------------------------
		// 設定された弾から表示するエフェクトを選択
		//------------------------
		int id = 1;
		// Effect IDs pair up per family, with Medium and Large sharing one: Slash 1, Magic 3, Blow
		// 5, any other value 1. Unbreakable adds 1, e.g. an unbreakable MagicLarge uses 4.
		switch (this._shotData.EffectShot)
		{
		case DRData.EShotBreakableBullet.SlashMedium:
		case DRData.EShotBreakableBullet.SlashLarge:
			id = 1;
			break;
		case DRData.EShotBreakableBullet.MagicMedium:
		case DRData.EShotBreakableBullet.MagicLarge:
			id = 3;
			break;
		case DRData.EShotBreakableBullet.BlowMedium:
		case DRData.EShotBreakableBullet.BlowLarge:
			id = 5;
			break;
		}

		// 破壊不可スペシャルショットの場合、エフェクトを無地にする.
		if (this._isNotAbleDestroy)
		{
			id++;
		}

		//------------
		// ダメージ用のスペシャルショットの場合
		//------------
		if (this._shotData.Type == DRData.EShotType.DirectDamageSpShot)
		{
			// Direct-damage bullets draw from a separate pool that also receives the shot data.
			return DRObjectRecycleManager.Inst.GetEnemyDamageSpBulletEffect(id, this._shotData);
		}

		return DRObjectRecycleManager.Inst.GetEnemySpecialBulletEffect(id);
	}

	/// <summary>弾の大サイズ判定.</summary>
	private void SetShotSize()
	{
		this.ShotSize = DRData.EUnitSize.M;
		if (this._shotData.EffectShot == DRData.EShotBreakableBullet.SlashLarge)
		{
			this.ShotSize = DRData.EUnitSize.L;
		}

		if (this._shotData.EffectShot == DRData.EShotBreakableBullet.MagicLarge)
		{
			this.ShotSize = DRData.EUnitSize.L;
		}

		if (this._shotData.EffectShot == DRData.EShotBreakableBullet.BlowLarge)
		{
			this.ShotSize = DRData.EUnitSize.L;
		}
	}

	/// <summary>弾の破壊化判定.</summary>
	private void SetBreakablle()
	{
				
		//--------------------
		// 破棄不能.
		//--------------------
		this._isNotAbleDestroy = this._shotData.IsUnbreakable;
	}

	/// <summary>ショット演出初期化.</summary>
	protected void CreateStartEffect()
	{
		// Avatar bullets bring their own visuals, so neither effect is spawned and _effect stays
		// null, which OnDestroy checks for.
		if (this.Avatar != null)
		{
			return;
		}

		var startPos = this._myTransform.position;
		var startRot = this._myTransform.rotation;

		// 親位置がY軸45度回転してる為、エフェクトの親をDRBattleUtilityに移動し親の回転を反映しないように対応する
		Transform parentTrans = DRBattleUtility.Inst.RefShotEffectTrans;

		//--------------------
		// ランチエフェクトの生成
		//--------------------
		this._shootEffect = DRObjectRecycleManager.Inst.GetEnemySpecialShootEffect();
		this._shootEffect.Setup(DRTime.Group.EnemyShot, parentTrans, startPos, startRot);

		//--------------------
		// スペシャルショットのタイプ別エフェクトを生成
		//--------------------
		this._effect = this.CreateBulletEffect();
		// The bullet effect is parented to this transform so it travels with the bullet.
		this._effect.Setup(DRTime.Group.EnemyShot, this._myTransform, startPos, startRot);

		//-------------
		// エフェクトに属性色に染まる箇所があるので
		// エフェクト生成後に属性色を変更する、規模命名に関してはデフォルト以外は未検討状態
		//------------
		this._myColor = DRUtility.AttributeToColor(this._shotData.Element);
		// The colour can only be set after the effect exists and _isNotAbleDestroy is known, since
		// SetShotEffectColor reads both.
		this.SetShotEffectColor(this._myColor);

		//--------------------
		// 出現サイズを変更
		//--------------------
		this._shootEffect.SetParticleStartSize(1.0f);
		// EffectScale applies only to M bullets; L bullets override it with 2 below.
		this._effect.SetParticleStartSize(this._shotData.EffectScale);

		//-----------------------
		// 表示範囲切替
		//-----------------------
		if (this.ShotSize == DRData.EUnitSize.L)
		{
			//-------------------
			// 大サイズ
			//-------------------
			this._shootEffect.SetParticleStartSize(2.0f);
			this._effect.SetParticleStartSize(2f);
			// The L effect is also pushed 1 unit forward from where Setup placed it, while M is
			// reset to the parent origin.
			this._effect.MyTransform.localPosition += new Vector3(0, 0, 1f);
		}
		else
		{
			this._effect.MyTransform.localPosition = Vector3.zero;
		}

		//-----------------------
		// 現在の再生速度で生成
		//-----------------------
		this._shootEffect.Play();
		this._effect.Play();

	}

	/// <summary>HPゲージ生成.</summary>
	protected void CreateHpGauge()
	{
		// Unbreakable bullets get no gauge, so HpGaugeObj stays null and ShowHpGauge returns early
		// for them.
		if (this._isNotAbleDestroy)
		{
			//------------------------
			// 破壊出来ない場合は体力ゲージは作らない仕組みとする
			//------------------------
		}
		else
		{

			// HPゲージ生成
			this.HpGaugeObj = DRUtility.Instantiate(DREnemyManager.Inst.RefPrefHPSlider, DREnemyManager.Inst.RefHPSliderParentTrans);
			this.HpGauge = this.HpGaugeObj.GetComponent<DREnemyHpSlider>();
			// The gauge always uses the M bar scale whatever ShotSize is, and its sprites take the
			// bullet's element.
			this.HpGauge.SettingSlider(null, DRUtility.SizeToHpBarScale(DRData.EUnitSize.M));
			DRUtility.ChangeSlicedSpriteName(this.HpGaugeObj.transform, Element);
		}

	}

	//=========================================================
	// 効果音
	//=========================================================
	/// <summary>ショット演出.</summary>
	protected void PlaySound()
	{
		//-----------------------
		// 共通音再生
		//-----------------------
		SysGame.Sound.PlaySE("SE_Btl_Enm_SpecialShot_Fire", base.gameObject);

		//-----------------------
		// SE名を作成
		//-----------------------
		string seName = "SE_Btl_Enm_SpecialShot";
		if (this._isNotAbleDestroy)
		{
			// e.g. an unbreakable bullet plays SE_Btl_Enm_SpecialShot_Invincible.
			seName += "_Invincible";
		}

		// Only the looping sound's ID is kept for OnDestroy to stop; the fire sound above is not
		// tracked.
		this._seID = SysGame.Sound.PlaySE(seName, base.gameObject);
	}

	#region [MPS_TN-1]技エネミーと弾との衝突時の演出
	/// <summary>
	/// Loops until TriggerExit stops it by name.
	/// </summary>
	private IEnumerator DamageAmplifyFieldFlashing()
	{
		float ratio = 0f;
		Color defaultColor = this._myColor;
		Color targetColor = Color.black;
		for (;;)
		{
			// The ratio is read from one shared tween, so every flashing bullet pulses in step.
			ratio = DRGlobalCalculateManager.Inst.RefNewIconHighSpeedSyncTweenAlpha.value;
			// Blends from the base colour toward black: ratio 0 keeps it, 1 is black, and 0.5 with
			// white gives mid grey.
			this.SetShotEffectColor((targetColor - defaultColor) * ratio + defaultColor);
			// yield return 0 resumes on the next frame.
			yield return 0;
		}
	}

	private void ResetDamageAmplifyFieldFlashing()
	{
		this.SetShotEffectColor(this._myColor);
	}
	#endregion
}
