/*
 * Runs one player unit in battle: it loads the unit's data, model, face icon and skill gauge,
 * drives behaviour through a stack of reusable command components, and keeps the unit's shot
 * timer. OnStartScene queues the setup, which starts coroutines that wait for the unit data and
 * the leader skills before sizing the skill gauge and the timer. Update does nothing until
 * OnGenerateFinished has stored the model. After that, each frame picks a timer state from whether
 * this unit is the manager's active player, whether it is recovering and how full its gauge is,
 * then drains or refills the timer. An emptied timer hands control back to the phase through
 * FinishActiveTimeGauge, movement and skill calls replace the current command through PushCmd, and
 * OnFinishScene empties the stack and clears what was loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DRPlayerCtrl : DRCharacterCtrlBase {
	/// <summary>
	/// Speeds handed to the move commands: the regular one drives the front, back, return and
	/// prescribed line moves, and the skill one drives the target-line moves and the return from
	/// fever.
	/// </summary>
	protected const float autoMoveSpeedRegular = 15f;
	protected const float autoMoveSpeedSkill = 15f;
	protected const float autoMoveSpeedDown = 2f;
	protected const float autoMoveLowSpeedDown = 1f;

	/// <summary>
	/// Window before the shot timer runs out in which Update fires the attack command's last-timing
	/// hook once; with 0.2 the hook fires on the first frame whose remaining time is at most 0.2
	/// seconds and still above zero.
	/// </summary>
	const float CHECK_LAST_TIMING_SEC = 0.2f;

	/// <summary>
	/// Per-frame mode of the shot timer chosen by ChangeActiveTimerState: Consume drains it for the
	/// active player, Recover and SmallRecover refill it, and Pending has no case in
	/// CalculationActiveTime, so it leaves the timer as it is.
	/// </summary>
	public enum EActiveTimerState {
		Pending,
		Consume,
		Recover,
		SmallRecover,
	}

	/// <summary>
	/// Progress marks a timer that ran out and is refilling at the recover speed; VacateActiveGauge
	/// and ResumeActiveGauge can set it, and ResetActiveGauge puts it back to Stop.
	/// </summary>
	public enum EActiveTimerRecoverState {
		Stop,
		Progress,
	}


	public GameObject RefPlayerObj;
	public GameObject RefFaceObj;
	[SerializeField]
	UITexture RefFaceTexture;
	public GameObject RefPlayerUnitButtonObj;
	public GameObject RefFeverAuraObj;
	public GameObject RefSkillActiveEffectObj;
	public GameObject RefShadowObj;
	
	[SerializeField]
	protected GameObject RefPlayerManagerObj;
	[SerializeField]
	protected GameObject RefSkillObj;
	public DRPlayerLevelLabelCtrl RefLevelLabelCtrl;
	public UISlider RefActiveTimerSlider;
	[SerializeField] protected DRPlayerCmdBase CmdIdle;
	[SerializeField] protected DRPlayerCmdBase CmdMove;
	[SerializeField] protected DRPlayerCmdBase CmdMoveRotate;
	[SerializeField] protected DRPlayerCmdBase CmdActivePhaseAttack;
	[SerializeField] protected DRPlayerCmdBase CmdFinishedActive;
	[SerializeField] protected DRPlayerCmdBase CmdNextWaveMove;
	[SerializeField] protected DRPlayerCmdBase CmdSkillTriggerMove;
	[SerializeField] protected DRPlayerCmdBase CmdFeverAttackMove;
	[SerializeField] protected DRPlayerCmdBase CmdDeadLineMove;
	[SerializeField] protected DRPlayerCmdBase CmdQuestEndMove;
	[SerializeField] protected DRPlayerCmdBase CmdDead;


	/// <summary>
	/// Type of the command last started by PushCmd; IsIdle, IsCanCalcActiveTime, ResetActiveGauge
	/// and the combo shot wait all read it.
	/// </summary>
	protected DRConstant.PlayerCmdType NowCmdType;

	TweenColor FaceIconTweenColor;
	TweenScale FaceIconTweenScale;

	/// <summary>
	/// Cached attack command, set by PushCmd only while ActivePhaseAttack is current and null
	/// otherwise, so shot, stun and last-timing calls do nothing outside that command.
	/// </summary>
	DRPlayerActivePhaseAttackCmd PlayerActivePhaseAttackCmd;

	GameObject UIActiveSlider;
	TweenAlpha UIActiveTimeAlpha;

	/// <summary>
	/// Skill start component created by StartPlayerSkill or StartBattleItemSkill;
	/// ChangeActiveTimerMax reads its critical flag and OnFinishScene destroys it.
	/// </summary>
	private DRPlayerSkillStart _nowSkill;

	Transform ButtonTrans;

	public DRLeaderSkillSingleEffect ReceivedLeaderSkillEffect;
	public DREquipmentSkillSingleEffect ReceivedEquipmentSkillEffect;
	public DRSkillSingleEffect ReceivedSkillEffect;

	/// <summary>
	/// IsLeader and IsHelper are set by InitUnitData from the index in the object name.
	/// </summary>
	public bool IsLeader { get; private set; }

	public bool IsHelper { get; private set; }

	public float StartPosX { get; protected set; }

    public int NowSortOrder { get; set; }

	public DRData.DRDataPlayerUnitInstance UnitData { get; protected set; }
	public DRData.DRDataActiveSkillPlayer SkillData { get; protected set; }
	public DRPlayerSkillGuage PlayerSkillGuage { get; protected set; }
    float _nowSpValue;
	/// <summary>
	/// Skill points of this unit; the setter turns any negative value into 0, so taking 20 from 15
	/// leaves 0 rather than -5.
	/// </summary>
	public float NowSPValue {
		get { return _nowSpValue; }
		set { _nowSpValue = (value < 0f ? 0f : value); }
	}
	public bool IsShotChange { get; set; }
	public bool IsShotConversion { get; set; }
	public bool IsFlyingAttack { get; set; }
	public bool IsKorin { get; set; }
	/// <summary>
	/// Copied from the skill start object in StartPlayerSkill; CurrentActiveSkill uses it to choose
	/// the super action.
	/// </summary>
	public bool IsCritical { get; private set; }
	public float StunDuration { get; set; }
	public bool IsSkillTriggerMoveEnd { get; set; }
	/// <summary>
	/// Guards the last-timing hook in Update so it fires once per turn; OnActiveStarted clears it
	/// again.
	/// </summary>
	bool _checkedLastTiming = false;

	public DRPlayerActionSelect RefActSelect { get; protected set; }
	public DRData.DRDataGunSet ChangeGunSetData { get; protected set; }
	public List<DRData.DRDataGun> ChangeGunDataList { get; protected set; }
	public bool IsFeverMoveHeadUnit { get; set; }
	public bool IsFeverAttack { get; set; }
	public bool IsFeverFinishedReturnToPosition { get; set; }
	public bool IsFirstShotEnd { get; set; }
	public GameObject Model { get; protected set; }
	public bool IsWhileDispSelectableEffect { get; protected set; }

	/// <summary>
	/// true: 射撃タイマーのゼロ消費を無視する.
	/// </summary>
	public bool IgnoreShotActive { get; set; }
	/// <summary>
	/// IgnoreShotActiveを有効にしてからの経過時間.
	/// </summary>
	public float IgnoreShotElapsedTime { get; set; }
	public GameObject ShadowObject {
		get
		{
			return RefShadowObj;
		}
	}

	public bool IsLoadedModel { get; set; }
	public bool IsLoadedSummonPrefab { get; set; }
	/// <summary>
	/// Handle of the running fall coroutine, kept so ResetPlayerRotationAndShadow can stop it part
	/// way.
	/// </summary>
	Coroutine fallForwardActionCoroutine;

	public Stack<List<DRData.DRDataGunSet>> NowGunSetLists { get; set; }
	public bool IsCollision { get; set; }
	public bool IsSetNewUnitData { get; private set; }

	public Transform PlayerObjTrans { get; private set; }
	public Transform FaceObjTrans { get; private set; }

	public Vector3 CollisionPosition { get; protected set; }

	// スキル発動中はスキルの詳細を見られるようにするためWindowにアクセス出来るようにする.
	public DRPlayerSkillWindow PlayerSkillWindow { get; private set; }

	public bool IsFieldShot { get; set; }
	public bool IsTapShot { get; set; }

	// 協力カム発射中フラグ.
	public bool IsUnison { get; set; }
	// 協力カム相棒.
	public bool IsUnisonMember { get; set; }
	// 協力カムの計算用パラメータ.
	public DRData.DRDataActiveSkillActionPlayerUnison.STUnitSettigs UnisonSettigs { get; set; }

	// サポートスキル.
	public DRSupportSkillController SupportSkillCtrl { get; private set; }

	DRPlayerShadow _shadowComponent;

	// スキルのリセットフラグ. 一回でもSP減らす処置がされたらtrueになり、trueの場合は回復をやめる
	public bool SpResetFlag { get; set; }

	// タイマー関連.
	float _activeTimeGauge;
	/// <summary>
	/// _activeTimeRemaining counts the seconds left, _activeTimeMax is the length of the current
	/// turn, and _activeTimeGauge is their ratio in 0..1 as shown on the slider; the three cached
	/// maxima are computed once in InitializeActiveTimer for normal shots, shot change and critical
	/// shot change.
	/// </summary>
	EActiveTimerState _activeTimerState;
	EActiveTimerRecoverState _activeTimeRecoverState;
	float _activeTimeRemaining;
	float _activeTimeMax;
	float _usualActiveTimeMax;
	float _shotChangeActiveTimeMax;
	float _criticalShotChangeActiveTimeMax;
	/// <summary>
	/// Refill rates in seconds of timer per second of Other-group time;
	/// InitializeRecoverActiveTimeSpeed and ChangeRecoverActiveTimeSpeed set the recover speed, and
	/// InitializeActiveTimer sets the small recover speed to 0.
	/// </summary>
	float _recoverActiveTimeSpeed;
	float _smallRecoverActiveTimeSpeed;
	/// <summary>
	/// A negative value means nothing is saved: InitializeActiveTimer and
	/// ResetActiveTimeFromChangeShot store -1, and ResetActiveTimeFromChangeShot returns at once
	/// when it finds it.
	/// </summary>
	float _memActiveTimeRemaining;							// シュット時間変化の際に現在の値を保存する.
	public float ActiveTimeGauge { get { return _activeTimeGauge; } }
	/// <summary>
	/// Seconds already used of the current turn, e.g. 1.5 with a 6 second maximum and 4.5
	/// remaining.
	/// </summary>
	public float LeftActiveTime {
		get { return _activeTimeMax - _activeTimeRemaining; }
	}
	public EActiveTimerRecoverState ActiveTimeRecoverState { get { return _activeTimeRecoverState; } }
	public float UsualActiveTimeMax { get { return _usualActiveTimeMax; } }
	/// <summary>
	/// Returns the seconds remaining on the timer, which Update compares with
	/// CHECK_LAST_TIMING_SEC.
	/// </summary>
	public float SyncTime { get { return _activeTimeRemaining; } }
	/// <summary>
	/// The timer drains only while all three hold: the unit has reached the forward Z line, the
	/// attack command allows shooting, and that command is the current one.
	/// </summary>
	public bool IsCanCalcActiveTime { get { return IsArivedForwerdZPos && GetCanUseShot() && NowCmdType == DRConstant.PlayerCmdType.ActivePhaseAttack; } }
	public bool IsArivedForwerdZPos { get; set; }

	public bool IsIdle {
		get { return NowCmdType == DRConstant.PlayerCmdType.Idle; }
	}
	/// <summary>
	/// HPが0以下.
	/// </summary>
	public bool IsDying {
		// Reads the HP kept by the player manager singleton, so every unit reports the same value.
		get { return DRPlayerManager.Inst.PlayerHP <= 0; }
	}

    DRBindAbilityCtrl BindAbilityCtrl;

    /// <summary>
    /// 必殺ゲージ
    /// </summary>
    /// <returns>The use skill gauge required.</returns>
    public int UseSkillGaugeRequired {
        // Skill points needed to fire: the skill's base requirement, less one per skill level
        // above 1, less the received effect's reduction; base 20, level 3 and reduction 2 give 20
        // - 2 - 2 = 16.
        get {
            // 必殺ゲージ減少.
            int Extension = ReceivedSkillEffect.SkillRequireReduction;
            return SkillData.GaugeRequired.Value - (UnitData.SkillLevel - 1) - Extension;
        }
    }

	public float FeverCollisionRadius { get; set; }
	public bool IsLying { get; set; }

	/// <summary>
	/// Bind time lives in BindAbilityCtrl, which is created at the end of the OnStartScene setup;
	/// IsBound is true while more than 0 seconds remain.
	/// </summary>
	public float BindRemainingTime {
		get { return BindAbilityCtrl.Time; }
		set { BindAbilityCtrl.Time = value; }
	}

	public float BindMaxTime {
        get { return BindAbilityCtrl.MaxTime; }
        set { BindAbilityCtrl.MaxTime = value; }
    }

	public bool IsBound { get { return 0f < BindRemainingTime; } }

	/// <summary>
	/// Model scale applied to titan units during active turns, skills and fever. The setup replaces
	/// it from BattleParameters, and ReturnToBasePos sets the model back to scale 1.
	/// </summary>
	float _titanUnitSize = 1.0f;

	//=================================================================================

	class FallForwardAction
	{
		/// <summary>
		/// Lying-down animation run as a coroutine by FallForward; time counts seconds since the
		/// start, across both loops.
		/// </summary>
		GameObject model;
		GameObject shadow;
		float time;

		public FallForwardAction(GameObject model, GameObject shadow)
		{
			this.model = model;
			this.shadow = shadow;
			time = 0;
		}

		public IEnumerator Start()
		{
			// Both loops turn the model about local X at 180 * 0.25 = 45 degrees per second.
			var initialAngleX = DRConstant.InitialPlayerRotation.eulerAngles.x;

			// For the first 0.3 seconds the model tips the other way, floored at 13.5 degrees (45
			// * 0.3) below its starting X angle.
			while (time < 0.3f)
			{
				var diff = 180 * 0.25f * Time.deltaTime;
				var newAngle = Mathf.Max(initialAngleX - 180 * 0.25f * 0.3f, model.transform.localEulerAngles.x - diff);
				model.transform.localEulerAngles = new Vector3(newAngle, 0, 0);
				time += Time.deltaTime;
				yield return null;
			}

			// Until 1 second has passed in all, it tips forward, capped at 90 degrees.
			while (time < 1.0f)
			{
				var diff = 180 * 0.25f * Time.deltaTime;
				var newAngle = Mathf.Min(90, model.transform.localEulerAngles.x + diff);
				model.transform.localEulerAngles = new Vector3(newAngle, 0, 0);
				time += Time.deltaTime;
				yield return null;
			}

			// Pins the final pose at exactly 90 degrees and moves and reshapes the shadow;
			// ResetPlayerRotationAndShadow restores the standing values.
			model.transform.localEulerAngles = new Vector3(90, 0, 0);
			shadow.transform.localPosition = new Vector3(0.1f, -1, 0.6f);
			shadow.transform.localScale = new Vector3(0.5f, 0.8f, 1f);
			time = 0;
		}
	}

	//=================================================================================

	protected override void OnStartScene() {
		base.OnStartScene();

		// The load flags stay false until LoadCharacter's model and any summon prefabs report
		// back.
		IsLoadedModel = false;
		IsLoadedSummonPrefab = false;

		ModelTrans = null;

		// Transforms and the skill window are looked up only when still null, so they carry over
		// to later scenes.
		if (PlayerObjTrans == null) {
			PlayerObjTrans = RefPlayerObj.transform;
		}

		if (FaceObjTrans == null) {
			FaceObjTrans = RefFaceObj.transform;
		}

		if (ButtonTrans == null) {
			ButtonTrans = RefPlayerUnitButtonObj.transform;
		}

		if (PlayerSkillWindow == null) {
			PlayerSkillWindow = RefSkillObj.GetComponent<DRPlayerSkillWindow>();
		}

		SpResetFlag = false;

		// The setup inside this action depends on InitUnitData having filled UnitData first,
		// because SkillData, the face texture and both coroutines read it.
		DRMultiThreadUtility.AddAction(delegate () {
			Manager = RefPlayerManagerObj.GetComponent<DRPlayerManager>();

			CmdList = new Stack<DRCharacterCmdBase>();

			_titanUnitSize = DRData.DRDataManager.Instance.ParameterManager.BattleParameters.TitanUnitSize;

			InitUnitData();
			
			// ユニットの顔
			DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFace, UnitData, RefFaceTexture, null, false);
			RefFaceTexture.enabled = false;		// キャッシュ対策
			RefFaceTexture.enabled = true;

			SupportSkillCtrl = new DRSupportSkillController(this);
			SkillData = UnitData.ActiveSkill;
			NowSPValue = 0f;
			PlayerSkillGuage = RefFaceObj.GetComponent<DRPlayerSkillGuage>();
			FaceIconTweenScale = RefFaceObj.GetComponentInChildren<TweenScale>();
			FaceIconTweenColor = RefFaceObj.GetComponentInChildren<TweenColor>();

			// InitSp waits for IsSetNewUnitData and for the leader skills before it sizes the
			// skill gauge.
			StartCoroutine(InitSp());

			StartPosX = PlayerObjTrans.localPosition.x;
			RefActSelect = RefPlayerUnitButtonObj.GetComponent<DRPlayerActionSelect>();
			RefActSelect.Enabled = false;

			IsCollision = (false);
			IsFieldShot = (false);
			StunDuration = 0f;
			IsSkillTriggerMoveEnd = false;

			ChangeGunSetData = null;
			ChangeGunDataList = new List<DRData.DRDataGun>();

			IsFeverFinishedReturnToPosition = (false);

			IsFirstShotEnd = false;

			// The saved layout is a bool string. True selects the horizontal gauge, false selects
			// the side gauge, and with no saved key the horizontal gauge is used.
			if (DRPlayerPrefs.HasKey(DRCommonUIUtility.ShotTimerTypeSaveKey)) {
				bool isHorizontal = bool.Parse(DRPlayerPrefs.GetString(DRCommonUIUtility.ShotTimerTypeSaveKey));
				DRConstant.ImproveSideActiveGauge = !isHorizontal;
				DRConstant.ImproveSideActiveGaugeHorizontal = isHorizontal;
			} else {
				DRConstant.ImproveSideActiveGauge = false;
				DRConstant.ImproveSideActiveGaugeHorizontal = true;
			}

			// InitializeActiveTimer computes the timer maxima now, and the recover speed and first
			// full gauge once the leader skills are ready.
			StartCoroutine(InitializeActiveTimer());

			UIActiveTimeAlpha = RefActiveTimerSlider.GetComponentInChildren<TweenAlpha>();

			// 座標の初期化.
			Vector3 initPos = MyTransform.localPosition;
			// Units start at Z -16, the point AdvMoveStartPoint walks them from.
			initPos.z = -16f;
			MyTransform.localPosition = initPos;
			MyTransform.localRotation = Quaternion.identity;

			// キャラロード.
			LoadCharacter();

			// Starts out assuming no summon is needed; it drops to false while a summon prefab
			// requested below loads, and the load callback sets it back to true.
			IsLoadedSummonPrefab = true;

			if (UnitData.ActiveSkill != null) {
				if (UnitData.ActiveSkill.Type == DRData.EPlayerSkillType.Damage) {
					DRData.DRDataActiveSkillActionPlayerDamage damageData = (DRData.DRDataActiveSkillActionPlayerDamage)UnitData.ActiveSkill.Action;
					if (damageData.IsSummon) {
						IsLoadedSummonPrefab = false;
						// Summon prefabs are requested by their ID padded to four digits, e.g. 12
						// becomes 0012.
						DRAssetBundlePrefabStockManager.Inst.AddSummonPrefab(new System.Text.StringBuilder(damageData.SummonID.Value.ToString("D4")), delegate () {
							IsLoadedSummonPrefab = true;
						});
					}
				}
				else if (UnitData.ActiveSkill.Type == DRData.EPlayerSkillType.Random) {
					// For a random skill, every damage-type normal candidate that summons is
					// preloaded, so the prefab is ready whichever candidate is picked later.
					DRData.DRDataActiveSkillActionPlayerRandom randomAction = DRData.DRDataManager.Instance.SkillManager.GetPlayerActiveSkillAction(UnitData.ActiveSkill.ID) as DRData.DRDataActiveSkillActionPlayerRandom;
					List<DRData.DRDataActiveSkillPlayer> normalSkills = randomAction.GetNormalSkills();
					foreach (var skillData in normalSkills)
					{
						if (skillData.Type == DRData.EPlayerSkillType.Damage)
						{
							DRData.DRDataActiveSkillActionPlayerDamage damageData = (DRData.DRDataActiveSkillActionPlayerDamage)skillData.Action;
							if (damageData.IsSummon) {
								IsLoadedSummonPrefab = false;
								DRAssetBundlePrefabStockManager.Inst.AddSummonPrefab(new System.Text.StringBuilder(damageData.SummonID.Value.ToString("D4")), delegate () {
									IsLoadedSummonPrefab = true;
								});
							}
						}
					}
				}
			}

			RefFeverAuraObj.SetActive(false);

			PlayerActivePhaseAttackCmd = null;
			RefLevelLabelCtrl.InitializeLevelLabel(NowSortOrder);
			IsLying = false;
			// Bind handling is created last and takes this unit's sort order.
			BindAbilityCtrl = new DRBindAbilityCtrl(NowSortOrder, this);
		}, true);
	}

	protected override void OnFinishScene() {
		base.OnFinishScene();

		ModelTrans = null;

		// PushCmd(Idle) pops the current command and starts Idle, then the loop pops everything,
		// so the next scene begins with an empty stack.
		PushCmd(DRConstant.PlayerCmdType.Idle);
		if (CmdList != null) {
			while (CmdList.Count > 0) {
				PopCmd();
			}
		}

		// Puts the unit back on its slot X at the Z -16 start line and re-parents the shadow under
		// this object.
		MyTransform.localPosition = new Vector3(DRConstant.PlayerUnitPosX[NowSortOrder], MyTransform.localPosition.y, -16f);
		RefShadowObj.transform.parent = MyTransform;

		// Stops every coroutine this component started, including InitSp, the timer setup, combo
		// shots and the fall.
		StopAllCoroutines();

		Destroy(Model);
		Model = null;

		FaceIconTweenColor.ResetToBeginning();
		FaceIconTweenColor.value = FaceIconTweenColor.from;

		if (_nowSkill != null) {
			Destroy(_nowSkill);
			_nowSkill = null;
		}

		if (SupportSkillCtrl != null) {
			SupportSkillCtrl.Dispose();
			SupportSkillCtrl = null;
		}

		// Clears the load and data flags so Update and InitSp wait again on the next OnStartScene.
		NowSPValue = 0f;
		IsLoadedModel = false;
		IsLoadedSummonPrefab = false;
		IsSetNewUnitData = false;
		IsCollision = false;
		CachedSharedMaterials.Clear();
		BindAbilityCtrl.Suspend();
	}

	protected override void Update() {
		base.Update();

		// Nothing below runs until OnGenerateFinished has stored the model.
		if (Model == null) {
			return;
		}

		UpdateActiveTimer();

		// An empty command stack falls back to Idle so the unit is not left without a command.
		if (CmdList != null && CmdList.Count <= 0) {
			PushCmd(DRConstant.PlayerCmdType.Idle);
		}

		UpdateAuraEffect();

		// Every frame the unit button is pinned to the X of this slot's face icon.
		Vector3 buttonPos = ButtonTrans.localPosition;
		buttonPos.x = DRConstant.PlayerFaceIconPosX[NowSortOrder];
		ButtonTrans.localPosition = buttonPos;

		// Animation speed follows the PlayerUnit time-group scale.
		AnimCtrl.PlaySpeedScale = DRTime.GetTimeScale(DRTime.Group.PlayerUnit);

		// If no attack command is cached, the hook is skipped but the flag is still set, so there
		// is no second try this turn.
		if (SyncTime <= CHECK_LAST_TIMING_SEC && SyncTime > 0f && !_checkedLastTiming) {
			if (PlayerActivePhaseAttackCmd != null) {
				PlayerActivePhaseAttackCmd.KickLastTiming();
			}
			_checkedLastTiming = true;
		}
	}

	/// <summary>
	/// Re-arms the last-timing hook in Update for a new turn.
	/// </summary>
	public void OnActiveStarted()
	{
		_checkedLastTiming = false;
	}

	/// <summary>
	/// 外部コール用関数.
	/// </summary>
	public void OnIntervalStarted()
    {
        // ウェイズ状態に移行.
        FinishActiveTimerWhenActivePhase();
    }

	/// <summary>
	/// 外部コール用関数.
	/// </summary>
	public void OnWaitStarted()
	{
		// ウェイズ状態に移行.
		FinishActiveTimerWhenActivePhase();
	}

	/// <summary>
	/// 外部コール用関数.
	/// </summary>
	public void OnFeverModeStarted()
	{
		// Titan units grow to their battle size when fever starts.
		SetUnitSizeIfTitan(_titanUnitSize);

		// ウェイズ状態に移行.
		FinishActiveTimerWhenActivePhase();
    }

	/// <summary>
	/// 外部コール用関数.
	/// </summary>
	public void OnContinueStarted()
    {
        // ウェイズ状態に移行.
        FinishActiveTimerWhenActivePhase();
    }

	/// <summary>
	/// 外部コール用関数.
	/// </summary>
	public void OnTutorialContinueStarted() {
		// ウェイズ状態に移行.
		FinishActiveTimerWhenActivePhase();
	}

	/// <summary>
	/// 外部コール用関数.
	/// </summary>
	public void OnNextWaveStarted()
	{
		// ウェイズ状態に移行.
		FinishActiveTimerWhenActivePhase();
	}

	/// <summary>
	/// 外部コール用関数.
	/// </summary>
	public void OnDeadlineStarted()
	{
		// 初期位置に戻る.
		ReturnToBasePos(DRConstant.UnitMoveLineType.Prescribed);
		// ウェイズ状態に移行.
		FinishActiveTimerWhenActivePhase();
	}

	/// <summary>
	/// 外部コール用関数.
	/// </summary>
	public void OnDeadlineFinished()
	{
		// 規定線に戻る.
		GoToPrescribedLine();
	}

	protected void OnGenerateFinished(GameObject playerModelObj)
	{
		// Storing the model here is what lets Update start running; IsLoadedModel and the phase
		// load value are set at the end.
		Model = playerModelObj;
		ModelTrans = Model.transform;

		ModelTrans.localPosition = Vector3.zero;

		ModelTrans.localRotation = DRConstant.InitialPlayerRotation;

        // プレイヤー自身の半径も動的に変化させる
        SphereRadius = UnitData.IsTitan ? DRData.DRDataManager.Instance.ParameterManager.BattleParameters.TitanCollisionRadius : DRData.DRDataManager.Instance.ParameterManager.BattleParameters.PlayerCollisionRadius;
        // Fever targeting uses four times the body radius, e.g. 0.5 gives 2.
        FeverCollisionRadius = SphereRadius * 4f; // 当たり判定が球のキャラクターに標的されなくなったので調整

		// アニメーション設定
		AnimCtrl = new DRCharacterAnimationCtrl();
		AnimCtrl.Init(this);

		// キャラクター色設定.
		InitRenderer(gameObject.GetComponent<DRCustomCharacterLoader>().Character);

		// 影を追加する.
		RefShadowObj.SetActive(true);
		_shadowComponent = RefShadowObj.GetComponent<DRPlayerShadow>();		// プレハブに直接ShadowCreatorを付けているので無い場合は動的に作る.
		if (_shadowComponent == null) {
			_shadowComponent = RefShadowObj.AddComponent<DRPlayerShadow>();
		}
		_shadowComponent.Initialize(this);

		FacialAnimCtrl = new DRFacialAnimationCtrl();
		FacialAnimCtrl.Init(playerModelObj.GetComponentInChildren<DRFacialAnimation>(), DRTime.Group.PlayerUnit);

		var customInfo = base.GetComponent<DRCustomCharacterLoader>().CharacterInfo;
		ShotWeaponType = customInfo.ShotWeaponType;
		AttackWeaponType = customInfo.AttackWeaponType;

		IsLoadedModel = true;

		// Reports one unit of load progress to the phase manager.
		DRPhaseManager.Inst.AddLoadedValue (1f);
	}

	/// <summary>
	/// バトル開始時の移動.
	/// </summary>
	public void AdvMoveStartPoint(float Speed, System.Action callWhenFinished = null)
	{
		// Walks from Z -16 to -9 on the current X at the given speed; the start Z is forced to -16
		// whatever the current position is.
		var Cmd = PushCmd(DRConstant.PlayerCmdType.Move) as DRPlayerMoveCmd;
		Vector3 nowPos = MyTransform.localPosition;
		// 引数のSpeedで移動速度を変えられるように.
		nowPos.z = -16f;
		var goalPos = new Vector3(nowPos.x, nowPos.y, -9f);
		Cmd.Init(Speed, nowPos, goalPos, callWhenFinished);
	}
	/// <summary>
	/// バトル永の開始時プレイヤー移動が終了した際
	/// </summary>
	public void OnFinishedBattleStartPlayersAdvMove()
	{
		// Ends the start move. Only the unit object named Player00 forwards the event, so the
		// manager receives it once rather than once per unit.
		PopCmd ();
		if (RefPlayerObj.name == "Player00") {
			// クエスト開始以外でProgresssTimer_Showが呼ばれることを防ぐ
			var plMgr = this.Manager as DRPlayerManager;
			plMgr.OnFinishedBattleStartPlayersAdvMove ();
        }
	}
	/// <summary>
	/// NextWave時のプレイヤー行動.
	/// </summary>
	public void NextWavePlayerAdvMoveEndPoint(bool isUseMoveWaveVoice)
	{
		// Moves forward to Z 15 at speed 7 for the next wave, optionally with the wave voice.
		var Cmd = PushCmd (DRConstant.PlayerCmdType.NextWaveMove) as DRPlayerNextWaveMoveCmd;
		Vector3 nowPos = PlayerObjTrans.localPosition;
		var goalPos = new Vector3(nowPos.x, nowPos.y, 15f);
		Cmd.Init(7f, nowPos, goalPos, null, isUseMoveWaveVoice);
	}

	public void OnFinishedGoReturn()
	{

	}

	public void OnDeadlineDamageStart()
	{
		StartCoroutine(DeadlineDamageExecute());
	}

	IEnumerator DeadlineDamageExecute()
	{
		// Runs the deadline move and waits frame by frame while that command is still on top of
		// the stack, then pops and returns to Idle.
		PushCmd(DRConstant.PlayerCmdType.DeadLineMove);

		while (true) {
			if (CmdList.Count > 0
				&& CmdList.Peek() as DRPlayerDeadLineMoveCmd != null) {
				yield return 0;
			} else {
				break;
			}
		}

		PopCmd();
		PushCmd(DRConstant.PlayerCmdType.Idle);
	}

	public void OnPlayerActivePhaseShotChangeStart(GameObject playerObj)
	{
		// Starts a shot-change turn. The remaining time is saved so ResetActiveTimeFromChangeShot
		// can restore it, and the gauge is refilled for a shot change. ChangeActiveTimerMax then
		// picks the final maximum (critical, dynamic or leader-reduced), and the remaining time is
		// recomputed from the full gauge so it matches that maximum.
		SaveNowActiveTime();
		ResetActiveGauge(true);

		ChangeActiveTimerMax(true);
		ConvertActiveGageToTimeRemaining();

		if (NowCmdType != DRConstant.PlayerCmdType.ActivePhaseAttack) {
			// タイマーゼロ消費扱い状態へ移行.
			PushCmd(DRConstant.PlayerCmdType.ActivePhaseAttack);
		}
        // 射撃を使用できるようにする.
        SetCanUseShot(true);
    }

	/// <summary>
	/// 射撃の使用をセットし、アクティブタイムの減少をできるようにする.
	/// </summary>
	/// <param name="canUseShot"></param>
	public void SetCanUseShot(bool canUseShot) {
		// Takes effect only while the attack command is current; otherwise the call is dropped.
		if (PlayerActivePhaseAttackCmd != null) {
			PlayerActivePhaseAttackCmd.CanUseShot = canUseShot;
		}
	}

	/// <summary>
	/// 射撃を使用しているかどうか.
	/// </summary>
	/// <returns></returns>
	public bool GetCanUseShot()
	{
		// An empty stack, or any command other than attack, reads as unable to shoot.
		if (CmdList.Count <= 0) {
			return false;
		}

		bool res = false;
		if (PlayerActivePhaseAttackCmd != null) {
			res = PlayerActivePhaseAttackCmd.CanUseShot;
		}
		return res;
	}

	public void Stun(float stunDuration)
	{
		// A unit whose gauge is already empty is not stunned.
		if (ActiveTimeGauge <= 0.0f)
			return;
		
		// The attack command's IsStunned flag carries the stun, and it is set only while that
		// command is current; StunDuration is stored either way.
		StunDuration = stunDuration;

		// 気絶状態にセット.
		if (PlayerActivePhaseAttackCmd != null) {
			PlayerActivePhaseAttackCmd.IsStunned = true;
		}
        // 泣き顔.
        FacialAnimCtrl.PlayHighPriorityAnim(DRConstant.FacialAnimType.Cry, 0.3f);

    }
	/// <summary>
	/// スタンしているかどうか.
	/// </summary>
	/// <returns></returns>
	public bool GetIsStunned()
	{
		if (PlayerActivePhaseAttackCmd != null) {
			return PlayerActivePhaseAttackCmd.IsStunned;
		}
		return false;
	}

	public void Init(DRPlayerManager manager)
	{
		Manager = manager;
	}

	// プレイヤーのユニットかどうか.
	public override bool IsPlayer()
	{
		return true;
	}

	/// <summary>
	/// ユニットを最前線に移動.
	/// </summary>
	public void MoveToFrontline(string callWhenFinished = "")
	{
		// Moves along Z to the forward line at this slot's X, and the face icon colour fades in as
		// the finish callback.
		var Cmd = PushCmd(DRConstant.PlayerCmdType.Move) as DRPlayerMoveCmd;
		Vector3 currentPos = PlayerObjTrans.localPosition;
		var goalPos = new Vector3(DRConstant.PlayerUnitPosX[NowSortOrder], currentPos.y, DRConstant.PlayerForwerdZPos);
		Cmd.Init(autoMoveSpeedRegular, currentPos, goalPos, FadeInFaceIconColor);
	}

	/// <summary>
	/// ユニットを最後方に移動.
	/// </summary>
	public void MoveToBackline(System.Action callWhenFinished = null)
	{
		// Moves to the rear line at this slot's X and passes the caller's callback on to the move
		// command.
		var cmd = PushCmd(DRConstant.PlayerCmdType.Move) as DRPlayerMoveCmd;
		Vector3 currentPos = PlayerObjTrans.localPosition;
		var goalPos = new Vector3(DRConstant.PlayerUnitPosX[NowSortOrder], currentPos.y, DRConstant.PlayerRearZPos);
		cmd.Init(autoMoveSpeedRegular, currentPos, goalPos, callWhenFinished);
	}

	public void DragMoveByWaitPhase()
	{
		if (NowCmdType != DRConstant.PlayerCmdType.ActivePhaseAttack) {
			// タイマーゼロ消費扱い状態へ移行.
			PushCmd(DRConstant.PlayerCmdType.ActivePhaseAttack);
		}
	}

	public void FeverAttackMove()
	{
		PushCmd(DRConstant.PlayerCmdType.FeverAttackMove);
	}

	public void ReturnToBasePos(DRConstant.UnitMoveLineType targetLine = DRConstant.UnitMoveLineType.Null)
	{
		// Titan units shrink back to scale 1 before walking back.
		SetUnitSizeIfTitan(1f);

		var cmd = PushCmd(DRConstant.PlayerCmdType.FinishedActive) as DRPlayerFinishedActiveCmd;
		var currentPos = PlayerObjTrans.localPosition;

		// With the default Null line no case matches and destZ stays 0.
		float destZ = 0f;
		switch(targetLine)
		{
			case DRConstant.UnitMoveLineType.Prescribed:
				destZ = GetBackTargetPosZ();
				break;
			case DRConstant.UnitMoveLineType.Foreground:
				destZ = DRConstant.PlayerForwerdZPos;
				break;
			case DRConstant.UnitMoveLineType.Back:
				destZ = DRConstant.PlayerRearZPos;
				break;
		}

        // タイトル戻りの際にまれに初期位置に戻らずにいるユニットがいる不具合を修正.
        var goalPos = new Vector3(DRConstant.PlayerUnitPosX[NowSortOrder], currentPos.y, destZ);

		var moveSpeed = 15f;
		var shoudUpdateZ = true;
		// A lying unit slides back slowly and passes false for the Z update: speed 2 for sort
		// orders 0 and 5, and 1 for the others.
		if (IsLying)
		{
			if (NowSortOrder != 0 &&
				NowSortOrder != 5)
			{
				moveSpeed = 1f;
			} else {
				moveSpeed = 2f;
			}
			shoudUpdateZ = false;
		}

		cmd.UnitInit(moveSpeed, currentPos, goalPos, shoudUpdateZ);

		// オーラを消す
		FaceIconScaleDown();

		// ウェイの移動が始まったらバインド消す
		BindAbilityCtrl.Suspend();
	}

	public void GoReturnByActivePhase()
	{
		// Returns to the X recorded in StartPosX, on the rear line; RefreshStartPosX updates that
		// X.
		var nowPos = PlayerObjTrans.localPosition;
		var Cmd = PushCmd(DRConstant.PlayerCmdType.Move) as DRPlayerMoveCmd;
		var currentPos = nowPos;
		var goalPos = new Vector3(StartPosX, nowPos.y, GetBackTargetPosZ());
		Cmd.Init(autoMoveSpeedRegular, currentPos, goalPos, OnFinishedGoReturn);
	}

	public void ActivePhaseActivePlayerStartInit()
	{
		// Titans grow to battle size, and the face icon moves to Z -15 and scales up;
		// ActivePhaseActivePlayerEnd moves it to Z 15 and scales it down.
		SetUnitSizeIfTitan(_titanUnitSize);
		FaceIconZMove(-15f);
		FaceIconScaleUp();
	}

	public void ActivePhaseNonActivePlayerStartInit()
	{
	}

	public void ActivePhaseActivePlayerEnd()
	{
		FaceIconZMove(15f);
		FaceIconScaleDown();
	}

	public void ActivePhaseNonActivePlayerEnd()
	{
		FadeInFaceIconColor();
	}

	public void RefreshStartPosX()
	{
		StartPosX = PlayerObjTrans.localPosition.x;
	}

	public void FadeInFaceIconColor()
	{
			// The NGUI Play(false) runs the tween backward toward its from colour and Play(true)
			// runs it forward; the scale tweens below follow the same rule.
			FaceIconTweenColor.Play (false);
	}
	public void FadeOutFaceIconColor()
	{
			FaceIconTweenColor.Play (true);
	}

	public void FaceIconZMove(float zPos)
	{
			Vector3 pos = FaceObjTrans.localPosition;
			pos.z = zPos;

			FaceObjTrans.localPosition = pos;
	}

	public void FaceIconScaleUp()
	{
			FaceIconTweenScale.Play (true);
	}
	public void FaceIconScaleDown()
	{
			FaceIconTweenScale.Play (false);
	}

	/// <summary>
	/// スキル発動ウィンドウ.
	/// </summary>
	public void PlayerSkillWindowOpen()
	{
		DRPlayerManager.Inst.SwitchBlackOutCurtain(false);
		RefSkillObj.SetActive(true);
		PlayerSkillWindow.Init(RefPlayerObj, this);
	}

	/// <summary>
	/// スキル発動ウィンドウ(バトルアイテム用).
	/// </summary>
	public void BattleItemSkillWindowOpen(DRBattleItemCtrl battleItemCtrl)
	{
		DRPlayerManager.Inst.SwitchBlackOutCurtain(false);
		RefSkillObj.SetActive(true);
		PlayerSkillWindow.Init(RefPlayerObj, this, battleItemCtrl);
	}

	public bool CanUseSkill()
	{
		if (SkillData == null) {
			return false;
		}

		// SP is floored before the comparison, so 15.9 against a requirement of 16 fails. The
		// skill is also blocked during fever, while stunned, once every enemy is dead, and while
		// bound unless this unit's skill is an unbind skill.
		bool isEnoughSKGauge = Mathf.FloorToInt(NowSPValue) >= UseSkillGaugeRequired && !DRPlayerManager.Inst.CatchedFever;
        return ((SkillData != null) &&
                isEnoughSKGauge &&
                !GetIsStunned() &&
                !DREnemyManager.Inst.AreAllEnemiesDead &&
				(!IsBound || IsUnbindSkillPlayer()));
    }

	public void SelectRandomSkill() {
		if (UnitData.ActiveSkill.IsRandomSkill())
		{	// 親.
			DRData.DRDataActiveSkillActionPlayerRandom randomAction = DRData.DRDataManager.Instance.SkillManager.GetPlayerActiveSkillAction(UnitData.ActiveSkill.ID) as DRData.DRDataActiveSkillActionPlayerRandom;
			// Only non-selectable random skills are drawn here.
			if (randomAction.IsSelectable == false)
			{	// 通常時はランダムで中身を選択.
				List<DRData.DRDataActiveSkillActionPlayerRandom.SkillElement> normalSKList = new List<DRData.DRDataActiveSkillActionPlayerRandom.SkillElement>();
				int weightSum = 0;

				foreach (var element in randomAction.SkillElements)
				{
					// Each candidate is tried by setting it as the selected skill and running the
					// use check; only candidates that pass join the draw and add their weight.
					UnitData.ActiveSkill.SetSelectedSkill(element.normalUnitSkillId);
                    if (DRSkillUseCheck.PlayerSkillCheck(UnitData.ActiveSkill, this))
					{
						normalSKList.Add(element);
						weightSum += element.Weight;
					}
				}

				// One number from 0 to weightSum - 1 is drawn, e.g. weights 3 and 5 give 0 to 7,
				// and the first passing element whose Draw accepts it becomes the selected skill;
				// with no passing element Random.Range(0, 0) returns 0.
				int random = Random.Range(0, weightSum);

				foreach (var element in normalSKList)
				{
					DRData.DRDataActiveSkillActionPlayer outDrDataActiveSkillActionPlayer;
					DRData.DRDataActiveSkillActionPlayer outRemainder;
					if(element.Draw(random, out outDrDataActiveSkillActionPlayer, out outRemainder))
					{
						UnitData.ActiveSkill.SetSelectedSkill(element.normalUnitSkillId);
						return;
					}
				}

				// 全部スキップだった場合は設定されている項目の１番目を設定しておく.
				UnitData.ActiveSkill.SetSelectedSkill(randomAction.SkillElements[0].normalUnitSkillId);
			}
		}
	}

	public void StartPlayerSkill(DRData.DRDataActiveSkillPlayer activeSkill)
	{
		if (SkillData == null) {
			return;
		}

		// Titans grow to battle size as the skill starts.
		SetUnitSizeIfTitan(_titanUnitSize);

		// SP is taken here only while the DebugPlayerConsumeSkillGauge constant is on.
		if (DRConstant.DebugPlayerConsumeSkillGauge) {
			NowSPValue -= UseSkillGaugeRequired;

		}
		// MAXエフェクト消さないといけない.
		PlayerSkillGuage.SwitchSkillCountMaxUI(false);
		PlayerSkillGuage.RefreshNowSkillCount();

		// The skill start object is created under the 2D skill parent, and its critical flag is
		// copied into IsCritical for CurrentActiveSkill.
		var prefab = DRUtility.Instantiate(DRPlayerManager.Inst.RefPrefPlayerSkill, DRPlayerManager.Inst.RefSkill2DParent.transform);
		_nowSkill = prefab.GetComponent<DRPlayerSkillStart>();
		_nowSkill.Setting(activeSkill, this);
		IsCritical = _nowSkill.IsCritical;

        DRBattleUtility.Inst.SpecialClearConditionManager.Skill();

        // The use is logged with the current wave ID, this unit's sort order and the skill ID.
        DRTemporaryGameData.DRActionLogData.AddPlayerSkillHistory(DRPhaseManager.Inst.NowWaveData.ID, NowSortOrder, activeSkill.ID);
	}

	public bool HasSkillCounter()
	{
		if (SkillData == null) {
			return false;
		}

		if (!CanUseSkill()) {
			return false;
		}

		// Shows the counter icon as a side effect whenever any enemy can be countered.
		bool anyTargets = SkillChecker.GetSkillCounterEnemies(this).Count > 0;
		if (anyTargets) {
			RefActSelect.ShowSkillCounterIcon();
		}
		return anyTargets;
    }

	// バトルアイテム.
	public void StartBattleItemSkill(DRBattleItemCtrl battleItemCtrl)
    {
		if(SkillData == null) { return; }

		// The item is consumed before the skill starts, and IsCritical is left as it was.
		battleItemCtrl.ConsumeOneItem();

        var prefab = DRUtility.Instantiate(DRPlayerManager.Inst.RefPrefPlayerSkill, DRPlayerManager.Inst.RefSkill2DParent.transform);
        _nowSkill = prefab.GetComponent<DRPlayerSkillStart>();
        _nowSkill.Setting(battleItemCtrl.BattleItemData, this);

        DRBattleUtility.Inst.SpecialClearConditionManager.BattleItem();
	}

	public void GoToTargetLine(float targetPosZ, System.Action callWhenFinished = null, bool ignoreZPosCheck = false)
	{
		// 既に移動済みであれば返す.
		if (false == ignoreZPosCheck)
		{
			// The Z comparison is exact, so even a tiny offset from the target still starts a
			// move.
			if (MyTransform.localPosition.z == targetPosZ)
			{
				return;
			}
		}

		MoveTargetLine(targetPosZ, autoMoveSpeedSkill, callWhenFinished);
	}

	public void GoToTargetLine(float targetPosX, float targetPosZ, float angle, System.Action callWhenFinished = null, bool ignoreCheck = false)
	{
		// 既に移動済みであれば返す.
		if (false == ignoreCheck)
		{
			if (MyTransform.localPosition.x == targetPosX && MyTransform.localPosition.z == targetPosZ && MyTransform.localRotation.y == angle)
			{
				return;
			}
		}

		MoveTargetLine(targetPosX, targetPosZ, autoMoveSpeedSkill, angle, callWhenFinished);
	}

	public void ReturnFromFever()
	{
		var target = PlayerObjTrans;
		var Cmd = PushCmd(DRConstant.PlayerCmdType.MoveRotate) as DRPlayerMoveRotateCmd;
		Vector3 currentPos = target.localPosition;
		// Heads back to this slot's X at Z -7.
		var goalPos = new Vector3(DRConstant.PlayerUnitPosX[NowSortOrder], currentPos.y, -7f);

		// まずは目標位置を向く.
		Vector3 dirToFacePos;
		dirToFacePos.x = goalPos.x - currentPos.x;
		dirToFacePos.y = 0f;
		dirToFacePos.z = goalPos.z - currentPos.z;
		dirToFacePos.Normalize();

		// The forward vector is taken back into the frame of the initial rotation and flattened,
		// so the clockwise angle to the goal direction is measured as if the model stood
		// unrotated. That angle, applied about PlayerAxisUp, gives the facing the command turns
		// to.
		Vector3 currentForward = Quaternion.Inverse(DRConstant.InitialPlayerRotation) * target.forward;	// 初期値から見た回転を打ち消して処理する.
		currentForward.y = 0f;
		currentForward.Normalize();
		float angleDifference = DRUtility.ClockwiseAngleBetweenVectors(currentForward, dirToFacePos, Vector3.up);

		var destRotation = target.localRotation * Quaternion.AngleAxis(angleDifference, DRConstant.PlayerAxisUp);

		// Turn rates of 360 are passed for both rotations, and OnFeverFinishedReturnPosition is
		// passed as the finish callback.
		Cmd.Init(currentPos, goalPos, autoMoveSpeedSkill, destRotation, 360f, Quaternion.identity, 360f, OnFeverFinishedReturnPosition, gameObject);
	}

	public void GoToPrescribedLine()
	{
		// 既に規定ラインにいた場合は移動しない.
		float targetPosZ = GetBackTargetPosZ();
		if (MyTransform.localPosition.z == targetPosZ)
			return;

		MoveTargetLine(targetPosZ, autoMoveSpeedRegular);
	}

	public void GoToSkillTriggerPosition()
	{
		// Moves to the centre X at height 0 and Z -7 at speed 15 and hides the active slider.
		IsSkillTriggerMoveEnd = false;
		var cmd = PushCmd (DRConstant.PlayerCmdType.SkillTriggerMove) as DRPlayerSkillTriggerMoveCmd;
		var nowPos = PlayerObjTrans.localPosition;
		var currentPos = nowPos;
		float posX = DRConstant.PlayerUnitCenterPosX;
		var goalPos = new Vector3(posX, 0f, -7f);
		// 移動を挟むスキルではアクティブバーを移動を挟まれていたから消されたました。
		cmd.UnitInit (15f, currentPos, goalPos, 0);
		DRPlayerManager.Inst.RefActiveSliderCtrl.Show (false);
	}

	public void GoToSkillTriggerPosition(Vector3 dest, float angle = 0f, float speed = 0f)
	{
		IsSkillTriggerMoveEnd = false;
		var cmd = PushCmd(DRConstant.PlayerCmdType.SkillTriggerMove) as DRPlayerSkillTriggerMoveCmd;
		var nowPos = PlayerObjTrans.localPosition;
		var currentPos = nowPos;
		var goalPos = dest;
		// A speed of 0 or less falls back to 15.
		speed = 0 < speed ? speed : 15f; // 未設定時は標準
		cmd.UnitInit(speed, currentPos, goalPos, angle);
		DRPlayerManager.Inst.RefActiveSliderCtrl.Show(false);
	}

	public void WaitForFlyingAttack()
	{
		// Clears the trigger move flag and pops the current command.
		IsSkillTriggerMoveEnd = false;
		PopCmd();
	}

	public void SetRenderVertexAlpha(float alpha)
	{
		for (int i = 0, count = CachedSharedMaterials.Count; i < count; i++)
		{
			var color =  CachedSharedMaterials[i].color;
			CachedSharedMaterials[i].color = new Color(color.r, color.g, color.b, alpha);
		}
	}

	protected void InitUnitData()
	{
		var unitManager = DRData.DRDataManager.Instance.UnitManager;

		// The unit index is read from the object name from character 7 on, e.g. Player03 gives 3;
		// 0 marks the leader and above 4 a helper.
		var unitNumber = int.Parse(RefPlayerObj.name.Substring(7));
		IsLeader = unitNumber == 0;
		IsHelper = unitNumber > 4;
		if (IsHelper) {
			// A helper uses the selected helper unit. Without one, the first main party unit is
			// used after the tutorial, and during it the leader of other player 2.
			UnitData = DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData;
			if (UnitData == null) {
				if (DRData.DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial) {
					UnitData = unitManager.PlayerMainParty.PlayerUnitList [0];
				} else {
					var tutorialHelper = DRData.DRDataManager.Instance.UserManager.GetOtherPlayer (2);
					UnitData = tutorialHelper.LeaderUnit;
				}
			}
		} else {
			UnitData = unitManager.PlayerMainParty.PlayerUnitList[unitNumber];
		}

		// Releases the wait in InitSp.
		IsSetNewUnitData = true;
	}

	protected DRCharacterCmdBase PushCmd(DRConstant.PlayerCmdType cmdType)
	{
		// The current top command is popped before the new one is pushed.
		PopCmd();

		DRPlayerCmdBase cmd = null;
		// Each command is a serialized component that is reused and enabled on each push; a type
		// with no case returns null and leaves NowCmdType unchanged.
		switch (cmdType)
		{
			case DRConstant.PlayerCmdType.Idle:
				CmdIdle.enabled = true;
				cmd = CmdIdle;
				break;
			case DRConstant.PlayerCmdType.Move:
				CmdMove.enabled = true;
				cmd = CmdMove;
				break;
			case DRConstant.PlayerCmdType.MoveRotate:
				CmdMoveRotate.enabled = true;
				cmd = CmdMoveRotate;
				break;
			case DRConstant.PlayerCmdType.ActivePhaseAttack:
				CmdActivePhaseAttack.enabled = true;
				cmd = CmdActivePhaseAttack;
				break;
			case DRConstant.PlayerCmdType.FinishedActive:
				CmdFinishedActive.enabled = true;
				cmd = CmdFinishedActive;
				break;
			case DRConstant.PlayerCmdType.NextWaveMove:
				CmdNextWaveMove.enabled = true;
				cmd = CmdNextWaveMove;
				break;
			case DRConstant.PlayerCmdType.SkillTriggerMove:
				CmdSkillTriggerMove.enabled = true;
				cmd = CmdSkillTriggerMove;
				break;
			case DRConstant.PlayerCmdType.FeverAttackMove:
				CmdFeverAttackMove.enabled = true;
				cmd = CmdFeverAttackMove;
				break;
			case DRConstant.PlayerCmdType.DeadLineMove:
				CmdDeadLineMove.enabled = true;
				cmd = CmdDeadLineMove;
				break;
			case DRConstant.PlayerCmdType.QuestEndMove:
				CmdQuestEndMove.enabled = true;
				cmd = CmdQuestEndMove;
				break;
			case DRConstant.PlayerCmdType.Dead:
				CmdDead.enabled = true;
				cmd = CmdDead;
				break;
		}

		if (cmd != null) {
			// The type and the attack-command cache are updated before OnStartCmd runs.
			NowCmdType = cmdType;
			PlayerActivePhaseAttackCmd = cmdType == DRConstant.PlayerCmdType.ActivePhaseAttack ? cmd as DRPlayerActivePhaseAttackCmd : null;
			CmdList.Push(cmd);
			cmd.OnStartCmd(this);
		}
		return cmd;
	}

	public void OnFeverFinishedReturnPosition()
	{
		IsFeverFinishedReturnToPosition = true;
	}

    public void StartComboShot(DRData.EComboShotType comboType, float comboGetEffectLifeTime) {
        StartCoroutine(StartComboShotCoroutine(comboType, comboGetEffectLifeTime));
    }

	public void SetShotChangeData(DRData.DRDataGunSet gunSetData)
	{
		if (gunSetData == null) {
			return;
		}

		// The gun list is copied into ChangeGunDataList, so clearing that list later leaves the
		// gun set's own list unchanged; null input keeps the previous data.
		ChangeGunSetData = gunSetData;
		ChangeGunDataList.Clear();

		for (int i = 0; i < gunSetData.GunList.Count; i++) {
            ChangeGunDataList.Add(gunSetData.GunList[i]);
		}
	}

	public void SetDispSelectableEffect(bool disp)
	{
		// A unit whose gauge is not full cannot be shown as selectable here.
		if(disp && ActiveTimeGauge < 1f)
		{
			disp = false;
		}

		IsWhileDispSelectableEffect = disp;
		
		ResetMeshRenderVertexColor();
	}

	public void SetDispActiveTimeAlpha(bool disp)
	{
		if (UIActiveTimeAlpha == null)
		{
			return;
		}

		// The fade plays only for a unit that is neither recovering nor the active player;
		// otherwise the tween is just disabled, and showing it restarts it from the beginning.
		if (_activeTimeRecoverState == EActiveTimerRecoverState.Progress)
		{
			disp = false;
		}

		// アクティブタイマーはカーザルの影につられて灰色になるので自分では非表示にしない.
		if (this == DRPlayerManager.Inst.ActivePlayerCtrl)
		{
			disp = false;
		}

		if(disp)
		{
			UIActiveTimeAlpha.enabled = disp;
			UIActiveTimeAlpha.ResetToBeginning();
        	UIActiveTimeAlpha.Play(disp);
		}
		else
		{
			UIActiveTimeAlpha.enabled = disp;
		}
	}

    public void Dead()
    {
        // Switches to the Dead command, ends any bind and hides the shadow.
        PushCmd(DRConstant.PlayerCmdType.Dead);
		BindAbilityCtrl.Finish();
		NGUITools.SetActive(RefShadowObj, false);
    }

	public void MakeSelectable()
	{
		// Refills the gauge to a normal full turn, shows the unit as selectable and fades its icon
		// in; the action selector is enabled only under the manager's IsTempNoChange state for an
		// unbind skill user.
		ResetActiveGauge(false);
		SetDispSelectableEffect(true);
		
		FadeInFaceIconColor();

		if (DRPlayerManager.Inst.IsTempNoChange && IsUnbindSkillPlayer()) {
			if (RefActSelect.Enabled == false) {
				RefActSelect.Enabled = true;
			}
		}
	}

	public void SetQuestEndDemoMoveCmd(float turnStartTime, float turnEndTime, float animStartTime, Vector3 toPos, float rotationY)
	{
		Vector3 nowPos = PlayerObjTrans.localPosition;
		var cmd = PushCmd(DRConstant.PlayerCmdType.QuestEndMove) as DRPlayerQuestEndMoveCmd;
		var currentPos = nowPos;
		// Despite its name, moveDelta is the goal position: the current position plus the toPos
		// offset.
		var moveDelta = nowPos + toPos;
		cmd.Init(turnStartTime, turnEndTime, animStartTime, currentPos, moveDelta, rotationY);
	}

	public void SetLayer(GameObject obj, int layer)
	{
		var trans = obj.transform;
		// Sets the layer on every descendant recursively; obj's own layer is not changed.
		for (int loop = 0; loop < trans.childCount; loop++) {
			GameObject child = trans.GetChild(loop).gameObject;
			child.layer = layer;

			SetLayer(child, layer);
		}
	}

	public void SubNowSPValue(float val) {
		NowSPValue -= val;
		if (NowSPValue <= 0f) {
			NowSPValue = 0f;
		}
	}

	public void SetCollisionPosition()
	{
		var centerPos = MyTransform.localPosition;
		Vector3 forward = ModelTrans.forward;
		Vector3 up      = ModelTrans.up;

		var customCenterY = DRData.DRDataManager.Instance.ParameterManager.BattleParameters.PlayerCollisionCenterY;
		var customCenterZ = DRData.DRDataManager.Instance.ParameterManager.BattleParameters.PlayerCollisionCenterZ;

		// The collision centre is the unit position pushed along the model's forward by
		// PlayerCollisionCenterZ and along its up by PlayerCollisionCenterY; position (2,0,-9),
		// forward (0,0,1), up (0,1,0), Y 1.2 and Z 0.5 give (2,1.2,-8.5).
		centerPos.x = centerPos.x + forward.x * customCenterZ + up.x * customCenterY;
		centerPos.y = centerPos.y + forward.y * customCenterZ + up.y * customCenterY;
		centerPos.z = centerPos.z + forward.z * customCenterZ + up.z * customCenterY;

		CollisionPosition = centerPos;
	}

	/// <summary>
	/// アイテム、アシストの飛行する移動を変更する.
	/// </summary>
	/// <returns></returns>
	public bool ChangeItemMoveHoming()
    {
        // Unison firing and the Korin flag always switch to homing; otherwise only a flying attack
        // whose current action is a unison flying attack does.
        if (IsUnison || IsKorin) {
            return true;
        }

        if (!IsFlyingAttack) {
            return false;
        }
		DRData.DRDataActiveSkillActionPlayerFlyingAttack flyingAction = CurrentActiveSkill() as DRData.DRDataActiveSkillActionPlayerFlyingAttack;
		if (flyingAction == null) {
			return false;
		}
        return flyingAction.IsUnison;
    }

	/// <summary>
	/// アクティブ状態で使用する射撃タイミングの計算　射撃のタイプで変わってくるのでそういったものは処理を分ける.
	/// </summary>
	/// <returns></returns>
	float CalclationShootingTime(DRData.DRDataGun GunData)
    {
        int fireCount = (GunData.FireCount == null ? 0 : (int)GunData.FireCount);

        // One gun's firing time is the first delay, plus per fire the charge time and the gaps
        // between burst shots, plus the gaps between fires, the fixed extension and any laser
        // duration. Delay 0.5, charge 0.2, burst gap 0.1, 3 bursts, 4 fires and fire gap 0.3 give
        // 0.5 + 0.4 * 4 + 0.3 * 3 = 3.0 before the extension. A null FireCount drops both fire
        // terms.
        float time = GunData.FirstFireDelay;
        time += (GunData.ChargeTime + GunData.BurstInterval * (GunData.BurstCount - 1)) * (GunData.FireCount == null ? 0 : (int)GunData.FireCount) + GunData.FireInterval * (GunData.FireCount == null ? 0 : (int)GunData.FireCount - 1);
        float laeserTime = 0f;
        if (GunData.Shot.Type == DRData.EShotType.Laser){
            DRData.DRDataShotLaser laserData = GunData.Shot as DRData.DRDataShotLaser;
            if (laserData != null){
                laeserTime = laserData.Duration;
            }
		}

        return time + DRConstant.ActiveTimeExtension + laeserTime;
    }

    public float CalculationMaxActiveTimeForShotChange(bool super)
    {
        DRData.DRDataActiveSkillActionPlayer skillAction = null;

        // super selects the critical action.
        if (super == false){
			skillAction = UnitData.ActiveSkill.Action;
		}else{
			skillAction = UnitData.ActiveSkill.SuperAction;
		}

		DRData.DRDataActiveSkillActionPlayerShotChange skillActionShotChange = null;
		// The shot change is either the action itself or an entry in its chained list, where the
		// last matching entry wins; -1 is returned when neither has one.
		if (skillAction.IsShotChangeCategory()) {
			skillActionShotChange = skillAction as DRData.DRDataActiveSkillActionPlayerShotChange;
		} else if (skillAction.ActiveSkillList != null) {
			foreach (var activeSkillAction in skillAction.ActiveSkillList) {
				if (activeSkillAction.IsShotChangeCategory()) {
					skillActionShotChange = activeSkillAction as DRData.DRDataActiveSkillActionPlayerShotChange;
				}
			}
		}

		if (skillActionShotChange == null) {
			return -1;
		}

        var GunList = skillActionShotChange.GunSet.GunList;

        float max = 0f;
        foreach (var gun in GunList){
            // Field, option and bullet time shots do not count, and a tap shot counts for the
            // longer of its firing time and its explosive setup time; guns of 2.0 and 3.5 seconds
            // give 3.5.
            if (gun.Shot.Type == DRData.EShotType.Field || gun.Shot.Type == DRData.EShotType.Option || gun.Shot.Type == DRData.EShotType.BulletTime){
                continue;
            } else {
                float shottingTime = CalclationShootingTime(gun);
                if( gun.Shot.Type == DRData.EShotType.Tap ){
                    shottingTime = Mathf.Max( shottingTime, CalcTapTime(gun) );
                }
                if (max < shottingTime) {
                    max = shottingTime;
                }
            }
        }

        return max;
    }

    /// <summary>
    /// アクティブ状態で使用する射撃タイプの最大時間を取得する.
    /// </summary>
    /// <returns>The maximum active time.</returns>
    public float CalculationMaxActiveTime()
    {
        // 全部の射撃をチェックして出す.
        var GunSet = UnitData.GunSetWithEquipmentData;
        float max = 0f;
        // Both gun lists of the equipment-adjusted set are scanned, and the longest firing time
        // becomes the normal turn length.
        List<DRData.DRDataGun>[] allGunList = { GunSet.GunList, GunSet.GunList2 };
        foreach( var gunList in allGunList ){
            foreach (var gun in gunList) {
                float shottingTime = CalclationShootingTime(gun);
                if (max < shottingTime) {
                    max = shottingTime;
                }
            }
        }
        return max;
    }

    float CalcTapTime( DRData.DRDataGun gunData )
    {
        var dataShotTap = gunData.Shot as DRData.DRDataShotTap;
        if ( dataShotTap == null ){
            return 0f;
        }

        // Sums FireCount times SetupTime over the explosive child guns: two such guns firing 3
        // times with a 0.4 second setup give 2.4. A non-tap shot gives 0.
        float summonTime = 0f;
        foreach (var gun in dataShotTap.GunList) {
            var explosive = gun.Shot as DRData.DRDataShotExplosive;
            summonTime += (explosive != null ? gun.FireCount.Value * explosive.SetupTime : 0f);
        }
        return summonTime;
    }

	public void InitializeRecoverActiveTimeSpeed()
	{
		var gunSetData = UnitData.GunSetWithEquipmentData;
		float waitTimeWithoutSkill = 0f;
		// Technical quests use the technical cooldown, and every other routine type uses the
		// normal one.
		switch (DRPhaseManager.Inst.QuestData.RoutineType) {
			case DRData.EQuestRoutineType.Normal: {
					waitTimeWithoutSkill = gunSetData.NormalAttackCooldownTime;
				}
				break;
			case DRData.EQuestRoutineType.Technical: {
					waitTimeWithoutSkill = gunSetData.TechnicalAttackCooldownTime;
				}
				break;
			default: {
					waitTimeWithoutSkill = gunSetData.NormalAttackCooldownTime;
				}
				break;
		}

		// The cooldown is scaled by the received wait-time factor, and the speed is chosen so
		// Recover refills a whole normal turn in that time: a 6 second turn, a 10 second cooldown
		// and a factor of 0.8 give 6 / 8 = 0.75.
		float waitTime = waitTimeWithoutSkill * ReceivedSkillEffect.WaitTimeReduction;
		_recoverActiveTimeSpeed = _usualActiveTimeMax / waitTime;
	}

	/// <summary>
	/// レベルアップやロビー画面に戻る際のデリレイを引数で受け取る
	/// </summary>
	public void ChangeRecoverActiveTimeSpeed(float delayTime)
	{
		// Stretches the rest of the refill by delayTime seconds by lowering the speed. 4 seconds
		// still to refill at 2 per second take 2 seconds, a delay of 1 makes that 3, so the speed
		// becomes 4 / 3. The new duration is floored at 0.01 seconds, and a timer that is already
		// full is left alone.
		float remainingFullRecoveryTime = _usualActiveTimeMax - _activeTimeRemaining;
		if (remainingFullRecoveryTime > 0f) {
			float remainingRecoveryTime =  remainingFullRecoveryTime / _recoverActiveTimeSpeed;
			float newRemainingRecoveryTime = remainingRecoveryTime + delayTime;
			if (newRemainingRecoveryTime < 0.01) {
				newRemainingRecoveryTime = 0.01f;
			}
			_recoverActiveTimeSpeed = remainingFullRecoveryTime / newRemainingRecoveryTime;
		}
	}

	/// <summary>
	/// アクティブ、ウェイズなどに沿ったタイマーの状態へ切り替える.
	/// </summary>
	void ChangeActiveTimerState()
	{
		// Checks in priority order: the manager's active player consumes, a recovering unit
		// recovers, a full gauge waits, and a partly filled gauge uses the small recover speed.
		if (DRPlayerManager.Inst.ActivePlayerCtrl == this)
		{
			_activeTimerState = EActiveTimerState.Consume;
		}
		else if (_activeTimeRecoverState == EActiveTimerRecoverState.Progress)
		{

			_activeTimerState = EActiveTimerState.Recover;
		}
		else if (1f <= _activeTimeGauge)
		{
			_activeTimerState = EActiveTimerState.Pending;
		}
		else
		{
			_activeTimerState = EActiveTimerState.SmallRecover;
		}
	}

	/// <summary>
	/// ウェイズ状態になる際にタイマーを終了する処理.
	/// </summary>
	void FinishActiveTimerWhenActivePhase()
	{
		// 一応拾う状態は変える.
		_activeTimerState = EActiveTimerState.Pending;
	}

	protected IEnumerator InitSp()
	{
		while (IsSetNewUnitData == false)
			yield return 0;

		int SPMax = 0;
		while (true) {
			if (DRPlayerManager.Inst.IsInitLeaderSkill == false) {
				yield return 0;
				continue;
			}
			int Extension = ReceivedSkillEffect.SkillRequireReduction;										// 必殺ゲージ減少.
			// The gauge size is the unit's maximum, less one per skill level above 1, less the
			// received reduction, read only after the leader skills are applied; 30, level 4 and
			// reduction 1 give 26.
			SPMax = UnitData.SkillGaugeMax - ( UnitData.SkillLevel - 1 ) - Extension;
			break;
		}
		PlayerSkillGuage.InitializeSkillGuageData(this, SPMax);
	}

	IEnumerator StartComboShotCoroutine(DRData.EComboShotType comboType, float comboGetEffectLifeTime)
    {
        yield return 0;
        float effectLifeTime = comboGetEffectLifeTime;
        DREnemyManager enemyManager = DREnemyManager.Inst;

        while (true) {
            // The effect time counts down in the Other time group. The shot waits until that time
            // has passed while the active phase runs unpaused, no enemy static skill is in use,
            // some enemy has appeared or escaped this wave, and the attack command is current.
            effectLifeTime -= DRTime.deltaTime[(int)DRTime.Group.Other];
            if (false == DRPlayerManager.Inst.PauseActiveTime &&
                DRConstant.PhaseType.Active == DRPhaseManager.Inst.NowPhase &&
                false == enemyManager.IsUseStaticSkill &&
                (enemyManager.WaveInfo.AppearedCount + enemyManager.WaveInfo.EscapeInfos.Count) > 0 &&
                DRConstant.PlayerCmdType.ActivePhaseAttack == NowCmdType &&
                effectLifeTime < 0.0f ) {
                break;
            }

            yield return 0;
        }

        // 発動.
        int shotType = -1;
        // The highest pending combo level fires, with enum values one above the array index; that
        // level and every lower one are then cleared, e.g. pending flags at 0 and 2 fire value 3
        // and clear 0 to 2.
        for (int i = DRHitComboManager.Inst.IsFireComboArray.Length - 1; i >= 0; --i) {
            if (DRHitComboManager.Inst.IsFireComboArray[i]) {
                PlayerActivePhaseAttackCmd.StartComboShot((DRData.EComboShotType)(1 + i));
                DRHitComboManager.Inst.SetCheckFired((DRData.EComboShotType)(1 + i));
                shotType = i;
                break;
            }
        }

        // 下位のアシストはリセット.
        if (shotType != -1) {
            for (int i = shotType; i >= 0; --i) {
                DRHitComboManager.Inst.IsFireComboArray[i] = false;
            }
        }
    }

    public void ResetPlayerRotationAndShadow()
    {
        // Stops any fall in progress and restores the standing rotation, shadow offset and shadow
        // scale.
        if (null != fallForwardActionCoroutine)
        {
            StopCoroutine(fallForwardActionCoroutine);
        }
        Model.transform.localRotation = DRConstant.InitialPlayerRotation;
        ShadowObject.transform.localPosition = new Vector3(0f, 0.1f, 0f);
        ShadowObject.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        IsLying = false;
        fallForwardActionCoroutine = null;
    }

    public void FallForward()
    {
        IsLying = true;
        fallForwardActionCoroutine = 
            StartCoroutine(new FallForwardAction(Model, ShadowObject).Start());
    }

    #region Active Timer

    IEnumerator InitializeActiveTimer()
	{
		_activeTimerState = EActiveTimerState.Pending;

		// The maxima are computed at once, and a unit with no shot change skill gets -1 for the
		// two shot-change values; the recover speed and the first full gauge wait for the leader
		// skills.
		_usualActiveTimeMax = CalculationMaxActiveTime();
		_shotChangeActiveTimeMax = CalculationMaxActiveTimeForShotChange(false);
		_criticalShotChangeActiveTimeMax = CalculationMaxActiveTimeForShotChange(true);

		_activeTimeMax = _usualActiveTimeMax;
		_memActiveTimeRemaining = -1f;
		_smallRecoverActiveTimeSpeed = 0f;

		while (DRPlayerManager.Inst.IsInitLeaderSkill == false)				/* リーダースキルは計算から除外する由にする.	*/
			yield return 0;

		InitializeRecoverActiveTimeSpeed ();
		ResetActiveGauge(false);
	}

	/// <summary>
	/// アクティブタイマーの更新.
	/// </summary>
	void UpdateActiveTimer()
	{
		// The timer stays frozen while the battle utility blocks updates; otherwise the state is
		// picked first, so the calculation uses this frame's state.
		if(DRBattleUtility.Inst.IsCanUpdateActiveTimer)
		{
			ChangeActiveTimerState();
			CalculationActiveTime();
		}
	}

    void CalculationActiveTime()
	{
		switch (_activeTimerState) {
			case EActiveTimerState.Consume:
				CalcConsumeActiveTime ();
				break;
			case EActiveTimerState.Recover:
				CalcRecoverActiveTime ();
				break;
			case EActiveTimerState.SmallRecover:
				CalcSmallRecoverActiveTime ();
				break;
		}
	}

	void CalcConsumeActiveTime()
	{
		var preRemaining = _activeTimeRemaining;

		// 射撃中.
		if (IsCanCalcActiveTime)			// 使用できるカーソルがユニットの真上にあると射撃を使用しているフラグが立つ.
			_activeTimeRemaining -= DRTime.deltaTime [(int)DRTime.Group.Other];

		// The gauge is the remaining share of the turn, set to 0 once time runs out: 1.5 of 6
		// seconds gives 0.25.
		if(0f < _activeTimeRemaining)
		{
			_activeTimeGauge = _activeTimeRemaining / _activeTimeMax;
		}
		else
		{
			_activeTimeGauge = 0f;
		}

		RefActiveTimerSlider.value = ActiveTimeGauge;

		BindAbilityCtrl.Update();

		// Time drained this frame charges leader skills unless a shot change or stun is active.
		// The remaining time is clamped at 0 so any overshoot does not count, e.g. 0.01 before and
		// -0.006 after counts as 0.01.
		if (!IsShotChange && !GetIsStunned()) {
			float consumedTime = preRemaining - System.Math.Max(0.0f, _activeTimeRemaining);
			DRLeaderSkillUtility.InvokeNormalShotSkillCharge(this, DRPlayerManager.Inst.RefPlayerCtrls, consumedTime);
		}
		// Running out ends the turn here only after the first shot has ended; CheckShotEnd
		// finishes without that condition.
		if (ActiveTimeGauge <= 0) {
			if (IsFirstShotEnd) {
				FinishActiveTimeGauge ();
			}
		}
	}

	void CalcRecoverActiveTime()
	{
		// Refills at the recover speed; once the gauge reaches 1 the timer resets to a normal full
		// turn and the unit becomes selectable again.
		_activeTimeRemaining += DRTime.deltaTime[(int)DRTime.Group.Other] * _recoverActiveTimeSpeed;

		Mathf.Clamp(_activeTimeRemaining, 0f, _activeTimeMax);

		_activeTimeGauge = _activeTimeRemaining / _activeTimeMax;

		RefActiveTimerSlider.value = ActiveTimeGauge;

		if (1f <= ActiveTimeGauge)
		{
			ResetActiveGauge();
			MakeSelectable();
		}
	}

	void CalcSmallRecoverActiveTime()
	{		
		// Refills at the small recover speed, capped at the turn maximum.
		_activeTimeRemaining += DRTime.deltaTime [(int)DRTime.Group.Other] * _smallRecoverActiveTimeSpeed;

		if (_activeTimeMax < _activeTimeRemaining)
			_activeTimeRemaining = _activeTimeMax;

		if(0f < _activeTimeRemaining)
		{
			_activeTimeGauge = _activeTimeRemaining / _activeTimeMax;
		}
		else
		{
			_activeTimeGauge = 0f;
		}

		RefActiveTimerSlider.value = ActiveTimeGauge;
	}

	/// <summary>
	/// 使用状態に応じた最大アクティブタイムの計算.
	/// </summary>
	void ChangeActiveTimerMax(bool shotChange)
	{
		if(shotChange == false)
		{
			_activeTimeMax = _usualActiveTimeMax;
		}
		else
		{
			// A running non-critical skill uses the normal shot-change length, while no running
			// skill or a critical one uses the critical length; dynamic skills recompute the
			// length from current data instead of the cached value.
			if (_nowSkill != null && _nowSkill.IsCritical == false) {
				if (UnitData.ActiveSkill.IsDynamicSkill()) {
					_activeTimeMax = CalculationMaxActiveTimeForShotChange(false);
				} else {
					_activeTimeMax = _shotChangeActiveTimeMax;
				}
			} else {
				if (UnitData.ActiveSkill.IsDynamicSkill()) {
					_activeTimeMax = CalculationMaxActiveTimeForShotChange(true);
				} else {
					_activeTimeMax = _criticalShotChangeActiveTimeMax;
				}
			}
            
			// リーダースキル効果でシュットチェンジのシュット時間減少が有効なら、
			// 減少したシュット時間と比べて小さい方を新しいシュット時間とする.
			var playerManager = DRPlayerManager.Inst;
			if(playerManager.IsValidDecreaseShotChangeTime())
			{
				_activeTimeMax = Mathf.Min(playerManager.DecreasedShotChangeTime, _activeTimeMax);
			}
		}
	}

	/// <summary>
	/// シュット切り替えで使用する項目.
	/// </summary>
	void SaveNowActiveTime()
	{
		_memActiveTimeRemaining = _activeTimeRemaining;
	}

	/// <summary>
	/// シュット切り替えで使用する項目.
	/// </summary>
	public void ResetActiveTimeFromChangeShot()
	{
		// シュット時間が戻る場合は呼んでいけない.
		if (_memActiveTimeRemaining < 0f)
		{
			return;
		}

		// 元の状態に戻る場合は
		MakeSelectable();

		// MakeSelectable has just set the maximum and remaining time to a normal full turn, and
		// the saved time then replaces the remaining time, so 3 saved seconds of a 6 second turn
		// show a gauge of 0.5.
		_activeTimeRemaining = _memActiveTimeRemaining;

		if (_activeTimeRemaining != 0f)
		{
			_activeTimeGauge = _activeTimeRemaining / _activeTimeMax;
		}
		else
		{
			_activeTimeGauge = 0f;
		}
        
		SetDispSelectableEffect(true);
		FadeInFaceIconColor();
		
		// Clears the saved time so a second call returns at once.
		_memActiveTimeRemaining = -1f;
	}

	/// <summary>
	/// タイマーをリセットする 引数で最大時間取得する感じ.
	/// </summary>
	/// <param name="shotChange">使用している射撃が、シュットチェンジのタイプか.</param>
	public void ResetActiveGauge(bool shotChange = false)
	{
		// Fills the gauge and sets both the maximum and the remaining time to one turn: the normal
		// length, or for a shot change the leader-reduced length when valid and otherwise the
		// cached shot-change length.
		_activeTimeGauge = 1f;

		if(shotChange)
		{
            // リーダースキル効果でシュットチェンジのシュット時間が減少するなら、
			// 減少したシュット時間で処理をする.
			if(DRPlayerManager.Inst.IsValidDecreaseShotChangeTime())
			{
				_activeTimeMax = DRPlayerManager.Inst.DecreasedShotChangeTime;
				_activeTimeRemaining = DRPlayerManager.Inst.DecreasedShotChangeTime;
			}
			else
			{
				_activeTimeMax = _shotChangeActiveTimeMax;
				_activeTimeRemaining = _shotChangeActiveTimeMax;
			}
		}
		else
		{
			_activeTimeMax = _usualActiveTimeMax;
			_activeTimeRemaining = _usualActiveTimeMax;
		}

		_activeTimerState = EActiveTimerState.Pending;
		_activeTimeRecoverState = EActiveTimerRecoverState.Stop;
        
		// Only the active player in its attack command has its shot timelines restarted to match
		// the new time.
		if (DRPlayerManager.Inst.ActivePlayerCtrl != this) {
			return;
		}

		if (NowCmdType != DRConstant.PlayerCmdType.ActivePhaseAttack) {
			return;
		}

		DRPlayerActivePhaseAttackCmd cmd = NowCmd as DRPlayerActivePhaseAttackCmd;
		if (cmd) {
			foreach (DRShotCtrl shotCtrl in cmd.ShotCtrlList) {
				if (shotCtrl == null || shotCtrl.StateMachine == null) {
					continue;
				}
				shotCtrl.StateMachine.InitShotTimeline (shotCtrl);
			}
		}
	}

	/// <summary>
	/// タイマーを情報を消す.
	/// </summary>
	public void VacateActiveGauge()
	{
		// Empties the timer and marks it recovering, so a unit that is not the active player
		// switches to Recover on its next update.
		_activeTimeGauge = 0f;
		_activeTimeRemaining = 0f;
		_activeTimerState = EActiveTimerState.Pending;
		_activeTimeRecoverState = EActiveTimerRecoverState.Progress;
	}

	/// <summary>
	/// タイマーを復活させる.
	/// </summary>
	/// <param name="val"></param>
	public void ResumeActiveGauge(float val, bool isAct)
	{
		// Restores a gauge share over a normal turn: 0.5 with a 6 second turn leaves 3 seconds.
		// isAct keeps the unit selectable, and otherwise it recovers with its icon faded out.
		_activeTimeGauge = val;
		_activeTimeMax = _usualActiveTimeMax;
		_activeTimeRemaining = _usualActiveTimeMax;

		_activeTimerState = EActiveTimerState.Pending;
		_activeTimeRecoverState = (isAct == true ? EActiveTimerRecoverState.Stop : EActiveTimerRecoverState.Progress);

		// 回復状態がプロービング回復だったので、射撃不可状態に不具合修正対応.
		ConvertActiveGageToTimeRemaining( );

		if (isAct)
		{
			SetDispSelectableEffect(true);
		}
		else
		{
			FadeOutFaceIconColor();
			SetDispSelectableEffect(false);
		}
	}

	public void TakeDamageActiveTime(float damage)
	{
		// Removes seconds clamped to the range 0 to the normal turn length, so 4 minus 1.5 leaves
		// 2.5, shown as 0.417 of a 6 second turn. Negative damage adds time, and reaching the full
		// length runs one recover step; otherwise the current attack command's shot timelines
		// restart to follow the new time.
		_activeTimeRemaining = Mathf.Clamp(_activeTimeRemaining - damage, 0f, _usualActiveTimeMax);
		_activeTimeGauge = _activeTimeRemaining / _activeTimeMax;

		RefActiveTimerSlider.value = ActiveTimeGauge;

		// アクティブ状態であれば射撃はできてしまうため、状態を切り替える判定は射撃側で行う.
		if (_activeTimeRemaining >= _usualActiveTimeMax)
		{
			CalcRecoverActiveTime();
		}
		else
		{
			// 射撃のゲージを更新する.
			DRPlayerActivePhaseAttackCmd cmd = NowCmd as DRPlayerActivePhaseAttackCmd;
			if (cmd) {
				foreach (DRShotCtrl shotCtrl in cmd.ShotCtrlList) {
					if (shotCtrl == null || shotCtrl.StateMachine == null) {
						continue;
					}
					shotCtrl.StateMachine.InitShotTimeline (shotCtrl);
				}
			}
		}
	}

    /// <summary>
    /// ゲージを消費しきったかどうかのチェック.
    /// </summary>
    public void CheckShotEnd()
    {
        if ( ActiveTimeGauge <= 0.0f ) {
			FinishActiveTimeGauge();
		}
	}

	void FinishActiveTimeGauge()
	{
		// The timer is emptied and marked recovering before anything else, so a wait-time increase
		// stretches a whole empty turn. A time saved before a shot change is then restored through
		// ResetActiveTimeFromChangeShot, which also makes the unit selectable again.
		DRPlayerManager.Inst.FinishSubUnits();

		VacateActiveGauge();

		// ウェイタイムを更新する必要があるなら以下の処理を行う.
		if (DRPlayerManager.Inst.IsValidIncreaseWaitTime ()) {
			ChangeRecoverActiveTimeSpeed (DRPlayerManager.Inst.DelayTimeForIncreaseWaitTime ()); 
		} 

		// 保存しているシュット時間があるなら、それに戻す.
		if (_memActiveTimeRemaining > 0.0f) {
			ResetActiveTimeFromChangeShot ();
		}

		// 攻撃タイムオーバーを送る.
		DRPlayerManager.Inst.PlayChangeUnitSpriteMove();
		// The time-over message is broadcast only while not every tutorial has ended.
		if (!DRTutorialUtility.IsEndAllTutorial ()) {
			DRUtility.RootBroadcastMessage ("OnAttackTimeOver", SendMessageOptions.DontRequireReceiver);
		}
		DRActivePhaseCtrl activeCtrl = DRPhaseManager.Inst.NowPhaseCtrl as DRActivePhaseCtrl;
		// In the active phase the next player is selected, then the slider is hidden and
		// IsFirstShotEnd cleared for the next turn.
		if (activeCtrl) {
			activeCtrl.ActivePlayerSelect ();
		}

		DRPlayerManager.Inst.RefActiveSliderCtrl.Show(false);
		IsFirstShotEnd = false;
	}

	void ConvertActiveGageToTimeRemaining()
	{
		// The remaining time follows the gauge share: a full gauge over a 5 second maximum gives
		// 5.
		_activeTimeRemaining = _activeTimeMax * ActiveTimeGauge;
	}

    #endregion

    /// <summary>
    /// タイト戻りを行った事によってプレイヤーのモデルに変更が入った場合に大きさを戻す
    /// </summary>
    public void SetResultPhaseUnitSize()
    {
        SetUnitSizeIfTitan(_titanUnitSize);  
    }

	#region Init

    protected override void InitRenderer(GameObject refModelObj)
    {
        base.InitRenderer(refModelObj);

        // 影を表示するのにシェーダ―変更
        string shaderFilePath = "";
		shaderFilePath = "BRASALIO/Character/VertexColoredAlpha";
        SetShader(shaderFilePath);
    }


    #endregion

    float GetBackTargetPosZ()
    {
        // The prescribed line is the rear line Z.
        return DRConstant.PlayerRearZPos;
    }

	void MoveTargetLine(float posZ, float speed, System.Action callWhenFinished = null)
	{
		var cmd = PushCmd(DRConstant.PlayerCmdType.Move) as DRPlayerMoveCmd;
		Vector3 currentPos = PlayerObjTrans.localPosition;
		// Moves along Z at this slot's X, keeping the current height.
		var goalPos = new Vector3(DRConstant.PlayerUnitPosX[NowSortOrder], currentPos.y, posZ);
		cmd.Init(speed, currentPos, goalPos, callWhenFinished);
	}

	void MoveTargetLine(float posX, float posZ, float speed, float angle = 0f, System.Action callWhenFinished = null)
	{
		var cmd = PushCmd(DRConstant.PlayerCmdType.Move) as DRPlayerMoveCmd;
		var currentPos = PlayerObjTrans.localPosition;
		var goalPos = new Vector3(posX, currentPos.y, posZ);
		// The variant with a free X also passes a facing angle to the move command.
		cmd.Init(speed, currentPos, goalPos, angle, callWhenFinished);
	}

	void UpdateAuraEffect()
	{
		// Returns early without a phase manager or skill data, and during the result phase. The
		// skill aura uses the same floored SP test as CanUseSkill without its stun, fever and bind
		// conditions, and stays hidden in the Continue phase.
		if (DRPhaseManager.Inst == null) {
			return;
		}
		if (SkillData == null) {
			return;
		}

		// リザルト中は処理しない.
		if (DRPhaseManager.Inst.NowPhase == DRConstant.PhaseType.Result) {
			return;
		}

		// 加える続けるフェーズにいる場合は表示しない.
		if (Mathf.FloorToInt(NowSPValue) >= UseSkillGaugeRequired && DRPhaseManager.Inst.NowPhase != DRConstant.PhaseType.Continue) {
			RefSkillActiveEffectObj.SetActive(true);
		}
		else {
			RefSkillActiveEffectObj.SetActive(false);
		}

		// The fever aura simply mirrors the manager's fever flag.
		if (DRPlayerManager.Inst.CatchedFever) {
			RefFeverAuraObj.SetActive (true);
		} else {
			RefFeverAuraObj.SetActive (false);
		}
	}

	void LoadCharacter()
	{
		// キャラクター読み込みを行う.
		DRCustomCharacterInfo info = new DRCustomCharacterInfo(
			UnitData.Class,
			UnitData.Element,
			DRData.EUnitSize.M,
			UnitData.Rank,
			UnitData.ModelBodyID,
			UnitData.SkeletonID,
			(UnitData.IsUseUniqueModelFaceTexture == true ? UnitData.SortOrder : -1),// 通常ユニットは初期状態の顔を指定する
			UnitData.SortOrder,
			UnitData.SortOrder,
			UnitData.IsModelCasting,
			UnitData.IsHumanoid
		);

		// Load is given the description, then ReLoad is called on the same loader.
		var loader = gameObject.GetComponent<DRCustomCharacterLoader>();
		loader.Load(info);
		loader.ReLoad();
	}

	void SetUnitSizeIfTitan(float size)
	{
		// Only titans are scaled, and uniformly on all three axes.
		if(UnitData.IsTitan)
		{
			ModelTrans.localScale = new UnityEngine.Vector3( size, size, size );
		}
	}

	public DRData.DRDataActiveSkillActionPlayer CurrentActiveSkill()
	{
		// IsCritical, copied when a skill starts, selects the super action.
		return IsCritical ? UnitData.ActiveSkill.SuperAction : UnitData.ActiveSkill.Action;
	}

	public List<DRData.DRDataActiveSkillActionPlayer> ChainedActiveSkillList()
	{
		return CurrentActiveSkill().ActiveSkillList;
	}

	public DRData.DRDataActiveSkillActionPlayerFlyingAttack FlyingAttackSkillData()
	{
		// Without chained actions the current action itself is checked; with them only the chained
		// entries are searched, and the first match wins. UnisonSkillData and ShotChangeSkillData
		// follow the same rule.
		var chainedSkillActions = ChainedActiveSkillList();
		if (chainedSkillActions == null || chainedSkillActions.Count == 0) {
			DRData.DRDataActiveSkillActionPlayer skillAction = CurrentActiveSkill ();
			if (skillAction.Type == DRData.EPlayerSkillType.FlyingAttack) {
				return skillAction as DRData.DRDataActiveSkillActionPlayerFlyingAttack;
			}
			return null;
		}

		foreach (var child in chainedSkillActions) {
			if (child.Type == DRData.EPlayerSkillType.FlyingAttack) {
				return child as DRData.DRDataActiveSkillActionPlayerFlyingAttack;
			}
		}
		return null;
	}

	public DRData.DRDataActiveSkillActionPlayerUnison UnisonSkillData()
	{
		var chainedSkillActions = ChainedActiveSkillList();
		if (chainedSkillActions == null || chainedSkillActions.Count == 0) {
			DRData.DRDataActiveSkillActionPlayer skillAction = CurrentActiveSkill ();
			if (skillAction.Type == DRData.EPlayerSkillType.Unison) {
				return skillAction as DRData.DRDataActiveSkillActionPlayerUnison;
			}
			return null;
		}

		foreach (var child in chainedSkillActions) {
			if (child.Type == DRData.EPlayerSkillType.Unison) {
				return child as DRData.DRDataActiveSkillActionPlayerUnison;
			}
		}
		return null;
	}

	public DRData.DRDataActiveSkillActionPlayerShotChange ShotChangeSkillData()
	{
		var chainedSkillActions = ChainedActiveSkillList();
		if (chainedSkillActions == null || chainedSkillActions.Count == 0) {
			DRData.DRDataActiveSkillActionPlayer skillAction = CurrentActiveSkill ();
			if (skillAction.IsShotChangeCategory ()) {
				return skillAction as DRData.DRDataActiveSkillActionPlayerShotChange;
			}
			return null;
		}

		foreach (var child in chainedSkillActions) {
			if (child.IsShotChangeCategory ()) {
				return child as DRData.DRDataActiveSkillActionPlayerShotChange;
			}
		}
		return null;
	}

	public bool IsStealSkillPlayer()
	{
		return CurrentActiveSkill().Type == DRData.EPlayerSkillType.Steal;
    }

	/// <summary>
	/// 解束スキル使用者
	/// </summary>
	/// <returns><c>true</c>, if unbind skill player was ised, <c>false</c> otherwise.</returns>
	public bool IsUnbindSkillPlayer()
    {
		// Unlike the lookups above, both the current action and its chained entries are checked.
		DRData.DRDataActiveSkillActionPlayer skillAction = CurrentActiveSkill();
		if (skillAction.Type == DRData.EPlayerSkillType.Unbind) {
			return true;
		}

		var chainedSkillActions = ChainedActiveSkillList();
		if (chainedSkillActions == null || chainedSkillActions.Count == 0) {
			return false;
		}

		foreach (var child in chainedSkillActions) {
			if (child.Type == DRData.EPlayerSkillType.Unbind) {
				return true;
			}
		}
		return false;
    }

	/// <summary>
	/// 所属している制服のIDでチェック
	/// </summary>
	/// <returns><c>true</c>, if base unit was sameed, <c>false</c> otherwise.</returns>
	public bool SameBaseUnit(long baseUnitId)
	{
		return UnitData.PlayerUnitBase.SameBaseUnit(baseUnitId);
	}

	public void StartBindAbility(float time)
	{
		BindAbilityCtrl.Start(time);
	}

	public void RestartBindAbility()
	{
		BindAbilityCtrl.Restart();
	}

	public void UpdateBindAbility()
	{
		BindAbilityCtrl.Update();
	}

	public void ReduceBindTime(float time)
	{
		BindAbilityCtrl.ReduceTime(time);
	}

	public void FinishBindAbility()
	{
		BindAbilityCtrl.Finish();
	}

	public void ShowBindIcon()
	{
		BindAbilityCtrl.ShowIcon();
	}

	public void MoveWaitingPosForFlyingAttack(float time)
	{
		// Places the unit behind the -9 line by the distance 15 units per second covers in time +
		// 1 seconds: time 2 puts it at -9 - 45 = -54.
		float waitTime = time + 1f;
		float movMeter = waitTime * 15f;
		MyTransform.localPosition = new Vector3(DRConstant.PlayerUnitPosX[NowSortOrder], 0, -9f - movMeter);
	}

	/// <summary>
	/// プレイヤーのモーションして、後方に仰け反るように動作させる.
	/// </summary>
	public void BendBackward()
	{
       // Plays the damage bend animation at high priority, with a crying face for 0.5.
       AnimCtrl.PlayHighPriorityAnim(DRConstant.AnimType.SkillInfluenceDamage, true, -1f);
        // 泣き顔.
        FacialAnimCtrl.PlayHighPriorityAnim(DRConstant.FacialAnimType.Cry, 0.5f);
	}

	/// <summary>
	/// ActiveのGageを回復中か.
	/// </summary>
	/// <returns></returns>
	public bool IsActiveTimeRecovering () {
		return (ActiveTimeRecoverState == EActiveTimerRecoverState.Progress) ? true : false;
	}
}
