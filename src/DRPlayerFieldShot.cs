/*
 * Runs a protective field attached to the player, or to the viewer dummy in viewer mode, and moves
 * it each frame to that owner's position plus FieldShotAddPosition. When an enemy shot touches it,
 * special shots, flagged-attribute normal shots and lasers break the field through DestroyField.
 * Other shots are absorbed according to FieldCtrl.FieldType: a sound for Shield, HP for LifeOnHit,
 * SP for SkillOnHit, or new homing lasers for Reflection. After absorbing, the field plays a hit
 * effect and destroys the shot. Init must run before Start and Update because it sets ShotData and
 * IsEnable, and FieldCtrl must be assigned before Start because the start effect reads it. The
 * start effect is made once, and the loop effect is rebuilt by Update whenever it is missing.
 */
using System;
using UnityEngine;

public class DRPlayerFieldShot : DRPlayerShotBase
{
	#region Member

	/// <summary>
	/// Set in Init by an as cast, so it is null for any other shot type.
	/// </summary>
	public DRData.DRDataShotField	ShotData { get; private set; }							// フ??ショ?データ

	private enum EffectType
	{
		Effect_Start,			// 開始
		Effect_Loop,			// ループ
		Effect_Hit,				// ヒット
		Effect_End,				// 終了
	}
	
	// enum pair with DataTable("Shot_Lsfield")
	private enum FieldEffect
	{
		/// <summary>
		/// Each effect kind holds four entries in the same order as EffectType; CreateFieldEffect
		/// depends on this to compute the pool index.
		/// </summary>
		Invalid_Start,
		Invalid_Loop,
		Invalid_Hit,
		Invalid_End,
		
		Imbibe_Start,
		Imbibe_Loop,
		Imbibe_Hit,
		Imbibe_End,
		
		Leaf_Start,
		Leaf_Loop,
		Leaf_Hit,
		Leaf_End,
	}

	/// <summary>
	/// Read in OnDestroy, TriggerEnter, CreateFieldEffect and DestroyField, so it must be set
	/// before Start.
	/// </summary>
	public DRShotFieldCtrl FieldCtrl { get; set; }			// ◇参照
	/// <summary>
	/// Number of HP recoveries so far; the first recovery gets the full fixed bonus and later ones
	/// get a shrinking share.
	/// </summary>
	private int		RecoverCount = 0;						// 回?回?
	/// <summary>
	/// Copied into IsCollision every Update, so clearing it stops the field from reacting to
	/// contacts.
	/// </summary>
	public bool		IsEnable { get; set; }					// フィールドの利用が可能か不能か

	private DRRecycleEffect StartEffect;					// 開始エフェクト
	private DRRecycleEffect LoopEffect;						// ルー?エフェクト
	private DRRecycleEffect HitEffect;						// ヒットエフェクト
	
	#endregion

	#region Mono

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// A field broken by DestroyField skips this step; otherwise its loop particles are stopped
		// while a battle phase is active, and both effects are despawned afterwards.
		if (FieldCtrl.IsDestroyField == false) {
			if (DRPhaseManager.Inst != null && DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Nothing) {
				if (LoopEffect != null) {
					foreach (ParticleSystem particle in LoopEffect.ParticleSystems) {
						if (particle != null) {
							particle.Stop();
						}
					}
				}
			}
		}
		
