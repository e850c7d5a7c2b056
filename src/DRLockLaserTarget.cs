/*
 * Marks one lock-laser target and shows its lock-on effects until that target goes away. One of
 * Init, InitSpecialShot or InitBarrier is called first: it records the owner, the target and the
 * time group, and it spawns a start effect and a loop effect. Init takes its enemy target from the
 * GameObject this component sits on. Update then removes the component when its target is dying or
 * ended, or when it has no owner, and OnDestroy despawns both effects and calls OnDestroyDelegate.
 * Detonate applies a player shot's damage to whichever target is set, while the enemy-shot
 * overload only removes the shot and this marker.
 */
using UnityEngine;

public class DRLockLaserTarget : MonoBehaviour {
	#region variables
  	public delegate void OnDestroyDelegateType();

	[SerializeField]
  	private DRPlayerCtrl OwnerPlayer;
	[SerializeField]
	private DREnemyCtrlBase OwnerEnemy;
	
  	/// <summary>
  	/// Invoked from OnDestroy after the effects are despawned, so subscribers learn that the marker
  	/// is gone whatever removed it.
  	/// </summary>
  	public OnDestroyDelegateType OnDestroyDelegate { get; set; }
	[SerializeField]
	public int DamageBonusLockCount;
	
	[SerializeField]
	private float FireLimit;

	[SerializeField]
	private bool CleanHit;
	
	public DREnemyCtrlBase TargetEnemy { get; private set; }
	public DREnemySpecialShot TargetSpecialShot { get; private set; }
	public DREnemyBarrierManager.BarrierObject TargetBarrier { get; private set; }
	public Vector3 EffectPosition { get; private set; }
	
	/// <summary>
	/// Set by the Init methods to PlayerShot for a player owner and to EnemyShot otherwise; Update
	/// reads its delta time from this group.
	/// </summary>
	private DRTime.Group TimeGroup;
	
	private DRRecycleEffect _startEffect = null;
	private DRRecycleEffect _loopEffect = null;
	#endregion
	
	#region class local
	void PlayLockLaserTargetEffects(DRData.EShotLockLaserEffect startType, DRData.EShotLockLaserEffect loopType, 
								Transform parentTransform, Vector3 localPosition, DRData.EElement element) {
		
		Color color = DRUtility.AttributeToColor(element);
		
		_startEffect = PlayLockLaserTargetEffect(startType, parentTransform, localPosition, color);
		_loopEffect = PlayLockLaserTargetEffect(loopType, parentTransform, localPosition, color);
	}
	
	DRRecycleEffect PlayLockLaserTargetEffect(DRData.EShotLockLaserEffect type, Transform parentTransform, Vector3 localPosition, Color color) {
		DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetLockLaserShotEffect(type);
		
		// The effect is parented to the given transform and placed at its world position plus
		// localPosition, so the offset is in world axes and is not rotated by the parent.
		effect.Setup(DRTime.Group.PlayerShot, parentTransform, parentTransform.position + localPosition, parentTransform.rotation);
		
		effect.EffectColor = color;
		effect.Play(false);
		
		return effect;
	}
	
	/// <summary>
	/// Each field is nulled after despawning, so a second call finds nothing to despawn.
	/// </summary>
	void DestroyTargetEffect() {
		if(_startEffect != null){
			_startEffect.Despawn();
			_startEffect = null;
		}
		
		if(_loopEffect != null){
			_loopEffect.Despawn();
			_loopEffect = null;
		}
	}
	
	public void OnDestroy(){
		DestroyTargetEffect();
		
		if(OnDestroyDelegate != null){
			OnDestroyDelegate.Invoke();
		}
	}
		
	public void Update() {
		// Destroy(this) removes only this component, not the GameObject; Unity runs OnDestroy at
		// the end of the frame, which despawns the effects and fires the delegate. Each check
		// returns at once, so at most one Destroy is queued per Update.
		if(TargetEnemy != null && TargetEnemy.IsDying) {
			Destroy(this);
			return;
		}
		if(TargetSpecialShot != null && TargetSpecialShot.IsDying) {
			Destroy(this);
			return;
		}
		if(TargetBarrier != null && TargetBarrier.IsEnd) {
			Destroy(this);
			return;
		}
		// Unity's == null test is also true for destroyed objects, so this catches an owner that
		// was never set as well as one that has since been destroyed.
		if(OwnerPlayer == null && OwnerEnemy == null) {
			Destroy(this);
			return;
		}
		
		if(FireLimit > 0) {
			FireLimit -= DRTime.deltaTime[(int)TimeGroup];

			if(FireLimit <= 0) {
				Debug.Log("Fire!!!");
			}
		}
	}
	#endregion
	
	#region class global
	public void Init(DRCharacterCtrlBase owner, Vector3 localPosition, DRData.EElement element, bool cleanHit) {
		// The enemy is read from the same GameObject; if none is found, TargetEnemy stays null,
		// Detonate falls to its other branches and IsAliveTarget reports false.
		TargetEnemy = GetComponent<DREnemyCtrlBase>();
		EffectPosition = localPosition;
		CleanHit = cleanHit;
		
		DRData.EShotLockLaserEffect startType;
		DRData.EShotLockLaserEffect loopType;
		
		// Any owner that is not a DRPlayerCtrl takes the enemy path; the as cast yields null when
		// the owner is not a DREnemyCtrlBase either, and Update then destroys the marker.
		if(owner is DRPlayerCtrl) {
			startType = DRData.EShotLockLaserEffect.StartLockOn;
			loopType = DRData.EShotLockLaserEffect.LockOn;

			OwnerPlayer = owner as DRPlayerCtrl;
			TimeGroup = DRTime.Group.PlayerShot;
		} else {
			startType = DRData.EShotLockLaserEffect.EnemyStartLockOn;
			loopType = DRData.EShotLockLaserEffect.EnemyLockOn;

			OwnerEnemy = owner as DREnemyCtrlBase;
			TimeGroup = DRTime.Group.EnemyShot;
		}
		
		PlayLockLaserTargetEffects(startType, loopType, transform, localPosition, element);
	}
	
