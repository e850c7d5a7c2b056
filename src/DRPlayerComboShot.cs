/*
 * A combo shot that flies in a fixed direction and damages the enemies, breakable special shots
 * and barriers it touches. Init must run first: it sets the owner, data, pooled trail effect,
 * speed and collision shape, and shakes the camera. Each TriggerEnter overload skips a target
 * already hit this frame. Otherwise it computes damage from the shot's damage, the owner's rank
 * and a minimum, applies it, spawns a hit effect and shakes the camera again.
 */
using UnityEngine;

public class DRPlayerComboShot : DRPlayerShotBase
{
	/// <summary>
	/// Pooled trail effect parented to this shot's transform; OnDestroy returns it to the pool.
	/// </summary>
	private DRRecycleEffect _effectShot;


	public DRData.DRDataShot ShotData { get; private set; }

	public float MovementSpeed { get; private set; }


	public void Init(DRPlayerCtrl ownerCtrl, DRData.DRDataShot shotData)
	{
		Ctrl = ownerCtrl;
		ShotData = shotData;

		// The cast throws when the data is not combo shot data.
		DRData.DRDataShotCombo comboShotData = (DRData.DRDataShotCombo)ShotData;
		_effectShot = DRObjectRecycleManager.Inst.GetGradeShotEffect(comboShotData.Effect);
		_effectShot.Setup(DRTime.Group.PlayerShot, _myTransform, _myTransform.position, _myTransform.rotation);
		_effectShot.Play();

		// When a texture scroll is present, it is moved to the player-shot time group so it runs
		// on the same clock as the shot's movement.
		TextureOffsetAnimation tex = _effectShot.Effect.GetComponentInChildren<TextureOffsetAnimation>();
		if (tex != null) {
			tex.TimeGroup = DRTime.Group.PlayerShot;
		}

		MovementSpeed = ShotData.Speed;

		IsCollision = true;
		ShotRadius = ShotData.CollisionRadius;
		CollisionOffset = new Vector3(0.0f, 0.0f, shotData.CollisionOffset);

		ShakeCamera();
	}

	protected override void OnDestroy()
	{
		if (_effectShot != null) {
			_effectShot.Despawn();
			_effectShot = null;
		}
	}
	
