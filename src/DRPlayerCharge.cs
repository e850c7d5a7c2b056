/*
 * Drives a charge attack that follows its owner. CreateLoopEffect starts a charging effect and
 * timer. Update then moves through one step per gun in the gun set as charge time passes, and each
 * new step swaps the held effect for a charged effect that is larger, more saturated, brighter and
 * more opaque. Init must run first, because it fills ShotData and the per-step increments that
 * Update and CreateChargedEffect read. StopLoopEffect halts the particles and resets the step but
 * keeps the effect reference, and DespawnEffect returns the effect to the pool and clears both
 * charge flags.
 */
using UnityEngine;

public class DRPlayerCharge : DRPlayerShotBase
{
	private static readonly float MIN_EFFECT_SATURATION = 0f;
	private static readonly float MAX_EFFECT_SIZE = 2.5f;
	private static readonly float MAX_EFFECT_SATURATION = 1f;
	private static readonly float MAX_EFFECT_BRIGHTNESS = 1f;
	private static readonly float MIN_EFFECT_BRIGHTNESS = 0.5f;
	private static readonly float MAX_EFFECT_ALPHA = 0.9f;
	private static readonly float MIN_EFFECT_ALPHA = 0.5f;

	/// <summary>
	/// The one pooled effect this shot holds: the charging effect first, then the charged effect of
	/// the latest step.
	/// </summary>
	private DRRecycleEffect LoopEffect;

	private bool IsCharging;

	/// <summary>
	/// Seconds since CreateLoopEffect, taken from Unity's frame delta rather than from a DRTime
	/// group.
	/// </summary>
	private float ChargeTime;

	/// <summary>
	/// Number of guns in the gun set; there is one charge step per gun, indexed 0 to _weaponCount -
	/// 1.
	/// </summary>
	private int _weaponCount;

	private float _stepTime;

	private float _stepSize;

	private float _stepSaturation;

	private float _stepBrightness;

	private float _stepAlpha;

	/// <summary>
	/// Highest step reached so far; -1 means none yet, which makes the Update loop start at step 0.
	/// </summary>
	private int _stepIndex;


	public DRData.DRDataShotCharge ShotData { get; private set; }

	public DRChargeCtrl ChargeCtrl { get; set; }

	public bool IsCharged { get; private set; }


	protected override void OnDestroy()
	{
		base.OnDestroy();
		DespawnEffect();
	}
	
	public void DespawnEffect()
	{
		if (this.LoopEffect != null) {
			this.LoopEffect.Despawn();
			this.LoopEffect = null;
		}
		this.IsCharging = false;
		this.IsCharged = false;
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
		this.UpdateFieldPos();
		if (this.IsCharging) {
			this.ChargeTime += Time.deltaTime;
			if (this.ChargeTime >= this.ShotData.ChargeTimeMin) {
				// Step i is reached at ChargeTimeMin + _stepTime * i, and the break allows at most
				// one new step per frame, so a long frame catches up over the following frames.
				// Example: ChargeTimeMin 1, ChargeTimeMax 3 and three guns give _stepTime 1, so
				// steps 0, 1 and 2 arrive at 1, 2 and 3 seconds.
				for (int i = this._stepIndex + 1; i < this._weaponCount; i++) {
					if (this.ChargeTime >= this.ShotData.ChargeTimeMin + this._stepTime * (float)i) {
						// IsCharged is set before the effect is built so that CreateChargedEffect
						// takes its step-scaled branch.
						this.IsCharged = true;
						this._stepIndex = i;
						// Returns the old effect to the pool before the reference is overwritten,
						// so only the newest effect is held.
						if (this.LoopEffect != null) {
							this.LoopEffect.Despawn();
						}
						this.LoopEffect = this.CreateChargedEffect(base.Ctrl.gameObject, default(Vector3), true);
						break;
					}
				}
			}
		}
	}

