/*
 * Boomerang player shot that runs a small state machine and applies damage on trigger contacts.
 * Start reads the shot data, attaches a pooled effect, builds the states and enters GoOutward.
 * Update then drives the active state. Enemies, special enemy shots and barriers are each
 * deduplicated in their own list until TriggerExit, and multihit shots are paced by
 * MultihitInterval. For multihit shots, enemy damage is queued and drained in GoOutward. A static
 * counter, reset in LateUpdate, limits that draining across all boomerang shots per frame.
 */
using DRData;
using System;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Player shot that flies out along the gun angle, swings back toward the player and is destroyed
/// once it passes behind the player line. States are indexed in StateList as 0 Idle, 1 GoOutward, 2
/// Turn, 3 GoHomeward. Nothing enters Turn and only Turn enters GoHomeward, so only 0 and 1 are
/// ever reached.
/// </summary>
public class DRPlayerBoomerangShot : DRPlayerShotBase
{
	/// <summary>
	/// A contact recorded for later damage. The clean-hit and amplify flags are fixed at contact
	/// time, but the damage itself is computed in DelayHit from the shot data as it is then.
	/// </summary>
	private class DRDelayHitInfo
	{
		public DREnemyCtrlBase Enemy;

		public bool IsCleanHit;

		public bool IsDamageAmplifyEnable;

		public DRDelayHitInfo(DREnemyCtrlBase enemy, bool isCleanHit, bool isDamageAmplifyEnable)
		{
			this.Enemy = enemy;
			this.IsCleanHit = isCleanHit;
			this.IsDamageAmplifyEnable = isDamageAmplifyEnable;
		}
	}

	private class DRIdle : DRState<DRPlayerBoomerangShot>
	{
		public DRIdle() : base(0, "Idle")
		{
		}

		public override void Enter(DRPlayerBoomerangShot owner)
		{
			base.Enter(owner);
		}

		public override void Update(DRPlayerBoomerangShot owner)
		{
			base.Update(owner);
		}

		public override void Exit(DRPlayerBoomerangShot owner)
		{
			base.Exit(owner);
		}
	}

	private class DRGoOutward : DRState<DRPlayerBoomerangShot>
	{
		private float Speed;

		private float Radian;

		private float Range;

		/// <summary>
		/// Set once the z offset starts shrinking, after the outward peak. From then on, the first
		/// rise in z ends the shot.
		/// </summary>
		private bool IsReturn;

		/// <summary>
		/// Peak of the sine path: StartPos x and y, z 0, plus Range along MoveVec.
		/// </summary>
		private Vector3 TurnStartPos = Vector3.zero;

		private Vector3 StartPos = Vector3.zero;

		private Vector3 MoveVec = new Vector3(0f, 0f, 1f);

		/// <summary>
		/// Path offset reached on the previous frame. It starts at zero, which matches sin(0).
		/// </summary>
		private Vector3 PrevPosition;

		public DRGoOutward() : base(1, "GoOutward")
		{
		}

		public override void Enter(DRPlayerBoomerangShot owner)
		{
			base.Enter(owner);
			owner._myTransform.localRotation = Quaternion.Euler(new Vector3(owner._myTransform.localRotation.eulerAngles.x, owner._myTransform.localRotation.eulerAngles.y, owner._myTransform.localRotation.eulerAngles.z));
			this.CalcTargetPos(owner);
			// Angular speed of the sine path per unit of deltaTime. Example: Speed 15 gives 1, so
			// the outward peak comes after about 1.57 and the turnaround at the trough after about
			// 4.71.
			owner.MovementSpeed = owner._shotData.Speed / 15f;
		}

