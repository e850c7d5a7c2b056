/*
 * Moves one dropped item through a four-state machine ticked in FixedUpdate. Each Setting method
 * lazily builds the states and picks an entry state: drop records enter Voluntarily; unit,
 * equipment and reward drops enter Auto, which adds no motion of its own; and fever items enter
 * Fever. Voluntarily throws the item in an arc and can hand over to Homing, which accelerates
 * toward the active player. Velocity is kept in _nowMoveVec across states, so Homing starts from
 * the speed the previous state left. Voluntarily and Homing call ItemCreate.UseEnd when the item
 * passes their position limits, so ItemCreate must be set before then.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DRItemMoveComp : DRItemCompBase
{
	/// <summary>
	/// Multiplied by HomingRangeRate and compared against a squared distance: with a rate of 1 the
	/// item must be within 5 units, and with a rate of 4 within 10.
	/// </summary>
	private const float AbsorbItemRange = 25f;

	public static bool IsDebugHomingGold = true;

	private DRStateMachine<DRItemMoveComp> StateMachine;

	private List<DRState<DRItemMoveComp>> StateList;

	private Vector3 _nowMoveVec = Vector3.zero;

	private bool _isAbleToGetItem = true;

	public Vector3 GetUnitTarget2DPos { get; protected set; }

	/// <summary>
	/// Each state passes its ItemMoveState value to its base constructor, so the current state's ID
	/// maps back to the enum.
	/// </summary>
	public DRConstant.ItemMoveState MoveState => (DRConstant.ItemMoveState)StateMachine.StateCurrent.ID;

	/// <summary>
	/// Player the item is heading to: the homing target in Homing, the chase target in Fever, and
	/// null in the other states.
	/// </summary>
	public DRPlayerCtrl MoveTargetPlayerCtrl
	{
		get
		{
			DRState<DRItemMoveComp> stateCurrent = StateMachine.StateCurrent;
			switch ((DRConstant.ItemMoveState)stateCurrent.ID)
			{
			case DRConstant.ItemMoveState.Homing:
				return ((DRStateHoming)stateCurrent).TargetPlayer;
			case DRConstant.ItemMoveState.Fever:
				return ((DRStateFever)stateCurrent).ActivePlayer;
			default:
				return null;
			}
		}
	}

	public bool IsAbleToGetItem
	{
		get
		{
			return _isAbleToGetItem;
		}
		set
		{
			_isAbleToGetItem = value;
		}
	}

	public DRItemCreateComp ItemCreate { get; set; }

	private void InitializeStateMachine()
	{
		// The null check keeps a single set of states, since this runs from Start and from every
		// Setting method, whichever comes first. States are looked up by casting ItemMoveState to
		// int, so the add order must match those values.
		if (StateMachine == null)
		{
			StateMachine = new DRStateMachine<DRItemMoveComp>(this);
			StateList = new List<DRState<DRItemMoveComp>>();
			StateList.Add(new DRStateVoluntarily());
			StateList.Add(new DRStateAuto());
			StateList.Add(new DRStateFever());
			StateList.Add(new DRStateHoming());
		}
	}

	protected override void Start()
	{
		base.Start();
		InitializeStateMachine();
	}

	public void SettingHoming()
	{
		// An item in Auto ignores homing requests.
		if (StateMachine.StateCurrent is DRStateAuto)
		{
			return;
		}
		StateMachine.ChangeState(StateList[(int)DRConstant.ItemMoveState.Homing]);
	}

	private void FixedUpdate()
	{
		if (StateMachine != null)
		{
			StateMachine.Update();
		}
	}

	public override void SettingItemMaster(DRData.DRDataDrop master)
	{
		base.SettingItemMaster(master);
		InitializeStateMachine();
		// Position and the skill flag are handed to the state before entering it, because Enter
		// reads them. The flag on the master is then cleared, so later reads of that record see
		// false.
		DRStateVoluntarily voluntarilyState = StateList[(int)DRConstant.ItemMoveState.Voluntarily] as DRStateVoluntarily;
		voluntarilyState.CreatedBySkill = master.CreatedBySkill;
		voluntarilyState.Position = master.Position;
		master.CreatedBySkill = false;
		StateMachine.ChangeState(voluntarilyState);
	}

	public override void SettingUnitMaster(DRBattleDropUnitData dropUnitData)
	{
		base.SettingUnitMaster(dropUnitData);
		InitializeStateMachine();
		StateMachine.ChangeState(StateList[(int)DRConstant.ItemMoveState.Auto]);
	}

	public override void SettingEquipMaster(DRData.DRDataEquipment dropEquipData)
	{
		base.SettingEquipMaster(dropEquipData);
		InitializeStateMachine();
		StateMachine.ChangeState(StateList[(int)DRConstant.ItemMoveState.Auto]);
	}

	public override void SettingRewardMaster(DRData.DRDataRewardSet dropRewardData)
	{
		base.SettingRewardMaster(dropRewardData);
		InitializeStateMachine();
		StateMachine.ChangeState(StateList[(int)DRConstant.ItemMoveState.Auto]);
	}

	public override void SettingFever()
	{
		base.SettingFever();
		InitializeStateMachine();
		StateMachine.ChangeState(StateList[(int)DRConstant.ItemMoveState.Fever]);
	}

	public override void Setup()
	{
		base.Setup();
		// Resets per-use motion so a reused item starts at rest and catchable.
		_nowMoveVec = Vector3.zero;
		_isAbleToGetItem = true;
	}

	public void SetItemCreate(DRItemCreateComp create)
	{
		ItemCreate = create;
	}

	/// <summary>
	/// True once z is at or below -16, or x is outside -20 to 20; Homing ends the item there.
	/// </summary>
	private bool IsCanUseEndForHoming(Vector3 pos)
	{
		if (pos.z <= -16f || pos.x <= -20f || 20f <= pos.x)
		{
			return true;
		}
		return false;
	}

	private class DRStateVoluntarily : DRState<DRItemMoveComp>
	{
		private const float HomingSpeedScale = 2f;

		private const float HomingGravityScale = 0.8f;

		/// <summary>
		/// Scales only the x of the launch velocity, widening the sideways spread for items that
		/// home from the start.
		/// </summary>
		private readonly Vector3 HomingInitialFactor = new Vector3(1.5f, 1f, 1f);

		private Vector3 _startPosition;

		/// <summary>
		/// z threshold for FromTheStart homing; it stays null until the item passes its apex.
		/// </summary>
		private float? _startHomingBelowZ;

		private float _maxSpeed;

		private float _gravity;

		public DRPlayerCtrl ActivePlayer;

		public bool CreatedBySkill;

		public Vector3 Position = Vector3.zero;

		/// <summary>
		/// Set when the item is near the player while still rising, so homing starts once it begins
		/// to fall.
		/// </summary>
		private bool _pendingGoldMoveHoming;

		public DRStateVoluntarily()
			: base((int)DRConstant.ItemMoveState.Voluntarily, "Voluntarily")
		{
			
		}

		public override void Enter(DRItemMoveComp owner)
		{
			base.Enter(owner);
			// Starts from the owner's position when an owner is set, otherwise from where the item
			// already is. A skill-created item uses the passed Position instead.
			if ((bool)owner.Owner)
			{
				_startPosition = owner.Owner.MyTransform.localPosition;
			}
			else
			{
				_startPosition = owner._myTransform.localPosition;
			}
			if (CreatedBySkill)
			{
				_startPosition = Position;
			}
			_startHomingBelowZ = null;
			owner._myTransform.localPosition = _startPosition;
			_pendingGoldMoveHoming = false;
			// Once fever is caught, non-skill items home immediately. Skill items still fly, but
			// can't be caught until FromTheStart homing sets the flag back.
			if (owner.RefItemMaster.Type != DRData.EDropType.Skill)
			{
				if (owner.PlayerManager.CatchedFever)
				{
					owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.ItemMoveState.Homing]);
					return;
				}
			}
			else if (owner.PlayerManager.CatchedFever)
			{
				owner.IsAbleToGetItem = false;
			}
			// Launch velocity: x in -4 to 4, z in 10 to 15, y zero.
			owner._nowMoveVec = new Vector3(UnityEngine.Random.Range(-4f, 4f), 0f, 10f + UnityEngine.Random.Range(0f, 5f));
			switch (owner.RefItemMaster.HomingType)
			{
			case DRData.EHomingType.FromTheStart:
				// FromTheStart items fly faster with lighter gravity; ComboShot drops fall 1.75
				// times as hard (-0.56).
				_maxSpeed = 30f;
				_gravity = -0.32f;
				if (owner.RefItemMaster.Type == DRData.EDropType.ComboShot)
				{
					_gravity *= 1.75f;
				}
				owner._nowMoveVec = Vector3.Scale(owner._nowMoveVec, HomingInitialFactor);
				break;
			case DRData.EHomingType.FromTheMiddle:
			case DRData.EHomingType.NotHoming:
				_maxSpeed = 15f;
				_gravity = -0.4f;
				break;
			}
		}

		public override void Update(DRItemMoveComp owner)
		{
			base.Update(owner);
			ActivePlayer = owner.PlayerManager.ActivePlayerCtrl;
			VoluntarilyMove(owner);
			switch (owner.RefItemMaster.HomingType)
			{
			case DRData.EHomingType.FromTheStart:
			{
				// The first frame with falling z velocity records a threshold halfway between the
				// start and the apex: starting at z 0 with the apex at 10 gives 5. On later
				// frames, falling below that threshold enables catching and starts homing.
				float? startHomingBelowZ = _startHomingBelowZ;
				if (!startHomingBelowZ.HasValue && !(owner._nowMoveVec.z >= 0f))
				{
					_startHomingBelowZ = (owner._myTransform.localPosition.z - _startPosition.z) * 0.5f + _startPosition.z;
				}
				else
				{
					startHomingBelowZ = _startHomingBelowZ;
					float valueOrDefault;
					if (startHomingBelowZ.HasValue)
					{
						startHomingBelowZ = _startHomingBelowZ;
						if (startHomingBelowZ.HasValue && owner._myTransform.localPosition.z < (valueOrDefault = startHomingBelowZ.GetValueOrDefault()))
						{
							owner.IsAbleToGetItem = true;
							owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.ItemMoveState.Homing]);
						}
					}
				}
				break;
			}
			case DRData.EHomingType.FromTheMiddle:
			{
				if (ActivePlayer == null)
				{
					break;
				}
				bool startHoming = false;
				// A homing request from the player, or a pending one, starts homing only once the
				// item is falling.
				if (_pendingGoldMoveHoming || ActivePlayer.ChangeItemMoveHoming())
				{
					if (owner._nowMoveVec.z < 0f)
					{
						startHoming = true;
					}
				}
				else
				{
					Vector3 toPlayer = ActivePlayer.MyTransform.localPosition - owner.MyTransform.localPosition;
					// No homing while the player's z is greater than the item's.
					if (toPlayer.z > 0f)
					{
						break;
					}
					if (toPlayer.sqrMagnitude < AbsorbItemRange * owner.RefItemMaster.HomingRangeRate)
					{
						if (owner._nowMoveVec.z < 0f)
						{
							startHoming = true;
						}
						else
						{
							_pendingGoldMoveHoming = true;
						}
					}
				}
				if (startHoming)
				{
					owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.ItemMoveState.Homing]);
				}
				break;
			}
			case DRData.EHomingType.NotHoming:
				break;
			}
		}

		public override void Exit(DRItemMoveComp owner)
		{
			base.Exit(owner);
		}

		/// <summary>
		/// Runs each fixed step, scaled by the item time group. The x velocity decays by 0.99 per
		/// unit of time scale, and the z velocity gains gravity and is clamped to ±max speed: at
		/// scale 1, gravity -0.4 turns 12 into 11.6. Position is pinned to y 0 and x is kept within
		/// ±5.
		/// </summary>
		protected void VoluntarilyMove(DRItemMoveComp owner)
		{
			float timeScale = DRTime.GetTimeScale(DRTime.Group.Item);
			float stepTime = timeScale * Time.fixedDeltaTime;
			owner._nowMoveVec.x *= Mathf.Pow(0.99f, timeScale);
			owner._nowMoveVec.z += timeScale * _gravity;
			owner._nowMoveVec.z = Mathf.Clamp(owner._nowMoveVec.z, 0f - _maxSpeed, _maxSpeed);
			Vector3 moveStep = owner._nowMoveVec * stepTime;
			Vector3 nextPosition = owner._myTransform.localPosition + moveStep;
			nextPosition.y = 0f;
			nextPosition.x = Mathf.Clamp(nextPosition.x, -5f, 5f);
			owner._myTransform.localPosition = nextPosition;
			// Reaching z -16 or below ends the item.
			if (owner._myTransform.localPosition.z <= -16f)
			{
				owner.ItemCreate.UseEnd();
			}
		}
	}

	private class DRStateAuto : DRState<DRItemMoveComp>
	{
		protected DRConstant.AutoAndFeverItemState MoveState;

		public DRStateAuto()
			: base((int)DRConstant.ItemMoveState.Auto, "Auto")
		{
			
		}

		/// <summary>
		/// Auto adds no motion; the state gives the item a current state, and SettingHoming refuses
		/// to leave it.
		/// </summary>
		public override void Enter(DRItemMoveComp owner)
		{
			base.Enter(owner);
		}

		public override void Update(DRItemMoveComp owner)
		{
			base.Update(owner);
		}

		public override void Exit(DRItemMoveComp owner)
		{
			base.Exit(owner);
		}
	}

	private class DRStateFever : DRState<DRItemMoveComp>
	{
		private const float ItemFeverSpeedMax = 15f;

		private const float ItemFeverRotationMax = 360f;

		protected Vector3 DirVec;

		public DRPlayerCtrl ActivePlayer;

		protected float RandReg;

		public DRStateFever()
			: base((int)DRConstant.ItemMoveState.Fever, "Fever")
		{
			
		}

		public override void Enter(DRItemMoveComp owner)
		{
			base.Enter(owner);
			// Starts at the owner's position; if fever is already caught, the item goes straight
			// to Homing.
			if ((bool)owner.Owner)
			{
				owner.MyTransform.localPosition = owner.Owner.MyTransform.localPosition;
			}
			if (owner.PlayerManager.CatchedFever)
			{
				owner.StateMachine.ChangeState(owner.StateList[(int)DRConstant.ItemMoveState.Homing]);
				return;
			}
			// Random heading between 0.4π and 0.6π radians (72° to 108°), so the direction (cos,
			// 0, sin) always has a positive z.
			RandReg = UnityEngine.Random.Range((float)Math.PI * 2f * 0.2f, (float)Math.PI * 2f * 0.3f);
			DirVec.z = Mathf.Sin(RandReg);
			DirVec.x = Mathf.Cos(RandReg);
			DirVec = Vector3.Normalize(DirVec);
			// Chases the active player, falling back to the previous one and then to the first
			// unit.
			ActivePlayer = owner.PlayerManager.ActivePlayerCtrl ?? owner.PlayerManager.ActivePlayerCtrlPrev ?? owner.PlayerManager.RefPlayerCtrls[0];
		}

		public override void Update(DRItemMoveComp owner)
		{
			base.Update(owner);
			float stepTime = DRTime.GetTimeScale(DRTime.Group.Item) * Time.fixedDeltaTime;
			Vector3 normalized = Vector3.Normalize(ActivePlayer.MyTransform.localPosition - owner.MyTransform.localPosition);
			// One minus the cosine grows with the angle, so comparing the remaining turn with 1 -
			// cos(36 × stepTime) compares angles. At a 0.02 s step, that limit is 0.72 radians.
			float turnRemaining = Vector3.Dot(DirVec, normalized);
			Vector3 cross = Vector3.Cross(DirVec, normalized);
			turnRemaining = turnRemaining * -1f + 1f;
			float turnStepLimit = Mathf.Cos(36f * stepTime);
			turnStepLimit = turnStepLimit * -1f + 1f;
			// Snaps to face the player when close enough in angle or when the player direction has
			// z ≥ 0. Otherwise it turns 360° per second, which is 7.2° at a 0.02 s step, on the
			// side given by cross.y.
			if (0f <= normalized.z || turnRemaining <= turnStepLimit)
			{
				DirVec = normalized;
			}
			else
			{
				float turnSign = ((!(cross.y < 0f)) ? 1f : (-1f));
				DirVec = Quaternion.Euler(0f, ItemFeverRotationMax * turnSign * stepTime, 0f) * DirVec;
			}
			// Moves at 15 units per second in the item time scale.
			owner._nowMoveVec = DirVec * ItemFeverSpeedMax * stepTime;
			owner._myTransform.localPosition = owner._nowMoveVec + owner.MyTransform.localPosition;
		}

		public override void Exit(DRItemMoveComp owner)
		{
			base.Exit(owner);
		}
	}

	private class DRStateHoming : DRState<DRItemMoveComp>
	{
		private const float ACCELERATION = 1f;

		public DRPlayerCtrl TargetPlayer;

		private float _moveSpeed;

		public DRStateHoming()
			: base((int)DRConstant.ItemMoveState.Homing, "Homing")
		{
			
		}

		public override void Enter(DRItemMoveComp owner)
		{
			base.Enter(owner);
			TargetPlayer = owner.PlayerManager.ActivePlayerCtrl;
			// The starting per-step speed carries over the previous state's velocity: a speed of
			// 15 gives 0.3 per step at 0.02 s.
			_moveSpeed = Vector3.Distance(owner._nowMoveVec, Vector3.zero) * Time.fixedDeltaTime;
		}

		public override void Update(DRItemMoveComp owner)
		{
			base.Update(owner);
			// Follows the active player when it changes; with no active player, the item holds its
			// position.
			CheckChangeTarget(owner);
			if (TargetPlayer == null)
			{
				return;
			}
			float timeScale = DRTime.GetTimeScale(DRTime.Group.Item);
			float stepTime = timeScale * Time.fixedDeltaTime;
			// Paused item time freezes the item.
			if (timeScale == 0f)
			{
				return;
			}
			// Speed grows by stepTime each step and is capped at 40 per step.
			_moveSpeed += ACCELERATION * stepTime;
			_moveSpeed = Mathf.Clamp(_moveSpeed * timeScale, -40f, 40f);
			Vector3 toTarget = TargetPlayer.MyTransform.localPosition - owner._myTransform.localPosition;
			Vector3 normalized = Vector3.Normalize(toTarget);
			float sqrDistance = Vector3.SqrMagnitude(toTarget - Vector3.zero);
			// Snaps onto the player when the remaining distance is below one step, so the last
			// step lands on the player instead of passing it.
			if (sqrDistance < _moveSpeed * _moveSpeed)
			{
				owner._myTransform.localPosition = TargetPlayer.MyTransform.localPosition;
			}
			else
			{
				owner._nowMoveVec = normalized * _moveSpeed;
				owner._myTransform.localPosition = owner._nowMoveVec + owner._myTransform.localPosition;
			}
			// The end check runs after moving, including when the item has just snapped to the
			// player.
			if (owner.IsCanUseEndForHoming(owner._myTransform.localPosition))
			{
				owner.ItemCreate.UseEnd();
			}
		}

		public override void Exit(DRItemMoveComp owner)
		{
			base.Exit(owner);
		}

		private bool CheckChangeTarget(DRItemMoveComp owner)
		{
			if (TargetPlayer != owner.PlayerManager.ActivePlayerCtrl)
			{
				TargetPlayer = owner.PlayerManager.ActivePlayerCtrl;
				return true;
			}
			return false;
		}
	}
}