	public void Init(DRCharacterCtrlBase ctrl, DRData.DRDataGun gunData, DRData.DRDataGunSet gunSet)
	{
		base.Init(ctrl, gunData);
		this.ShotData = (gunData.Shot as DRData.DRDataShotCharge);
		// Writes the gun set's charge window into the shot data itself; the step values below are
		// derived from it.
		this.ShotData.ChargeTimeMin = gunSet.ChargeTimeMin;
		this.ShotData.ChargeTimeMax = gunSet.ChargeTimeMax;
		this._weaponCount = gunSet.GunList3.Count;
		// With a single gun, stepCount is kept at one so no step value is divided by zero; step 0
		// is then reached at ChargeTimeMin.
		int stepCount = Mathf.Max(this._weaponCount - 1, 1);
		this._stepTime = (this.ShotData.ChargeTimeMax - this.ShotData.ChargeTimeMin) / (float)stepCount;
		// Each increment spreads a range over the steps. With three guns stepCount is 2, so size
		// rises by 0.75 per step from 1 to 2.5, saturation by 0.5 from 0 to 1, brightness by 0.25
		// from 0.5 to 1 and alpha by 0.2 from 0.5 to 0.9.
		this._stepSize = (DRPlayerCharge.MAX_EFFECT_SIZE - 1f) / (float)stepCount;
		this._stepSaturation = (DRPlayerCharge.MAX_EFFECT_SATURATION - DRPlayerCharge.MIN_EFFECT_SATURATION) / (float)stepCount;
		this._stepBrightness = (DRPlayerCharge.MAX_EFFECT_BRIGHTNESS - DRPlayerCharge.MIN_EFFECT_BRIGHTNESS) / (float)stepCount;
		this._stepAlpha = (DRPlayerCharge.MAX_EFFECT_ALPHA - DRPlayerCharge.MIN_EFFECT_ALPHA) / (float)stepCount;
		// Reset so that the next charge begins at step 0.
		this._stepIndex = -1;
		this.IsCollision = false;
	}

	private void UpdateFieldPos()
	{
		// The effect is a child of the owner, so a fixed local offset keeps it in place; this shot
		// follows the owner's local position plus the same offset.
		bool hasLoopEffect = this.LoopEffect != null;
		if (hasLoopEffect) {
			this.LoopEffect.MyTransform.localPosition = DRConstant.FieldShotAddPosition;
		}
		this.MyTransform.localPosition = base.Ctrl.MyTransform.localPosition + DRConstant.FieldShotAddPosition;
	}

	public override void TriggerEnter(DREnemyShotBase shot, bool isCleanHit)
	{
		base.TriggerEnter(shot, isCleanHit);
	}
	
	public void CreateLoopEffect()
	{
		// Returns early while any effect is held, including one that StopLoopEffect has only
		// stopped, so DespawnEffect must run before a new charge can start.
		if (this.LoopEffect != null) {
			return;
		}
		DRRecycleEffect effect = this.CreateChargeingEffect(base.Ctrl.gameObject, default(Vector3), true);
		// Charging begins only when an effect was made; a null owner object leaves the state
		// unchanged.
		if (effect != null) {
			this.LoopEffect = effect;
			this.ChargeTime = 0f;
			this.IsCharging = true;
			this.IsCharged = false;
		}
	}

	private DRRecycleEffect CreateChargeingEffect(GameObject ParentObject, Vector3 Offs = default(Vector3), bool IsSetParent = true)
	{
		if (ParentObject == null) {
			return null;
		}
		Transform parentTransform = ParentObject.transform;
		// The pooled effect is chosen by the shot's element, placed at the parent's pose and run
		// on the player-shot time group.
		DRRecycleEffect chargingEffect = DRObjectRecycleManager.Inst.GetChargingEffect(this.ShotData.Element);
		chargingEffect.MyTransform.position = parentTransform.position + Offs;
		chargingEffect.MyTransform.rotation = parentTransform.rotation;
		chargingEffect.TimeGroup = new DRTime.Group?(DRTime.Group.PlayerShot);
		if (IsSetParent) {
			chargingEffect.MyTransform.parent = parentTransform;
		}
		chargingEffect.SetParticleStartSize(this.ShotData.EffectScale);
		chargingEffect.Play(false);
		SysGame.Sound.PlaySE("SE_Btl_Skill_SpeedUp_FX", chargingEffect.MyTransform.gameObject, 0f);
		return chargingEffect;
	}