	protected override void Update()
	{
		base.Update();
		float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];
		// Moves along DRConstant.Shot.ComboDirVec at MovementSpeed units per second of the
		// player-shot clock.
		_myTransform.localPosition += DRConstant.Shot.ComboDirVec * MovementSpeed * deltaTime;
	}

	public override void TriggerEnter(DREnemyCtrlBase enemy, bool isCleanHit)
	{
		base.TriggerEnter(enemy, isCleanHit);
		if (IsNowFrameHitTarget(enemy.MyInstanceID)) {
			return;
		}
		if (enemy != null) {
	    	int comboDmg = DRDamageUtility.PlayerComboShotDamage(ShotData.Damage, enemy, Ctrl.UnitData.Rank, ShotData.MinimumDamage);
			enemy.TakeDamage(this, comboDmg, null, 0.1f, DRConstant.AttributeRelativeMeritsType.None, false, false, 
				DRPlayerShotBase.GetDeathAnimation(enemy.EnemyUnitData.Size));
			CreateComboShotHitEffect(_myTransform.position);
			PlayShotHitSE(enemy, enemy.RefModelObject);
			ShakeCamera();
		}
	}

	public override void TriggerEnter(DREnemyShotBase enemyShot, bool isCleanHit)
	{
		base.TriggerEnter(enemyShot, isCleanHit);
		if (IsNowFrameHitTarget(enemyShot.MyInstanceID)) {
			return;
		}
		
		// Only DREnemySpecialShot instances take damage; any other enemy shot is passed through
		// untouched.
		DREnemySpecialShot specialShot = enemyShot as DREnemySpecialShot;
		if (specialShot == null) {
			return;
		}
		if (enemyShot != null) {
			int bombDmg = DRDamageUtility.PlayerComboShotDamageEnemySpecialShot(ShotData.Damage, specialShot, Ctrl.UnitData.Rank, ShotData.MinimumDamage);
			DRConstant.AttributeRelativeMeritsType advantageState = DRUtility.AttributeCheck(ShotData.Element, specialShot.Element);
			specialShot.TakeDamage(this, bombDmg, null, advantageState, false, false, false, false, false, false);
			CreateComboShotHitEffect(_myTransform.position);
			ShakeCamera();
		}
	}

	public override void TriggerEnter(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
	{
		base.TriggerEnter(barrier, isCleanHit);
		if (IsNowFrameHitTarget(barrier.MyInstanceID)) {
			return;
		}
		if (barrier != null) {
			int comboDmg = DRDamageUtility.PlayerComboShotDamageEnemyBarrier(ShotData.Damage, barrier, Ctrl.UnitData.Rank, ShotData.MinimumDamage);
			barrier.TakeDamage(this, ShotData, comboDmg, isCleanHit, false, false, false);
			// Against an invincible barrier the invalid-hit effect appears at the barrier's last
			// position; otherwise the normal hit effect appears at this shot's position.
			CreateComboShotHitEffect((barrier.IsInvincible) ? barrier.LastPosition : _myTransform.position, barrier.IsInvincible);
			ShakeCamera();
		}
	}

	private void PlayShotHitSE(DREnemyCtrlBase enemyCtrl, GameObject hitEffect = null)
	{
		// The damage-down sound replaces every other hit sound.
		if (enemyCtrl.IsValidDamageDown) {
			SysGame.Sound.PlaySE(HIT_SOUND_DAMAGE_DOWN, hitEffect);
			return;	// 弱点突き中にはこの効果音を鳴らさない
		}

		DRConstant.AttributeRelativeMeritsType advantageState = DRUtility.AttributeCheck(ShotData.Element, enemyCtrl.Element);
		
		// The resist sound plays on a disadvantage unless a leader skill ignores it, and the
		// critical sound plays on an advantage; the normal sound follows in either case.
		if (advantageState == DRConstant.AttributeRelativeMeritsType.Disadvantage && !DRPlayerManager.Inst.HasLeaderSkillIgnoreDamageDisadvantage) {
			SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Resist", hitEffect);
		}
		else if (advantageState == DRConstant.AttributeRelativeMeritsType.Advantage) {
			SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Critical", hitEffect);
		}

		SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Normal", hitEffect);	// 効果音のID管理が面倒なので毎回鳴らす
	}

	protected GameObject CreateComboShotHitEffect(Vector3 effectPosition, bool isInvalid = false)
	{
		// Returns null and makes no effect when the effect reduction option disallows it.
		if (DRBattleUtility.Inst.IsCreateEffectFromReductionOption == false) { return null; }
				
		Transform parentTransform = DRBattleUtility.Inst.RefShotHitParentTrans;
		DRRecycleEffect shotHitEffect = isInvalid ? 
			DRObjectRecycleManager.Inst.GetCommonShotEffect(DRObjectRecycleManager.CommonShotEffectID.HitEffectInvalid) : 
			DRObjectRecycleManager.Inst.GetComboShotEffect(DRObjectRecycleManager.ComboShotEffectID.ShotHitEffect);
		// Hit effects use the Other time group and the shared hit parent, so they do not move with
		// the shot.
		shotHitEffect.Setup(DRTime.Group.Other, parent: parentTransform, worldPos: effectPosition);
		if (isInvalid) {
			shotHitEffect.EffectColor = DRConstant.NothingColor;
		}
        shotHitEffect.Play();
		return shotHitEffect.Effect;
	}

	protected override void ShakeCamera()
	{
		// Skips when a camera animation of this type is already playing, so repeated hits do not
		// restart the shake.
		if (DRUtility.IsPlayCameraAnimation(DRUtility.SetAnimCameraType.All3D) == true) {
			return;
		}
		DRUtility.PlayCameraAnimation(DRUtility.SetAnimCameraType.All3D, DRObjectRecycleManager.Inst.GetCameraShakeAnimationClip(DRConstant.CameraShakeAnimID.S));
	}
}