	public void InitSpecialShot(DRPlayerCtrl owner, DREnemySpecialShot target, Vector3 localPosition, DRData.EElement element, bool cleanHit) {
		EffectPosition = localPosition;
		OwnerPlayer = owner;
		TargetSpecialShot = target;
		TimeGroup = DRTime.Group.PlayerShot;
		CleanHit = cleanHit;
		
		PlayLockLaserTargetEffects(DRData.EShotLockLaserEffect.StartLockOn, DRData.EShotLockLaserEffect.LockOn, transform, localPosition, element);
	}
	
	public void InitBarrier(DRPlayerCtrl owner, DREnemyBarrierManager.BarrierObject target, Vector3 localPosition, DRData.EElement element, bool cleanHit) {
		EffectPosition = localPosition;
		OwnerPlayer = owner;
		TargetBarrier = target;
		TimeGroup = DRTime.Group.PlayerShot;
		CleanHit = cleanHit;
		
		PlayLockLaserTargetEffects(DRData.EShotLockLaserEffect.StartLockOn, DRData.EShotLockLaserEffect.LockOn, transform, localPosition, element);
	}

	public void Detonate(DRPlayerLockLaserDamageShot shot) {
		shot.enabled = false;
		
		DRData.DRDataShotLockLaser data = shot.Data;
		
		float damageScaleFromBonusLockCount = data.LockDamageMultiplier * DamageBonusLockCount * DamageBonusLockCount;
		// Normal shots use a rate of 1; other shots take the skill damage increase received by the
		// shot's owner.
		float buffRate = shot.IsNormalShot ? 1.0f : shot.Ctrl.ReceivedSkillEffect.SkillDamageIncrease;
		
		// Only one target kind is damaged, chosen in the order enemy, barrier, special shot, and
		// nothing happens when none is set. This marker is not removed on this path.
		if(TargetEnemy != null) {
			DRConstant.AttributeRelativeMeritsType attributeCheck =
				DRUtility.AttributeCheck(data.Element, TargetEnemy.Element);
			bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(shot.Ctrl, TargetEnemy);
			
			int damageValue = 0;
			bool isMinimumDamage = false;
			DRDamageUtility.PlayerShotDamage(ref damageValue, ref isMinimumDamage, data.Damage,
				data.Element, data.DamageResistanceKind, data.IsDefenseIgnoring,
				shot.Ctrl, TargetEnemy, data.MinimumDamage, buffRate, CleanHit, isDamageAmplifyEnable, damageScaleFromBonusLockCount);

			TargetEnemy.TakeDamage(this, 
				damageValue, 
				isMinimumDamage, 
				0.1f, 
				attributeCheck, 
				CleanHit, 
				isDamageAmplifyEnable, 
				DRPlayerShotBase.GetDeathAnimation(TargetEnemy.EnemyUnitData.Size),
				true,
				false);
		} else if(TargetBarrier != null) {
			bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(shot.Ctrl, TargetBarrier);
			
			int damageValue = DRDamageUtility.PlayerShotDamageEnemyBarrier(
					data.Damage, data.BarrierDamageRatio,
					data.IsDefenseIgnoring, shot.Ctrl,
					data.MinimumDamage, TargetBarrier,
					buffRate, CleanHit, isDamageAmplifyEnable, damageScaleFromBonusLockCount);

			TargetBarrier.TakeDamage(shot, data, damageValue, CleanHit, isDamageAmplifyEnable, false, false);

		} else if(TargetSpecialShot != null) {
			bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(shot.Ctrl, TargetSpecialShot);
			
			int damageValue = 0;
			bool isMinimumDamage = false;
			DRDamageUtility.PlayerShotDamageEnemySpecialShot(ref damageValue, ref isMinimumDamage, data.Damage, 
				data.BreakableShotDamageRatio,
				data.Element, data.DamageResistanceKind, data.IsDefenseIgnoring, 
				shot.Ctrl, TargetSpecialShot, data.MinimumDamage, buffRate, 
				CleanHit, isDamageAmplifyEnable, damageScaleFromBonusLockCount);
			
			DRConstant.AttributeRelativeMeritsType attributeCheck =
				DRUtility.AttributeCheck(data.Element, TargetSpecialShot.Element);
						
			TargetSpecialShot.TakeDamage(shot, damageValue, isMinimumDamage, attributeCheck, 
				CleanHit, isDamageAmplifyEnable, data.IsEnabledBreakableShotDamageRatio, 
				false, 
				false,
				false);
		}
	}
	
	public void Detonate(DREnemyLockLaserDamageShot data) {
		// No damage is applied here: the enemy shot's GameObject and this component are destroyed,
		// and through OnDestroy that despawns the effects and fires OnDestroyDelegate.
		Destroy(data.gameObject);
		
		Destroy(this);
	}
	
	public bool IsAliveTarget() {
		// Targets are checked in the order barrier, special shot, enemy, which differs from
		// Detonate. For the enemy, the implicit bool test on the Unity object is false once it is
		// destroyed, so a missing enemy counts as not alive.
		if(TargetBarrier != null) {
			return TargetBarrier.IsActive;
		} else if(TargetSpecialShot != null) {
			return TargetSpecialShot.IsDying == false && TargetSpecialShot.IsCollision == true;
		} else {
			return TargetEnemy && TargetEnemy.InstanceData.Hp > 0 && TargetEnemy.IsActiveSelf;
		}
	}
	#endregion
}