	private DRRecycleEffect CreateChargedEffect(GameObject ParentObject, Vector3 Offs = default(Vector3), bool IsSetParent = true)
	{
		if (ParentObject == null) {
			return null;
		}
		Transform parentTransform = ParentObject.transform;
		DRRecycleEffect chargedEffect = DRObjectRecycleManager.Inst.GetChargedEffect(this.ShotData.Element);
		chargedEffect.MyTransform.position = parentTransform.position + Offs;
		chargedEffect.MyTransform.rotation = parentTransform.rotation;
		chargedEffect.TimeGroup = new DRTime.Group?(DRTime.Group.PlayerShot);
		if (IsSetParent) {
			chargedEffect.MyTransform.parent = parentTransform;
		}
		chargedEffect.EffectColor = DRConstant.NothingColor;
		// At step k each value is its minimum plus k increments (size is 1 + _stepSize * k); the
		// uncharged branch uses the plain minimums.
		float size = (!this.IsCharged) ? 1f : (1f + this._stepSize * (float)this._stepIndex);
		float saturation = (!this.IsCharged) ? DRPlayerCharge.MIN_EFFECT_SATURATION : (DRPlayerCharge.MIN_EFFECT_SATURATION + this._stepSaturation * (float)this._stepIndex);
		float brightness = (!this.IsCharged) ? DRPlayerCharge.MIN_EFFECT_BRIGHTNESS : (DRPlayerCharge.MIN_EFFECT_BRIGHTNESS + this._stepBrightness * (float)this._stepIndex);
		float alpha = (!this.IsCharged) ? DRPlayerCharge.MIN_EFFECT_ALPHA : (DRPlayerCharge.MIN_EFFECT_ALPHA + this._stepAlpha * (float)this._stepIndex);
		chargedEffect.SetParticleStartSize(size);
		chargedEffect.ChangeShaderColor(saturation, brightness, alpha);
		chargedEffect.Play(false);
		// The top step, which is step 0 when the set has only one gun, also spawns a size-3 option
		// effect parented to the owner.
		if (this._stepIndex == this._weaponCount - 1) {
			DRRecycleEffect shotOptionEffect = DRObjectRecycleManager.Inst.GetShotOptionEffect(9);
			shotOptionEffect.MyTransform.position = parentTransform.position + Offs;
			shotOptionEffect.MyTransform.rotation = parentTransform.rotation;
			shotOptionEffect.TimeGroup = new DRTime.Group?(DRTime.Group.PlayerShot);
			shotOptionEffect.MyTransform.parent = parentTransform;
			shotOptionEffect.SetParticleStartSize(3f);
			shotOptionEffect.Play(false);
		}
		SysGame.Sound.PlaySE("SE_Btl_Skill_Atk_Charge_Laser", chargedEffect.MyTransform.gameObject, 0f);
		return chargedEffect;
	}

	public override float GetShotSize()
	{
		return base.ShotRadius;
	}

	public void StopLoopEffect()
	{
		// The particles stop, but LoopEffect stays referenced and is still positioned by
		// UpdateFieldPos until DespawnEffect runs.
		this._StopLoopEffect();
		this.IsCharging = false;
		this.IsCharged = false;
		this._stepIndex = -1;
	}

	private void _StopLoopEffect()
	{
		if (this.LoopEffect != null) {
			ParticleSystem[] particleSystems = this.LoopEffect.ParticleSystems;
			foreach (ParticleSystem particleSystem in particleSystems) {
				if (particleSystem != null) {
					particleSystem.Stop();
				}
			}
		}
	}

	public int GetStepIndex()
	{
		return this._stepIndex;
	}
}