		public override void Update(DRPlayerBoomerangShot owner)
		{
			base.Update(owner);
			// Queued multihit damage is drained here, a limited number of entries per frame, while
			// the shot flies.
			if (owner.IsDelayCreate)
			{
				owner.DelayHit(false);
			}
			float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];
			this.Radian += owner.MovementSpeed * deltaTime;
			// The path is (TurnStartPos - StartPos) * sin(Radian). Only the change since the last
			// frame is added to the transform, so the sideways drift applied below accumulates
			// instead of being overwritten.
			Vector3 offset = (this.TurnStartPos - this.StartPos) * Mathf.Sin(this.Radian);
			Vector3 delta = offset - this.PrevPosition;
			if (this.IsReturn)
			{
				// On the way back, the z offset keeps falling until sin reaches its minimum. The
				// first frame it rises again, collision is turned off and the shot is destroyed.
				if (this.PrevPosition.z < offset.z)
				{
					owner.IsCollision = false;
					owner.StateMachine.ChangeState(owner.StateList[0]);
					UnityEngine.Object.Destroy(owner.gameObject);
					return;
				}
			}
			else if (this.PrevPosition.z > offset.z)
			{
				this.IsReturn = true;
			}
			this.PrevPosition = offset;
			// The path's y change is dropped, because the position is rebuilt below with y 0.
			float z = delta.z + owner._myTransform.localPosition.z;
			float x = delta.x + owner._myTransform.localPosition.x;
			// Refreshes Speed before it is used. If Ctrl is null, Speed keeps its last value.
			this.CalcMovementToPlayerPosition(owner);
			Vector3 position = new Vector3(x, 0f, z);
			// Horizontal direction perpendicular to MoveVec. The shot drifts along it by Speed
			// each frame, which follows the player's x offset.
			Vector3 sideVec = Quaternion.Euler(new Vector3(0f, 90f, 0f)) * this.MoveVec;
			position += sideVec * this.Speed;
			owner._myTransform.localPosition = position;
			// A shot from a controller other than the active one lives until z drops to -13. A
			// shot from the active player, or one with no Ctrl, is removed at z -10 or below.
			if (owner.Ctrl != null && owner.Ctrl != DRPlayerManager.Inst.ActivePlayerCtrl)
			{
				if (position.z > -13f)
				{
					return;
				}
			}
			else if (position.z > -10f)
			{
				return;
			}
			owner.IsCollision = false;
			owner.StateMachine.ChangeState(owner.StateList[0]);
			UnityEngine.Object.Destroy(owner.gameObject);
		}

		public override void Exit(DRPlayerBoomerangShot owner)
		{
			base.Exit(owner);
		}

		private void CalcTargetPos(DRPlayerBoomerangShot owner)
		{
			this.StartPos = owner._myTransform.localPosition;
			// A positive data Range is padded by 0.5. A Range of zero or less falls back to 9.5.
			this.Range = ((owner._shotData.Range > 0f) ? (owner._shotData.Range + 0.5f) : 9.5f);
			this.MoveVec = new Vector3(0f, 0f, 1f);
			this.MoveVec = Quaternion.Euler(new Vector3(0f, owner.GunData.Angle, 0f)) * this.MoveVec;
			// z is measured from 0, not from StartPos, so the peak's z is always MoveVec.z *
			// Range. Example: start z -10, angle 0 and Range 9.5 give a z amplitude of 19.5 and a
			// peak at z 9.5. The x amplitude is MoveVec.x * Range, because StartPos.x cancels out.
			this.TurnStartPos = new Vector3(this.StartPos.x, this.StartPos.y, 0f) + this.MoveVec * this.Range;
		}