		DespawnEffect();
	}
	
	/// <summary>
	/// Returns the start and loop effects to the pool; hit effects are never stored, so this does
	/// not touch them.
	/// </summary>
	public void DespawnEffect()
	{
		if (StartEffect != null) {
			StartEffect.Despawn();
			StartEffect = null;
		}
		if (LoopEffect != null) {
			LoopEffect.Despawn();
			LoopEffect = null;
		}
	}
	
     protected override void Start()
     {
          base.Start();

		// Runs once; after that, Update keeps the loop effect present.
		CreateStartEffect();
     }
     
	protected override void Update()
	{
	     base.Update();

		// Rebuilds the loop effect whenever it is missing, including after StopLoopEffect has
		// despawned it.
		CreateLoopEffect();

		UpdateFieldPos();

		// Refreshed every frame, so a change to IsEnable affects collision from the next Update
		// on.
		IsCollision = IsEnable;
	}
    
    public override void Init(DRCharacterCtrlBase ctrl, DRData.DRDataGun gunData) {
          base.Init(ctrl, gunData);

		ShotData = gunData.Shot as DRData.DRDataShotField;

		IsCollision = true;
		ShotRadius = ShotData.CollisionRadius;
		CollisionOffset = new Vector3(0.0f, 0.0f, ShotData.CollisionOffset);

		IsEnable = true;
    }

	#endregion
	
	#region Function
	
	/// <summary>
	/// 位?更新
	/// </summary>
	private void UpdateFieldPos()
	{
		if (StartEffect != null) {
			// The effects are parented to the owner, so only their local offset is set here.
			StartEffect.MyTransform.localPosition = DRConstant.FieldShotAddPosition;
		}
		if (LoopEffect != null) {
			LoopEffect.MyTransform.localPosition = DRConstant.FieldShotAddPosition;
		}
		
		Vector3 pos = Vector3.zero;
		if (DRBattleUtility.IsShotViewerMode) {
			pos = DRBattleUtility.Inst.DummyObj.transform.localPosition;
		}
		else if (Ctrl != null) {
			pos = Ctrl.MyTransform.localPosition;
		}
		
		// Follows the viewer dummy in viewer mode and the owner otherwise; with neither, the field
		// sits at the origin plus the offset.
		MyTransform.localPosition = pos + DRConstant.FieldShotAddPosition;
	}
    
	/// <summary>
	/// 攻撃吸収率を!得する．
	/// </summary>
	/// <returns></returns>
	private float GetShotAbsorption(DRConstant.Size Size)
	{
		float absorption = 0.0f;
		
		// LL reuses the large value, and any other size gives 0, which removes the size-based part
		// of both HP and SP gain.
		switch (Size) {
		case DRConstant.Size.S: absorption = ShotData.AbsorptionSmall; break;
		case DRConstant.Size.M: absorption = ShotData.AbsorptionMedium; break;
		case DRConstant.Size.L: absorption = ShotData.AbsorptionLarge; break;
		case DRConstant.Size.LL:	absorption = ShotData.AbsorptionLarge; break;
		}
		return absorption;
	}
	
	#region Collision

	/// <summary>
	/// 衝突判定処理
	/// </summary>
	/// <param name="shot">??に触れた敵対勢力弾（攻撃判定のある弾）</param>
	public override void TriggerEnter(DREnemyShotBase shot, bool isCleanHit)
	{
		// ここでゲームから把?する情到.
		base.TriggerEnter(shot, isCleanHit);
		
		if (shot == null) {
			// 取?できない場合はmissing.
			return;
		}

		if (IsEnable == false) {
			// 発訂されていない
			return;
		}

		// Lock-on laser target shots are ignored entirely.
		if (shot.UseGunData.Shot.Type == DRData.EShotType.LockLaser) {
			DREnemyLockLaserTargetShot lockShot = shot as DREnemyLockLaserTargetShot;
			if (lockShot != null) {
				// ロ?クオンスを無効
				return;
			}
		}

		// 敵の遠隔攻撃
		DREnemySpecialShot specialShot = shot as DREnemySpecialShot;			
		// Special shots, normal shots with a flagged attribute and lasers all break the field and
		// return here, so the later absorb-and-destroy step is skipped for them.
		if (specialShot != null) {
			// 敵の遠隔攻撃は消える
			DestroyField();				// フィールドが消えたら.
			return;
		}

		// 対象属性の敵弾
		DREnemyNormalShot enemyShot = shot as DREnemyNormalShot;
		// Attribute values start at 1, so attribute 1 reads flag index 0; a null flag array lets
		// every normal shot go on to absorption.
		if (enemyShot != null && 
			this.ShotData.TargetEnemyShotAttributeFlags != null &&
			this.ShotData.TargetEnemyShotAttributeFlags[(int)enemyShot.ShotNormalData.EnemyShotAttribute - 1]) {
			// 吸収しきらないので消えて終わり
			DestroyField();				// フィールドが消えたら.
			return;
		}

		// レー?は消える
		if(shot.UseGunData.Shot.Type == DRData.EShotType.Laser) {
			// 吸収しきらないので消えて終わり
			DestroyField();				// フィールドが消えたら.
			return;
		}

		// 敵の遠隔爆弾を確認
		if (shot.UseGunData.Shot.Type == DRData.EShotType.Explosive) {
			// Enemy explosive shots are absorbed only after their foretaste exists; before that
			// the contact is ignored.
			DREnemyExplosionShot explosionShot = shot as DREnemyExplosionShot;			
			if (explosionShot.IsCreatedExplosionForetaste == false) {
				return;
			}
		}

		// 判定が?ったので，吸?．
		switch (FieldCtrl.FieldType) {
		case	DRData.EFieldType.Shield:			// ?ールド
			SysGame.Sound.PlaySE("SE_Btl_Field_Barrier_Reflect", Ctrl.RefPlayerObj);
			//do nothing
			break;
		case	DRData.EFieldType.LifeOnHit:		// HP
			IncreasePlayerHP(shot);
			SysGame.Sound.PlaySE("SE_Btl_Field_Barrier_Absorb", Ctrl.RefPlayerObj);
			break;
		case	DRData.EFieldType.SkillOnHit:		// SP
			IncreasePlayerSP(shot);
			SysGame.Sound.PlaySE("SE_Btl_Field_Barrier_Absorb", Ctrl.RefPlayerObj);
			break;
		case	DRData.EFieldType.Reflection:		// 反射
			ReflectionShot(shot);
			break;
		}
		
		// エフェクトを起に瓜． 蛍??
		PlayHitEffect();

		// 弾の削除.
		GameObject.Destroy(shot);
	}

	#endregion
	
	#endregion

	#region Instance Create Method

	/// <summary>
	/// X字のエフェクトは今近いとこに出るので、視点を送らないと遠?する演出が見えない
	/// 中?のエフェクトはクリップのキャラ側で出弾必要はない
	/// </summary>
	public void CreateStartEffect()
	{
		// Calling again while the effect exists does nothing.
		if (StartEffect != null) {
			// 既に出現している
			return;
		}
		DRRecycleEffect recycleEffect = null;
		if (DRBattleUtility.IsShotViewerMode) {
			recycleEffect = CreateFieldEffect(DRBattleUtility.Inst.DummyObj, EffectType.Effect_Start);
		}
		else if (Ctrl != null) {
			// this.transform のままだと　天恵装置で視点を送ってもカメラを送上しないから
			recycleEffect = CreateFieldEffect(Ctrl.gameObject, EffectType.Effect_Start);
		}
		
		// A null result (no parent, touch control, or an empty pool) leaves StartEffect unset.
		if (recycleEffect != null) {
			StartEffect = recycleEffect;
		}
	}
	
	/// <summary>
	/// 中?のエフェクトはクリップのキャラ側で出弾必要はない
	/// </summary>
	/// <returns></returns>
	public void CreateLoopEffect()
	{
		if (LoopEffect != null) {
			return;
		}
		DRRecycleEffect recycleEffect = null;
		if (DRBattleUtility.IsShotViewerMode) {
			recycleEffect = CreateFieldEffect(DRBattleUtility.Inst.DummyObj, EffectType.Effect_Loop);
		}
		else if (Ctrl != null) {
			recycleEffect = CreateFieldEffect(Ctrl.gameObject, EffectType.Effect_Loop);
		}
		
		if (recycleEffect != null) {
			LoopEffect = recycleEffect;
		}
	}

	/// <summary>
	/// フィールド効?エフェクトを!得する．
	/// </summary>
	/// <returns></returns>
	private DRRecycleEffect CreateFieldEffect(GameObject ParentObject, EffectType Type, Vector3 Offs = new Vector3(), bool IsSetParent = true)
	{
		if (ParentObject == null) {
			return null;
		}
		// Under touch control no start effect is made at all; loop and hit effects are still made
		// but left stopped below.
		if (Type == EffectType.Effect_Start && FieldCtrl.IsDisableShotByTouchControl) {
			// タッチコン???なので目に見える形での攻撃を出弾してほしくない
			return null;
		}
		int EffectIndex = 0;
		switch (ShotData.Effect) {
		case DRData.EShotFieldEffect.Invalid:		EffectIndex = (int)FieldEffect.Invalid_Start; break;
		case DRData.EShotFieldEffect.Imbibe:		EffectIndex = (int)FieldEffect.Imbibe_Start; break;
		case DRData.EShotFieldEffect.Leaf:			EffectIndex = (int)FieldEffect.Leaf_Start; break;
		}
		// Example: Imbibe with Effect_Loop gives 4 + 1 = 5, which is Imbibe_Loop. An unlisted
		// Effect value keeps base 0, the Invalid group.
		EffectIndex += (int)Type;
		
		Transform CtrlTrans = ParentObject.transform;
		DRRecycleEffect recycleEffect = DRObjectRecycleManager.Inst.GetShotFieldEffect(EffectIndex);
		if (recycleEffect == null) {
			return null;
		}
		recycleEffect.MyTransform.position = CtrlTrans.position + Offs;
		recycleEffect.MyTransform.rotation = CtrlTrans.rotation;
		recycleEffect.TimeGroup = DRTime.Group.PlayerShot;
		if (IsSetParent) {
			recycleEffect.MyTransform.parent = CtrlTrans;
		}
		// Reset first so that a pooled effect does not keep its last color; a field type not
		// listed below stays NothingColor.
		recycleEffect.EffectColor = DRConstant.NothingColor;
		switch (FieldCtrl.FieldType) {
		case	DRData.EFieldType.Shield:			recycleEffect.EffectColor = DRConstant.ShieldFieldColor; break;
		case	DRData.EFieldType.LifeOnHit:		recycleEffect.EffectColor = DRConstant.LifeOnHitFieldColor; break;
		case	DRData.EFieldType.SkillOnHit:		recycleEffect.EffectColor = DRConstant.SkillOnHitFieldColor; break;
		case	DRData.EFieldType.Reflection:		recycleEffect.EffectColor = DRConstant.ReflectionFieldColor; break;
		}

		recycleEffect.SetParticleStartSize(ShotData.EffectScale);

		if (FieldCtrl.IsDisableShotByTouchControl) {
			// タッチコン???なので目に見える形での攻撃を出弾してほしくない
			foreach (ParticleSystem particle in recycleEffect.ParticleSystems) {
				particle.Stop();
			}
		}
		else {
			recycleEffect.Play();
		}
		
		return recycleEffect;
	}
	#endregion

	#region Effect

	/// <summary>
	/// フィールドと衝突したら
	/// HPを増?させて親ショットと子ショットを消す
	/// </summary>
	/// <param name="HitShot">All type of ENeme Shot Include Shot</param>
	public void IncreasePlayerHP(DRShotBase HitShot)
	{
		// キャラが死んでたら回?しない
		if (DRPlayerManager.Inst.PlayerHP <= 0) {
			return;
		}
		float baseRecovery = 0.0f;
		
		// 回?値の算出
		DRData.DRDataPlayerUnitInstance data = Ctrl.UnitData;
		// Example: Recovery 100, correction ratio 0.2, BuffPartyRecover 1 and BuffRecover 0 give
		// 100 × 1.2 × 1 + 0 = 120.
		baseRecovery += (data.Recovery * (1.0f + Ctrl.SupportSkillCtrl.UnitCorrectionSumRatio) * 
			Ctrl.ReceivedSkillEffect.BuffPartyRecover + Ctrl.ReceivedSkillEffect.BuffRecover);
		
		DRConstant.Size Size = DRConstant.Size.S;
		DRData.DRDataShotExplosive DataAsBomb = HitShot.UseGunData.Shot as DRData.DRDataShotExplosive;
		if (DataAsBomb != null) {
			Size = DRUtility.ConvExplosionSize(DataAsBomb.CollisionSizeExplosion);
		} else {
		 	Size = DRUtility.ConvShotSize(HitShot.GetShotSize());
		}
		
		// With 120 as the base and an absorption of 0.5, the size-based part is 60.
		float recoveryAmount = baseRecovery * GetShotAbsorption(Size);
		if (RecoverCount == 0) {
			// 無条件固定加算
			recoveryAmount += ShotData.RecoverFixedValue;
		} else {
			// 減衰訂?固定加算
			if (ShotData.RecoverFixedValue != 0.0F) {
				// Example: RecoverFallRate 0.5 and RecoverFixedValue 10 add 10 on the first hit, 5
				// on the second (count 1) and 2.5 on the third (count 2).
				recoveryAmount += (ShotData.RecoverFallRate / RecoverCount) * ShotData.RecoverFixedValue;
			}
		}
		// The amount is cut to int before it is negated, so 62.5 is passed as -62. If TakeDamage
		// returns true, the death is logged against the current wave.
		RecoverCount++;
		
		// フィールド効?でダ?ージを食ら?と死滅するかもしれない
		if (DRPlayerManager.Inst.TakeDamage(null, (int)recoveryAmount * (- 1), true, 
			DRConstant.AnimType.SkillInfluenceDamage, true, DRConstant.DamageSoundType.None)) {
			// REQUEST: record reason of death by field shot.
			DRTemporaryGameData.DRActionLogData.SetReasonOfDeath(DRPhaseManager.Inst.NowWaveData.ID, 
			                                                     RequestActionLog.ReasonOFDeath.byMyFieldShot);
		}
	}
	
	/// <summary>
	/// SP ?
	/// </summary>
	/// <param name="HitShot"></param>
	public void IncreasePlayerSP(DRShotBase HitShot)
	{
		// キャラが死んでたら回?しない
		if (DRPlayerManager.Inst.PlayerHP <= 0) {
			return;
		}
		
		DRConstant.Size Size = DRConstant.Size.S;
		DRData.DRDataShotExplosive DataAsBomb = HitShot.UseGunData.Shot as DRData.DRDataShotExplosive;
		if (DataAsBomb != null) {
			Size = DRUtility.ConvExplosionSize(DataAsBomb.CollisionSizeExplosion);
		} else {
			Size = DRUtility.ConvShotSize(HitShot.GetShotSize());
		}
		
		// SP gain is the size-based absorption plus the fixed value, capped at SkillCountMax;
		// unlike HP recovery it does not shrink with repeated hits.
		float spGain = GetShotAbsorption(Size) + ShotData.RecoverFixedValue;
		float SkillCount = Ctrl.PlayerSkillGuage.SkillCountMax;
		
		Ctrl.NowSPValue += spGain;
		if (Ctrl.NowSPValue > SkillCount) {
			Ctrl.NowSPValue = SkillCount;
		}
	}
	
	/// <summary>
	/// ショットが持つサイズを返す
	/// </summary>
	/// <returns></returns>
	public override float GetShotSize()
	{
		return ShotRadius;
	}
	
	/// <summary>
	/// リ?ク対象に当たり判定がかる場合
	/// FieldCtrlが攻撃側に当ったら
	/// reflection properties.
	/// </summary>
	/// <param name="HitShot">?体?備（誘導レーザー）</param>
	public void ReflectionShot(DRShotBase HitShot)
	{
		// Spawns one homing laser per entry in FieldCtrl's reflect list; the shot that was hit is
		// destroyed by the caller, not here.
		for (int i = 0; i < FieldCtrl.ReflectHomingLaserGunDataList.Count; i++) {
			
			DRData.DRDataGun gunData = FieldCtrl.ReflectHomingLaserGunDataList[i];
			
			GameObject instance = new GameObject("Shot");
			instance.transform.parent = DRBattleUtility.Inst.RefShotParentTrans;
			
			Vector3 pos = DRBattleUtility.Inst.CalcCharacterShootPosition(Ctrl, gunData);
			// ?体物は常に対象を?るようにする
			pos.y = DRConstant.BattleShotHeight;
			instance.transform.localPosition = pos;
			
			DRPlayerHomingLaserShot shot = instance.AddComponent<DRPlayerHomingLaserShot>();
			// Init runs before the shot is registered below, so the collision manager receives it
			// already set up for its type.
			shot.Init(Ctrl, gunData);
			shot.IsFieldShotHomingLaser = true;		// フィールド効?で発?したレー?ターゲットショットフラグ
			
			// ???
			DRCollisionManager.Inst.AddPlayerShot(shot, gunData.Shot.Type);
		}
	}
	
	/// <summary>
	/// ヒット時の共?効?を演てる．攻撃属?によって変化．
	/// </summary>
	public void PlayHitEffect()
	{
		// The hit effect is shown only while a loop effect exists; it is offset by the field
		// position and not kept.
		if (LoopEffect != null) {
			CreateFieldEffect(Ctrl.gameObject, EffectType.Effect_Hit, DRConstant.FieldShotAddPosition);
		}
	}
	
	/// <summary>
	/// フィールドの?滅演出
	/// 基本プレ?ヤーを中心に弾けるように
	/// 子ショットが?滅したら，親ショットも?滅．
	/// </summary>
	public void DestroyField() {
		// The break effect is placed at the loop effect's pose; setting IsDestroyField afterwards
		// makes OnDestroy skip stopping the particles.
		if (LoopEffect != null) {
			Transform Trans = LoopEffect.MyTransform;
			DRRecycleEffect recycleEffect = DRObjectRecycleManager.Inst.GetCommonEffect(DRObjectRecycleManager.CommonEffectID.SkillBreakEffect);
			recycleEffect.Setup(DRTime.Group.PlayerShot, DRBattleUtility.Inst.RefShotHitParentTrans, Trans.position, Trans.rotation);
			recycleEffect.Play();
		}
		
		FieldCtrl.SetFieldShotFlag(false);
		FieldCtrl.IsDestroyField = true;
		GameObject.Destroy(this.gameObject);			// 自?の.
	}

	public void StopLoopEffect()
	{
		if (LoopEffect != null) {
			foreach (ParticleSystem particle in LoopEffect.ParticleSystems) {
				if (particle != null) {
					particle.Stop();
				}
			}
			// Effects that have an animation are despawned outright, and Update then rebuilds the
			// loop effect on the next frame.
			if (LoopEffect.HasAnimation()) {
				DespawnEffect();
			}
		}
	}
	#endregion
}