		private void CalcMovementToPlayerPosition(DRPlayerBoomerangShot owner)
		{
			float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];
			if (owner.Ctrl != null)
			{
				float distanceX = 0f;
				distanceX = owner.Ctrl.MyTransform.localPosition.x - this.StartPos.x;
				// Half of the player's x offset from the launch point, scaled by deltaTime.
				// Example: a player 2 units right of StartPos with deltaTime 0.016 gives 0.016
				// units of drift this frame.
				this.Speed = distanceX * deltaTime * 0.5f;
			}
		}
	}

	private class DRTurn : DRState<DRPlayerBoomerangShot>
	{
		private const float TurnPosY = 9f;

		private const float Accel = -7f;

		public DRTurn() : base(2, "Turn")
		{
		}

		public override void Enter(DRPlayerBoomerangShot owner)
		{
			base.Enter(owner);
		}

		public override void Update(DRPlayerBoomerangShot owner)
		{
			base.Update(owner);
			float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];
			// The deceleration is applied once per frame and is not scaled by deltaTime.
			owner.MovementSpeed += Accel;
			owner._myTransform.localPosition += owner._myTransform.forward * owner.MovementSpeed * deltaTime;
			// Hands over to GoHomeward once z falls below TurnPosY.
			if (owner._myTransform.localPosition.z < TurnPosY)
			{
				owner.StateMachine.ChangeState(owner.StateList[3]);
			}
		}

		public override void Exit(DRPlayerBoomerangShot owner)
		{
			base.Exit(owner);
		}
	}

	private class DRGoHomeward : DRState<DRPlayerBoomerangShot>
	{
		private const float RotationSpeed = 500f;

		private const float Accel = -3f;

		public DRGoHomeward() : base(3, "GoHomeward")
		{
		}

		public override void Enter(DRPlayerBoomerangShot owner)
		{
			base.Enter(owner);
		}

		public override void Update(DRPlayerBoomerangShot owner)
		{
			base.Update(owner);
			float deltaTime = DRTime.deltaTime[(int)DRTime.Group.PlayerShot];
			owner.MovementSpeed += Accel;
			// Keeps the speed within plus or minus the shot data's Speed.
			owner.MovementSpeed = Mathf.Clamp(owner.MovementSpeed, owner._shotData.Speed * -1f, owner._shotData.Speed);
			if (owner.Ctrl != null)
			{
				Vector3 toPlayer = owner.Ctrl.MyTransform.localPosition - owner._myTransform.localPosition;
				toPlayer.y = 0f;
				toPlayer.Normalize();
				Vector3 forward = owner._myTransform.forward;
				forward.y = 0f;
				forward.Normalize();
				// Turns toward the player at RotationSpeed degrees per deltaTime unit. A clockwise
				// angle of 180 or less turns by a positive angle about up; a larger one turns the
				// other way.
				float angle = DRUtility.ClockwiseAngleBetweenVectors(forward, toPlayer, Vector3.up);
				float direction = ((!(angle <= 180f)) ? -1f : 1f);
				owner._myTransform.localRotation *= Quaternion.AngleAxis(direction * RotationSpeed * deltaTime, Vector3.up);
			}
			// Uses the magnitude of MovementSpeed, so a negative speed still moves the shot along
			// forward.
			Vector3 movement = owner._myTransform.forward * ((!(owner.MovementSpeed < 0f)) ? owner.MovementSpeed : (-owner.MovementSpeed)) * deltaTime;
			owner._myTransform.localPosition += movement;
			// Removed once it passes z -7.
			if (owner._myTransform.localPosition.z < -7f)
			{
				owner.StateMachine.ChangeState(owner.StateList[0]);
				UnityEngine.Object.Destroy(owner.gameObject);
			}
		}

		public override void Exit(DRPlayerBoomerangShot owner)
		{
			base.Exit(owner);
		}
	}

	public static int InstantKillDamage
	{
		get;
		set;
	}

	public DRStateMachine<DRPlayerBoomerangShot> StateMachine
	{
		get;
		protected set;
	}

	public List<DRState<DRPlayerBoomerangShot>> StateList
	{
		get;
		protected set;
	}

	private DRData.DRDataShotBoomerang _shotData;

	private float MovementSpeed;

	private DRRecycleEffect _shotEffect;

	private bool IsDelayCreate;

	/// <summary>
	/// Enemies that already took their entry hit. TriggerExit removes an enemy, so leaving and
	/// re-entering hits again.
	/// </summary>
	private List<DREnemyCtrlBase> HitEnemiesList = new List<DREnemyCtrlBase>();

	private List<DREnemyShotBase> HitEnemyShotsList = new List<DREnemyShotBase>();

	private List<DREnemyBarrierManager.BarrierObject> HitEnemyBarrierList = new List<DREnemyBarrierManager.BarrierObject>();

	/// <summary>
	/// Pending multihit damage in contact order, consumed from the front by DelayHit.
	/// </summary>
	private List<DRPlayerBoomerangShot.DRDelayHitInfo> DelayHitInfoList = new List<DRPlayerBoomerangShot.DRDelayHitInfo>();

	/// <summary>
	/// Static count, shared by every boomerang shot, of delayed hits processed in the current
	/// frame.
	/// </summary>
	private static int DelayCreateEffectNum = 0;

	protected virtual void InitializeStateMachine()
	{
		// Builds the four states only once. Their positions in StateList match the ids passed to
		// each state's base constructor, and the states index StateList by those numbers.
		if (this.StateMachine == null)
		{
			this.StateMachine = new DRStateMachine<DRPlayerBoomerangShot>(this);
			this.StateList = new List<DRState<DRPlayerBoomerangShot>>();
			this.StateList.Add(new DRPlayerBoomerangShot.DRIdle());
			this.StateList.Add(new DRPlayerBoomerangShot.DRGoOutward());
			this.StateList.Add(new DRPlayerBoomerangShot.DRTurn());
			this.StateList.Add(new DRPlayerBoomerangShot.DRGoHomeward());
		}
	}

	// Use this for initialization
	protected override void Start()
	{
		base.Start();
		// _shotData must be assigned before GoOutward is entered at the end, because its Enter
		// reads Speed and Range.
		this._shotData = (this.GunData.Shot as DRData.DRDataShotBoomerang);
		this._shotEffect = DRObjectRecycleManager.Inst.GetBoomerangShotEffect(this._shotData.Effect);
		this._shotEffect.Setup(new DRTime.Group?(DRTime.Group.PlayerShot), this._myTransform, this._myTransform.position, this._myTransform.rotation);
		this._shotEffect.EffectColor = DRUtility.AttributeToColor(this._shotData.Element);
		this._shotEffect.SetParticleStartSize(this._shotData.EffectScale);
		this._shotEffect.Play(false);
		this._myTransform.Rotate(new Vector3(this._myTransform.localRotation.x, this.GunData.Angle, this._myTransform.localRotation.z));
		// Multihit shots queue enemy damage instead of applying it on contact.
		this.IsDelayCreate = this._shotData.IsMultihit;
		if (this.IsDelayCreate)
		{
			this.DelayHitInfoList = new List<DRPlayerBoomerangShot.DRDelayHitInfo>(8);
			this.SetupMultiHit();
		}
		this.InitializeStateMachine();
		this.IsCollision = true;
		this.ShotRadius = this._shotData.CollisionRadius;
		this.CollisionOffset = new Vector3(0f, 0f, this._shotData.CollisionOffset);
		// Entering GoOutward captures the current local position as the launch point, so it must
		// come after the transform has been placed and rotated.
		this.StateMachine.ChangeState(this.StateList[1]);
	}

	// Update is called once per frame
	protected override void Update()
	{
		base.Update();
		if (this.StateMachine != null)
		{
			this.StateMachine.Update();
		}
	}

	private void LateUpdate()
	{
		// LateUpdate runs after every Update in the frame, so the next frame's DelayHit calls
		// start from zero.
		DRPlayerBoomerangShot.DelayCreateEffectNum = 0;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// The null check and clearing the reference keep the pooled effect from being despawned
		// twice.
		if (this._shotEffect != null)
		{
			this._shotEffect.EffectColor = DRConstant.NothingColor;
			this._shotEffect.Despawn();
			this._shotEffect = null;
		}
	}

	public override void TriggerEnter(DREnemyCtrlBase enemy, bool isCleanHit)
	{
		base.TriggerEnter(enemy, isCleanHit);
		// CheckHitEnemy also records the enemy, so another Enter from the same enemy before its
		// TriggerExit does nothing. Multihit shots must also be past the enemy's MultihitInterval.
		if (base.IsNowFrameHitTarget(enemy.MyInstanceID))
		{
			return;
		}
		if (this.CheckHitEnemy(enemy))
		{
			return;
		}
		if (this._shotData.IsMultihit && !base.IsHitTiming(enemy.MyInstanceID, this._shotData.MultihitInterval))
		{
			return;
		}
		this.DamageEnemy(enemy, isCleanHit);
	}

	public override void TriggerStay(DREnemyCtrlBase enemy, bool isCleanHit)
	{
		base.TriggerStay(enemy, isCleanHit);
		if (base.IsNowFrameHitTarget(enemy.MyInstanceID))
		{
			return;
		}
		// Only multihit shots damage on Stay. HitEnemiesList is not consulted, so continued
		// overlap is paced only by MultihitInterval.
		if (!this._shotData.IsMultihit)
		{
			return;
		}
		if (!base.IsHitTiming(enemy.MyInstanceID, this._shotData.MultihitInterval))
		{
			return;
		}
		this.DamageEnemy(enemy, isCleanHit);
	}

	public override void TriggerExit(DREnemyCtrlBase enemy)
	{
		base.TriggerExit(enemy);
		this.HitEnemiesList.Remove(enemy);
	}

	public override void TriggerEnter(DREnemyShotBase enemyShot, bool isCleanHit)
	{
		base.TriggerEnter(enemyShot, isCleanHit);
		if (base.IsNowFrameHitTarget(enemyShot.MyInstanceID))
		{
			return;
		}
		DREnemySpecialShot specialShot = enemyShot as DREnemySpecialShot;
		// Only special enemy shots can be damaged. Any other enemy shot is ignored and never
		// recorded in HitEnemyShotsList.
		if (specialShot == null)
		{
			return;
		}
		if (this.CheckHitEnemyShot(enemyShot))
		{
			return;
		}
		if (this._shotData.IsMultihit && !base.IsHitTiming(enemyShot.MyInstanceID, this._shotData.MultihitInterval))
		{
			return;
		}
		float damage = this._shotData.Damage;
		bool isEnabledBreakableShotDamageRatio = this._shotData.IsEnabledBreakableShotDamageRatio;
		float breakableShotDamageRatio = this._shotData.BreakableShotDamageRatio;
		int minimumDamage = this._shotData.MinimumDamage;
		DRData.EElement element = this._shotData.Element;
		int damageResistanceKind = this._shotData.DamageResistanceKind;
		bool isWeakPoint = false;
		// Normal shots use a skill multiplier of 1. Other shots take SkillDamageIncrease from the
		// controller's received skill effect.
		float skillDamageIncrease = (!base.IsNormalShot) ? this.Ctrl.ReceivedSkillEffect.SkillDamageIncrease : 1f;
		bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(this.Ctrl, specialShot);
		int finalDamage = 0;
		bool damageFlag = false;
		// finalDamage and damageFlag are filled in by this call.
		DRDamageUtility.PlayerShotDamageEnemySpecialShot(ref finalDamage, ref damageFlag, damage, breakableShotDamageRatio, element, damageResistanceKind, isWeakPoint, this.Ctrl, specialShot, minimumDamage, skillDamageIncrease, isCleanHit, isDamageAmplifyEnable, 0f);
		DRConstant.AttributeRelativeMeritsType relativeMerit = DRUtility.AttributeCheck(this._shotData.Element, specialShot.Element);
		specialShot.TakeDamage(this, finalDamage, new bool?(damageFlag), relativeMerit, isCleanHit, isDamageAmplifyEnable, isEnabledBreakableShotDamageRatio, false, false, false);
		// The blast effect is placed at the enemy shot's collision center.
		base.CreateDamageElementHitBlastEffectOnHitPosition(this._shotData.DamageResistanceKind, element, this._shotData.HitDamageEffectType, enemyShot.UseGunData.Shot.ResistanceValues, enemyShot.MyTransform.position + enemyShot.CollisionOffset, enemyShot.MyTransform.localPosition + enemyShot.CollisionOffset, enemyShot.ShotRadius, false);
	}

	public override void TriggerStay(DREnemyShotBase enemyShot, bool isCleanHit)
	{
		base.TriggerStay(enemyShot, isCleanHit);
		if (base.IsNowFrameHitTarget(enemyShot.MyInstanceID))
		{
			return;
		}
		// Same damage path as TriggerEnter, but only for multihit shots and without the
		// HitEnemyShotsList check.
		if (!this._shotData.IsMultihit)
		{
			return;
		}
		DREnemySpecialShot specialShot = enemyShot as DREnemySpecialShot;
		if (specialShot == null)
		{
			return;
		}
		if (!base.IsHitTiming(enemyShot.MyInstanceID, this._shotData.MultihitInterval))
		{
			return;
		}
		float damage = this._shotData.Damage;
		bool isEnabledBreakableShotDamageRatio = this._shotData.IsEnabledBreakableShotDamageRatio;
		float breakableShotDamageRatio = this._shotData.BreakableShotDamageRatio;
		int minimumDamage = this._shotData.MinimumDamage;
		DRData.EElement element = this._shotData.Element;
		int damageResistanceKind = this._shotData.DamageResistanceKind;
		bool isWeakPoint = false;
		float skillDamageIncrease = (!base.IsNormalShot) ? this.Ctrl.ReceivedSkillEffect.SkillDamageIncrease : 1f;
		bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(this.Ctrl, specialShot);
		int finalDamage = 0;
		bool damageFlag = false;
		DRDamageUtility.PlayerShotDamageEnemySpecialShot(ref finalDamage, ref damageFlag, damage, breakableShotDamageRatio, element, damageResistanceKind, isWeakPoint, this.Ctrl, specialShot, minimumDamage, skillDamageIncrease, isCleanHit, isDamageAmplifyEnable, 0f);
		DRConstant.AttributeRelativeMeritsType relativeMerit = DRUtility.AttributeCheck(this._shotData.Element, specialShot.Element);
		specialShot.TakeDamage(this, finalDamage, new bool?(damageFlag), relativeMerit, isCleanHit, isDamageAmplifyEnable, isEnabledBreakableShotDamageRatio, false, false, false);
		base.CreateDamageElementHitBlastEffectOnHitPosition(this._shotData.DamageResistanceKind, element, this._shotData.HitDamageEffectType, enemyShot.UseGunData.Shot.ResistanceValues, enemyShot.MyTransform.position + enemyShot.CollisionOffset, enemyShot.MyTransform.localPosition + enemyShot.CollisionOffset, enemyShot.ShotRadius, false);
	}

	public override void TriggerExit(DREnemyShotBase enemyShot)
	{
		base.TriggerExit(enemyShot);
		this.HitEnemyShotsList.Remove(enemyShot);
	}

	public override void TriggerEnter(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
	{
		base.TriggerEnter(barrier, isCleanHit);
		// Object.Destroy only takes effect at the end of the frame, so the checks below still run
		// and this contact can still damage the barrier.
		if (barrier.IsSuperBarrier)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		if (base.IsNowFrameHitTarget(barrier.MyInstanceID))
		{
			return;
		}
		if (this.CheckHitEnemyBarrier(barrier))
		{
			return;
		}
		if (this._shotData.IsMultihit && !base.IsHitTiming(barrier.MyInstanceID, this._shotData.MultihitInterval))
		{
			return;
		}
		this.DamageEnemyBarrier(barrier, isCleanHit);
	}

	public override void TriggerStay(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
	{
		base.TriggerStay(barrier, isCleanHit);
		if (base.IsNowFrameHitTarget(barrier.MyInstanceID))
		{
			return;
		}
		if (!this._shotData.IsMultihit)
		{
			return;
		}
		if (!base.IsHitTiming(barrier.MyInstanceID, this._shotData.MultihitInterval))
		{
			return;
		}
		this.DamageEnemyBarrier(barrier, isCleanHit);
	}

	private bool CheckHitEnemyShot(DREnemyShotBase enemyShot)
	{
		// Returns true if the shot is already listed. Otherwise it adds the shot and returns
		// false, so only the first call before TriggerExit counts as a new hit.
		bool isHit = false;
		for (int i = 0; i < this.HitEnemyShotsList.Count; i++)
		{
			if (this.HitEnemyShotsList[i] == enemyShot)
			{
				isHit = true;
				break;
			}
		}
		if (!isHit)
		{
			this.HitEnemyShotsList.Add(enemyShot);
			return false;
		}
		return true;
	}

	private void DamageEnemy(DREnemyCtrlBase enemy, bool isCleanHit)
	{
		// For multihit shots, only the enemy and flags are stored here. Damage, effects and sound
		// happen later in DelayHit.
		if (this.IsDelayCreate)
		{
			bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(this.Ctrl, enemy);
			this.DelayHitInfoList.Add(new DRPlayerBoomerangShot.DRDelayHitInfo(enemy, isCleanHit, isDamageAmplifyEnable));
		}
		else
		{
			DRConstant.AttributeRelativeMeritsType relativeMerit = DRUtility.AttributeCheck(this._shotData.Element, enemy.Element);
			float skillDamageIncrease = (!base.IsNormalShot) ? this.Ctrl.ReceivedSkillEffect.SkillDamageIncrease : 1f;
			bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(this.Ctrl, enemy);
			int finalDamage = 0;
			bool damageFlag = false;
			DRDamageUtility.PlayerShotDamage(ref finalDamage, ref damageFlag, this._shotData.Damage, this._shotData.Element, this._shotData.DamageResistanceKind, false, this.Ctrl, enemy, this._shotData.MinimumDamage, skillDamageIncrease, isCleanHit, isDamageAmplifyEnable, 0f);
			enemy.TakeDamage(this, finalDamage, new bool?(damageFlag), 0.1f, relativeMerit, isCleanHit, isDamageAmplifyEnable, DRPlayerShotBase.GetDeathAnimation(enemy.EnemyUnitData.Size), true, false);
			// Only normal shots call DecelerationSkillTimer on the enemy.
			if (base.IsNormalShot)
			{
				enemy.DecelerationSkillTimer(this.Ctrl);
			}
			this.Hit(enemy);
		}
	}

	private void Hit(DREnemyCtrlBase enemyCtrl)
	{
		base.CreateShieldResistEffect(this._shotData.Element, enemyCtrl);
		// A dying enemy gets the default hit text at the shot's position instead of the element
		// blast at the enemy.
		if (enemyCtrl.IsDying)
		{
			base.CreateDefaultHitTextEffect(enemyCtrl, this._myTransform.position);
		}
		else
		{
			base.CreateDamageElementHitBlastEffectOnHitPosition(this._shotData.DamageResistanceKind, this._shotData.Element, this._shotData.HitDamageEffectType, enemyCtrl.EnemyUnitData.ResistanceValues, enemyCtrl.MyTransform.position, enemyCtrl.CollisionPosition, enemyCtrl.SphereRadius, false);
		}
		this.PlayShotHitSE(enemyCtrl, enemyCtrl.RefModelObject);
	}

	private bool CheckHitEnemy(DREnemyCtrlBase enemy)
	{
		bool isHit = false;
		for (int i = 0; i < this.HitEnemiesList.Count; i++)
		{
			if (this.HitEnemiesList[i] == enemy)
			{
				isHit = true;
				break;
			}
		}
		if (!isHit)
		{
			this.HitEnemiesList.Add(enemy);
			return false;
		}
		return true;
	}

	private void DamageEnemyBarrier(DREnemyBarrierManager.BarrierObject barrier, bool isCleanHit)
	{
		float skillDamageIncrease = (!base.IsNormalShot) ? this.Ctrl.ReceivedSkillEffect.SkillDamageIncrease : 1f;
		bool isDamageAmplifyEnable = DRBattleUtility.Inst.IsDamageAmplifyEnable(this.Ctrl, barrier);
		int finalDamage = DRDamageUtility.PlayerShotDamageEnemyBarrier(this._shotData.Damage, this._shotData.BarrierDamageRatio, false, this.Ctrl, this._shotData.MinimumDamage, barrier, skillDamageIncrease, isCleanHit, isDamageAmplifyEnable, 0f);
		barrier.TakeDamage(this, this._shotData, finalDamage, isCleanHit, isDamageAmplifyEnable, false, false);
		this.Hit(barrier);
	}

	private void Hit(DREnemyBarrierManager.BarrierObject barrier)
	{
		base.CreateDamageElementHitBlastEffectOnHitPosition(this._shotData.DamageResistanceKind, this._shotData.Element, this._shotData.HitDamageEffectType, null, barrier.LastPosition, barrier.CollisionPosition, barrier.Radius, barrier.IsInvincible);
	}

	private bool CheckHitEnemyBarrier(DREnemyBarrierManager.BarrierObject barrier)
	{
		// Recreated lazily if null, so the lookup below always has a list.
		if (this.HitEnemyBarrierList == null)
		{
			this.HitEnemyBarrierList = new List<DREnemyBarrierManager.BarrierObject>(4);
		}
		bool isHit = false;
		for (int i = 0; i < this.HitEnemyBarrierList.Count; i++)
		{
			if (this.HitEnemyBarrierList[i] == barrier)
			{
				isHit = true;
				break;
			}
		}
		if (!isHit)
		{
			this.HitEnemyBarrierList.Add(barrier);
			return false;
		}
		return true;
	}

	private void PlayShotHitSE(DREnemyCtrlBase enemyCtrl, GameObject hitEffect = null)
	{
		// Damage-down enemies get one dedicated sound. Otherwise the normal hit sound always
		// plays, joined by the critical sound on advantage, or by the resist sound on disadvantage
		// when no leader skill ignores disadvantage.
		if (enemyCtrl.IsValidDamageDown)
		{
			SysGame.Sound.PlaySE(DRPlayerShotBase.HIT_SOUND_DAMAGE_DOWN, hitEffect, 0f);
		}
		else
		{
			DRConstant.AttributeRelativeMeritsType attributeRelativeMeritsType = DRUtility.AttributeCheck(this._shotData.Element, enemyCtrl.Element);
			if (attributeRelativeMeritsType == DRConstant.AttributeRelativeMeritsType.Disadvantage && !DRPlayerManager.Inst.HasLeaderSkillIgnoreDamageDisadvantage)
			{
				SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Resist", hitEffect, 0f);
			}
			else if (attributeRelativeMeritsType == DRConstant.AttributeRelativeMeritsType.Advantage)
			{
				SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Critical", hitEffect, 0f);
			}
			SysGame.Sound.PlaySE("SE_Btl_Shot_Hit_Normal", hitEffect, 0f);
		}
	}

	private void DelayHit(bool isAll)
	{
		if (this.DelayHitInfoList.Count == 0)
		{
			return;
		}
		// Because of the shared counter, once LateUpdate has reset it, only the first boomerang
		// shot to reach this point in a frame processes hits. Any others wait for a later frame.
		if (DRPlayerBoomerangShot.DelayCreateEffectNum >= 1)
		{
			return;
		}
		int playerShotHitActionPerFrame = DRData.DRDataManager.Instance.ParameterManager.BattleParameters.PlayerShotHitActionPerFrame;
		// With isAll false, at most PlayerShotHitActionPerFrame entries are handled. Example: 5
		// queued with a limit of 3 gives 3 now and 2 on a later frame, while a limit of 0 or less
		// handles none. The only caller here passes false.
		int count = (!isAll) ? ((this.DelayHitInfoList.Count < playerShotHitActionPerFrame) ? this.DelayHitInfoList.Count : playerShotHitActionPerFrame) : this.DelayHitInfoList.Count;
		while (count > 0)
		{
			// Entries are taken from the front, so damage follows contact order.
			DRPlayerBoomerangShot.DRDelayHitInfo hitInfo = this.DelayHitInfoList[0];
			DRConstant.AttributeRelativeMeritsType relativeMerit = DRUtility.AttributeCheck(this._shotData.Element, hitInfo.Enemy.Element);
			float skillDamageIncrease = (!base.IsNormalShot) ? this.Ctrl.ReceivedSkillEffect.SkillDamageIncrease : 1f;
			int finalDamage = 0;
			bool damageFlag = false;
			DRDamageUtility.PlayerShotDamage(ref finalDamage, ref damageFlag, this._shotData.Damage, this._shotData.Element, this._shotData.DamageResistanceKind, false, this.Ctrl, hitInfo.Enemy, this._shotData.MinimumDamage, skillDamageIncrease, hitInfo.IsCleanHit, hitInfo.IsDamageAmplifyEnable, 0f);
			hitInfo.Enemy.TakeDamage(this, finalDamage, new bool?(damageFlag), 0.1f, relativeMerit, hitInfo.IsCleanHit, hitInfo.IsDamageAmplifyEnable, DRPlayerShotBase.GetDeathAnimation(hitInfo.Enemy.EnemyUnitData.Size), true, false);
			if (base.IsNormalShot)
			{
				hitInfo.Enemy.DecelerationSkillTimer(this.Ctrl);
			}
			this.Hit(hitInfo.Enemy);
			hitInfo = null;
			this.DelayHitInfoList.RemoveAt(0);
			count--;
			DRPlayerBoomerangShot.DelayCreateEffectNum++;
			if (this.DelayHitInfoList.Count <= 0)
			{
				break;
			}
		}
	}
}
