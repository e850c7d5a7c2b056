/*
 * Drives the player unit during the active attack phase. When the command starts it builds shot
 * and option controllers from the unit's gun set, ticks them every frame, and tears them down on
 * disable. Input arrives through Gesture events subscribed in OnEnable; these record a drag target
 * or show and hide the unit command buttons. LateUpdate applies the actual horizontal movement
 * after the shot controllers have updated. A stun timer on the player controller makes the model
 * blink and resets most shot states until it runs out, and each frame also moves the player along
 * z toward -7 and counts down the ignore-shot window set at start.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRPlayerActivePhaseAttackCmd : DRPlayerCmdBase
{
    // プレイヤー操作
    private enum MoveMode
    {
        None,   // 操作なし
        Touch,  // 設置した位置へ移動
        Drag,   // 指の移動分、プレイヤー移動
    };
        
    private const float swipeRecognitionHalfAngleRange = 40.0f;
    private const float swipeRecognitionSpeed = 800.0f;

    /// <summary>
    /// Mirrors whether the component is enabled; OnEnbaleUserInput reads it to decide between
    /// subscribing and unsubscribing the gesture handlers.
    /// </summary>
    private bool IsEnable = false;

    /// <summary>
    /// Drag is set by OnDragging only when ImprovePlayerMoveSameFinger is off, and is cleared on
    /// drag end and on disable; MoveAttack follows destinationX only while this is not None.
    /// </summary>
    private MoveMode moveMode = MoveMode.None;
    private bool isStunned = false;
    private bool isFlashing = false;
    /// <summary>
    /// Accumulated shot-scaled time since the last blink toggle in FlashingPlayer; OnEnable
    /// restarts it at zero.
    /// </summary>
    private float flashIntervalTime = 0.05f;

    // ドラッグ時のみ使用
    private float destinationX = 0;
    private float speedModified = 0;
    /// <summary>
    /// While true, drag handling and MoveAttack are suppressed; every touch or mouse release clears
    /// it.
    /// </summary>
    private bool isUserPressingCommandButton = false;

    private DRUIBattleUnitCommandCtrl battleCommandUI = null;
    private DRUIActiveSliderCtrl activeSlider = null;
    /// <summary>
    /// Created in OnStartCmd only for a changed shot with IsFlyingAttack set, and released in
    /// OnFinishCmd; MoveAttack relies on it being set whenever PlayerCtrl.IsFlyingAttack is true.
    /// </summary>
    private DRPlayerSkillFlyingAttack.FlyingAttack flyingAttack = null;

    public UnityEngine.Animation PlayerAnim { get; protected set; }

    // ◆◆◆ 銃データ ◆◆◆
    public bool CanUseShot { get; set; }
    /// <summary>
    /// Setting true clears the lock-laser objects of every DRLockLaserCtrl in ShotCtrlList, while
    /// setting false only changes the flag; OnEnable writes the backing field directly, so nothing
    /// is cleared there.
    /// </summary>
    public bool IsStunned {
        get { return isStunned; }
        set {
            isStunned = value;
            if (isStunned) {
                foreach (var shotCtrl in ShotCtrlList) {
                    var lockLaser = shotCtrl as DRLockLaserCtrl;
                    if (lockLaser != null) {
                        lockLaser.ClearLockLaserObjects();
                    }
                }
            }
        }
    }
    public List<DRShotCtrl> ShotCtrlList {
        get { return _shotCtrlList;}
    }
    public List<DRShotOptionCtrl> ShotOptionCtrlList {
        get { return _shotOptionCtrlList; }
    }
    private List<DRShotCtrl> _shotCtrlList = new List<DRShotCtrl>();
    private List<DRShotOptionCtrl> _shotOptionCtrlList = new List<DRShotOptionCtrl>();

    /// <summary>
    /// Index into ShotCtrlList of the controller that fires first, or -1 when there is none; set by
    /// SetEnableFirstShotAction.
    /// </summary>
    private int FirstShotIdx = -1;

    // UnityEvent
    private void OnEnable()
    {
        IsEnable = true;

        // These subscriptions are undone in OnDisable through RemoveGestureHandlers.
        Gesture.onDraggingE += OnDragging;
        Gesture.onDraggingEndE += OnDraggingEnd;
        Gesture.onTouchDownE += OnTouchDown;
        Gesture.onMouse1DownE += OnMouse1Down;
        Gesture.onTouchUpE += OnTouchUp;
        Gesture.onMouse1UpE += OnMouse1Up;

        // Only an active-phase controller has a fade to hide; other phase types are left
        // untouched.
        DRActivePhaseCtrl activePhase = DRPhaseManager.Inst.NowPhaseCtrl as DRActivePhaseCtrl;
        if (activePhase != null) {
            activePhase.ShowFade(false);
        }

        moveMode = MoveMode.None;
        isStunned = false;
        isFlashing = false;
        flashIntervalTime = 0f;
    }

    protected override void OnDisable()
    {
        IsEnable = false;

        RemoveGestureHandlers();

        // Collision is switched back on in OnStartCmd, so it stays enabled only while the command
        // runs.
        PlayerCtrl.IsCollision = false;
        moveMode = MoveMode.None;

        foreach (DRShotCtrl shotCtrl in ShotCtrlList) {
            if (shotCtrl != null) {
                shotCtrl.OnDisable();
            }
        }
        // Each controller gets its own OnDisable before the list is emptied, so the next
        // OnStartCmd rebuilds both lists from gun data instead of appending to old entries.
        ShotCtrlList.Clear();

        foreach (DRShotOptionCtrl shotO in ShotOptionCtrlList) {
            if (shotO != null) {
                shotO.OnDisable();
            }
        }
        ShotOptionCtrlList.Clear();

        PlayerCtrl.ResetActiveTimeFromChangeShot();

        DRPlayerManager.Inst.RefShotTimeGaugeType1.gameObject.SetActive(false);
        DRPlayerManager.Inst.RefShotTimeGaugeType2.gameObject.SetActive(false);
    }

    private void OnMouse1Down(Vector2 pos)
    {
        // Mouse button and touch presses share one path; paused input is dropped before it reaches
        // TouchOrMouseDown.
        if (DRTime.Paused) {
            return;
        }

        TouchOrMouseDown(pos);
    }

    private void OnTouchDown(Vector2 pos)
    {
        if (DRTime.Paused) {
            return;
        }

        TouchOrMouseDown(pos);
    }

    private void TouchOrMouseDown(Vector2 pos)
    {
        // The pause test is repeated so the method returns while paused whichever caller reaches
        // it.
        if (DRTime.Paused) {
            return;
        }

        // The command UI is needed below for its colliders, so it is fetched from DRPlayerManager
        // if Start has not set it yet.
        if (battleCommandUI == null) {
            var partyManager = DRPlayerManager.Inst;
            battleCommandUI = partyManager.RefCommandButtonCtrl;
        }

        if (DRConstant.ImprovePlayerMoveSameFinger) {
            // In same-finger mode the press is converted to 0..1 viewport coordinates of the 2D UI
            // camera and tested against the skill and change button rects; a press outside both
            // hides the command buttons, while MoveAttack moves the player toward the held
            // position.
            Vector2 normalized = DRPhaseManager.Inst.Ref2DCommonUICamera.ScreenToViewportPoint(pos);
            Rect skillRect = BoxColliderToViewportRect(battleCommandUI.ColliderSkill, battleCommandUI.transform.localPosition);
            Rect changeRect = BoxColliderToViewportRect(battleCommandUI.ColliderChange, battleCommandUI.transform.localPosition);
            if (!skillRect.Contains(normalized) && !changeRect.Contains(normalized)) {
                DRPlayerManager.Inst.ShowUnitCommandButtons(false, false);
            }
        }
    }

    private void OnMouse1Up(Vector2 pos)
    {
        if (DRTime.Paused) {
            return;
        }

        TouchOrMouseUp(pos);
    }

    private void OnTouchUp(Vector2 pos)
    {
        if (DRTime.Paused) {
            return;
        }

        TouchOrMouseUp(pos);
    }

    private void TouchOrMouseUp(Vector2 pos)
    {
        if (DRTime.Paused) {
            return;
        }

        // Every release ends a command-button press, which lets drag handling and MoveAttack run
        // again.
        isUserPressingCommandButton = false;

        // Buttons reappear on release only when no drag is active; after a drag, OnDraggingEnd
        // restores them instead.
        if (moveMode == MoveMode.None) {
            DRPlayerManager.Inst.ShowUnitCommandButtons(true, false);
        }
    }

    private void OnDragging(DragInfo di)
    {
        if (DRTime.Paused) {
            return;
        }

        if (isUserPressingCommandButton) {
            return;
        }

        // In same-finger mode a drag only hides the buttons, because MoveAttack polls the mouse
        // position itself; otherwise the drag sets a target x for LateUpdate to apply.
        if (DRConstant.ImprovePlayerMoveSameFinger) {
            DRPlayerManager.Inst.ShowUnitCommandButtons(false, false);
        } else {
            DRPlayerManager.Inst.ShowUnitCommandButtons(false, false);

            // destinationX first holds the local x under the finger, then is replaced by the
            // player's own x plus the scaled finger movement, so the player moves by the drag
            // delta instead of jumping under the finger. Example: if the finger delta maps to 0.4
            // local units, SlowPlayerRate is 0.5 and the player is at x 1.0, destinationX becomes
            // 1.2, which MoveAttack later clamps to -5..5.
            destinationX = InputToLocalX(di.pos.x);
            moveMode = MoveMode.Drag;

            float nextX = InputToLocalX(di.pos.x + di.delta.x);

            float moveX = nextX - destinationX;
            moveX *= DRPlayerManager.Inst.SlowPlayerRate;

            destinationX = PlayerTrans.localPosition.x + moveX;
        }
    }

    private void OnDraggingEnd(Vector2 pos)
    {
        if (DRTime.Paused) {
            return;
        }

        // Ending a drag stops MoveAttack from following destinationX, though a flying attack still
        // moves without a target.
        moveMode = MoveMode.None;
        DRPlayerManager.Inst.ShowUnitCommandButtons(true, true);
    }

    public override void OnStartCmd(DRCharacterCtrlBase ctrl)
    {
        // base.OnStartCmd assigns PlayerCtrl and PlayerTrans, which Start and every step below
        // read, so it must run first.
        base.OnStartCmd(ctrl);

        // Start is called directly to wire the skill button and cache the active slider before any
        // shot is built.
        Start();

        PlayerCtrl.IsCollision = true;

        if (PlayerAnim == null) {
            PlayerAnim = PlayerCtrl.RefPlayerObj.GetComponentInChildren<Animation>();
        }

        DRData.DRDataGunSet gunSet = null;
        // A changed shot takes its guns from ChangeGunSetData and may start a flying attack or,
        // for a unison, turn collision off again; otherwise the unit's own gun set with equipment
        // is used and its utmost skill, if any, is initialized.
        if (PlayerCtrl.IsShotChange) {
            gunSet = PlayerCtrl.ChangeGunSetData;
            if (PlayerCtrl.IsFlyingAttack) {
                flyingAttack = new DRPlayerSkillFlyingAttack.FlyingAttack(PlayerCtrl, PlayerTrans);
                flyingAttack.Init();
            } else if (PlayerCtrl.IsUnison) {
                PlayerCtrl.IsCollision = false;
            }
        } else {
            gunSet = PlayerCtrl.UnitData.GunSetWithEquipmentData;
            if (PlayerCtrl.UnitData.UtmostSkill != null) {
                DRUtmostSkillManager.Inst.InitializeActiveUtmostSkill(PlayerCtrl.UnitData.UtmostSkill, PlayerCtrl);
            }
        }

        if (gunSet != null && (gunSet.IsCannonShot())) {
            DRShotManager.Inst.InitializeShotTargetField(PlayerCtrl.UnitData.Element);
        }

        bool IsEnableTouchControl = gunSet.IsEnableTouchControl();
        bool IsMultiBulletTime = gunSet.IsMultiBulletTimeShot();

        // GunList controllers are created active on touch and GunList2 ones are not. Both calls
        // append to the same two lists, so laser direction indices restart at 0 in the second
        // call, while the single-shot check in SetupGun sees the combined count.
        SetupGun(gunSet.GunList, IsEnableTouchControl, true, IsMultiBulletTime, gunSet);
        SetupGun(gunSet.GunList2, IsEnableTouchControl, false, IsMultiBulletTime, gunSet);
        // This runs after both lists are filled, so it chooses among every shot controller.
        SetEnableFirstShotAction();

        // Goes through the IsStunned setter, which clears any lock-laser objects, and zeroes the
        // stun timer that UpdateStunned counts down.
        IsStunned = false;
        PlayerCtrl.StunDuration = 0f;

        // Starts the ignore-shot window that Update counts down.
        SetupIgnoreShot();
    }

    public override void OnFinishCmd()
    {
        base.OnFinishCmd();

        // The utmost skill and shot target field are finished on every command end, whichever gun
        // set was used.
        DRUtmostSkillManager.Inst.FinishUtmostSkill();
        DRShotManager.Inst.FinishShotTargetField();

        if (flyingAttack != null) {
            // In KorinMode the return movement runs as a coroutine on this component when
            // PrepareGoingBack succeeds; otherwise the flying attack is reset at once. Either way
            // the reference and both PlayerCtrl flags are cleared.
            if (flyingAttack.KorinMode) {
                if (flyingAttack.PrepareGoingBack()) {
                    StartCoroutine(flyingAttack.GoBack());
                }
            } else {
                flyingAttack.Reset();
            }
            flyingAttack = null;

            PlayerCtrl.IsFlyingAttack = false;
            PlayerCtrl.IsUnison = false;
        }
    }

    protected override void Start()
    {
        base.Start();

        var partyManager = DRPlayerManager.Inst;

        battleCommandUI = partyManager.RefCommandButtonCtrl;

        // The skill button takes the active player's skill action and combo flag, which default to
        // null and false when the player has no skill data.
        battleCommandUI.RefButtonSkill.ActiveSkillAction =
            (partyManager.ActivePlayerCtrl.SkillData == null) ?
            null :
            partyManager.ActivePlayerCtrl.SkillData.Action;

        battleCommandUI.RefButtonSkill.IsComboSkill = (partyManager.ActivePlayerCtrl.SkillData == null) ?
            false :
            partyManager.ActivePlayerCtrl.SkillData.IsComboSkill();

        if (partyManager.ActivePlayerCtrl.SkillData != null &&
            partyManager.ActivePlayerCtrl.SkillData.IsRandomSkill()) {
            battleCommandUI.RefButtonSkill.SetIconOfRandomSkill();
        }

        activeSlider = partyManager.RefActiveSliderCtrl;
    }

    /// <summary>
    /// Maps a collider in a 640 by 960 UI layout, whose origin is at the layout centre, to 0..1
    /// viewport space by adding half the layout size and dividing by the full size; the transform
    /// argument is an extra position offset. Example: a 100-wide collider centred at x 0 with all
    /// offsets 0 gives xMin (0 - 50 + 320) / 640 = 0.421875 and width 100 / 640 = 0.15625.
    /// </summary>
    protected Rect BoxColliderToViewportRect(BoxCollider2D collider, Vector3 transform)
    {
        Transform colliderTrans = collider.transform;

        Rect r = new Rect(
             (collider.center.x - collider.size.x / 2 + colliderTrans.localPosition.x + transform.x + 320) / 640,
             (collider.center.y - collider.size.y / 2 + colliderTrans.localPosition.y + transform.y + 480) / 960,
             collider.size.x / 640,
             collider.size.y / 960
        );

        return r;
    }

    protected override void Update()
    {
        base.Update();

        // 友情砲による影響 & Timescale(Shot)のTimeshift影響を受けない
        DRPlayerManager.Inst.RefActiveSliderCtrl.ManualUpdateSlider = true;

        // Shot-scaled delta time drives the ignore-shot and stun timers and the blinking here, and
        // the movement in LateUpdate.
        float deltaTime = DRTime.deltaTime[(int)TimeScaleType.Shot];

        // 無視ショット更新
        if (PlayerCtrl.IgnoreShotActive) {
            PlayerCtrl.IgnoreShotElapsedTime += deltaTime;
            if (PlayerCtrl.IgnoreShotElapsedTime >= DRConstant.IgnoreShotDuration) {
                // The window ends once elapsed time reaches IgnoreShotDuration; SetupIgnoreShot
                // restarts it from zero.
                PlayerCtrl.IgnoreShotActive = false;
            }
        }

        // The z step runs even while shots are disabled.
        MoveForward();

        // With shots disabled, foretaste effects are despawned every frame and both the stun
        // countdown and the shot controller updates are skipped, so the stun timer pauses until
        // CanUseShot is set again.
        if (CanUseShot == false) {
            DespawnForetasteShotEffect();
            return;
        }

        UpdateStunned(deltaTime);
        UpdateShotCtrl();
    }

    protected override void LateUpdate()
    {
        // ShotCtrl.Updateより後に処理
        base.LateUpdate();

        // Movement is applied here, after the shot controllers ran in Update; then the slider is
        // updated and ManualUpdateSlider is set back to false, closing the pair opened in Update.
        MoveAttack(DRTime.deltaTime[(int)TimeScaleType.Shot]);

        activeSlider.UpdateSlider();
        activeSlider.ManualUpdateSlider = false;

    }

    public void OnFinishedAttackByAttackPhase()
    {
        // Only shots stop here; movement keeps running, and Update then just despawns foretaste
        // effects.
        this.CanUseShot = false;
    }

    public void OnEnbaleUserInput()
    {
        // Expected to follow OnDisableUserInput, because += on a handler that is already
        // subscribed adds a second copy and each gesture would then run that handler twice; when
        // the component is disabled, the handlers are removed instead.
        if (IsEnable) {
            Gesture.onDraggingE += OnDragging;
            Gesture.onDraggingEndE += OnDraggingEnd;
            Gesture.onTouchDownE += OnTouchDown;
            Gesture.onMouse1DownE += OnMouse1Down;
            Gesture.onTouchUpE += OnTouchUp;
            Gesture.onMouse1UpE += OnMouse1Up;
        } else {
            RemoveGestureHandlers();
        }
    }
    
    public void OnDisableUserInput()
    {
        // Removes the handlers whether or not the component is currently enabled.
        RemoveGestureHandlers();
    }

    /// <summary>
    /// In C#, removing a handler that is not subscribed does nothing, so OnDisable,
    /// OnDisableUserInput and OnEnbaleUserInput can all call this without tracking state.
    /// </summary>
    private void RemoveGestureHandlers()
    {
        Gesture.onDraggingE -= OnDragging;
        Gesture.onDraggingEndE -= OnDraggingEnd;
        Gesture.onTouchDownE -= OnTouchDown;
        Gesture.onMouse1DownE -= OnMouse1Down;
        Gesture.onTouchUpE -= OnTouchUp;
        Gesture.onMouse1UpE -= OnMouse1Up;
    }

    //------------------------------
    // ComboShot
    //------------------------------
    public void OnFinishedComboShot(DRComboShotCtrl shotCtrl)
    {
        // Passed as the finish callback in StartComboShot, so a combo controller drops itself from
        // ShotCtrlList when done.
        ShotCtrlList.Remove(shotCtrl);
    }
    public void StartComboShot(DRData.EComboShotType comboType)
    {
        DRData.DRDataWeaponManager weaponManager = DRData.DRDataManager.Instance.WeaponManager;

        // The combo type is converted to a shot ID; if the weapon data has no combo shot for it,
        // nothing is added.
        DRData.DRDataShotCombo shot = weaponManager.GetShot(DRUtility.Data.ConvertComboShotID(comboType)) as DRData.DRDataShotCombo;
        if (shot != null) {
            DRComboShotCtrl shotCtrl = new DRComboShotCtrl();
            shotCtrl.InitializeController(PlayerCtrl, shot, OnFinishedComboShot);
            ShotCtrlList.Add(shotCtrl);
        }
    }

    
    public bool CheckShotCtrlContein(DRShotCtrl shotCtrl)
    {
        return ShotCtrlList.Contains(shotCtrl);
    }

    //------------------------------
    //　DRPlayerActivePhaseAtackCmd.cs
    //------------------------------
    public static void SetupGun(List<DRShotCtrl> refShotCtrlList, List<DRShotOptionCtrl> refShotOptionCtrlList,
                                DRPlayerCtrl playerCtrl,
                                List<DRData.DRDataGun> gunList, bool IsEnableTouchControl,
                                bool IsActiveOnTouch, bool IsMultiBulletTime, DRData.DRDataGunSet gunSet)
    {
        // Builds one controller per gun and appends it to the given lists. A null playerCtrl is
        // accepted, and then every controller is marked as a normal shot controller.
        List<DRData.DRDataGun> reflectHomingLaserGunDataList = null;
        DRShotFieldCtrl firstFieldCtrl = null;
        List<DRData.DRDataGun> chargeBulletGunDataList = null;
        DRChargeCtrl firstChargeCtrl = null;
        // Counts the controllers created in this call and gives each its own laser direction
        // index: guns Normal, Option, Normal get 0, 1, 2, and guns that create no controller use
        // no index.
        int laserShotDirection = 0;

        foreach (DRData.DRDataGun gun in gunList) {
            DRShotCtrl newShotCtrl = null;
            DRShotOptionCtrl newOptionCtrl = null;

            switch (gun.Shot.Type) {
                // Option guns go to the option list; every other created controller goes to the
                // shot list.
                case DRData.EShotType.Option:
                    newOptionCtrl = new DRShotOptionCtrl();
                    break;
                case DRData.EShotType.LockLaser:
                    newShotCtrl = new DRLockLaserCtrl();
                    break;
                case DRData.EShotType.BulletTime:
                    newShotCtrl = new DRBulletTimeCtrl(IsMultiBulletTime);
                    break;
                case DRData.EShotType.Field:
                    {
                        var field = new DRShotFieldCtrl();
                        // Each Field or ControllableField gun overwrites this, so the last field
                        // created in this call receives the reflection homing laser data after the
                        // loop.
                        firstFieldCtrl = field;
                        newShotCtrl = field;
                        break;
                    }
                case DRData.EShotType.ControllableField:
                    {
                        var field = new DRShotFieldCtrl();
                        firstFieldCtrl = field;
                        newShotCtrl = field;
                        break;
                    }
                case DRData.EShotType.ReflectionHomingLaser:
                    {
                        // Reflection homing laser guns get no controller of their own; their data
                        // is collected for the field controller.
                        if (reflectHomingLaserGunDataList == null) {
                            reflectHomingLaserGunDataList = new List<DRData.DRDataGun>();
                        }
                        reflectHomingLaserGunDataList.Add(gun);
                        break;
                    }
                case DRData.EShotType.Charge:
                    {
                        var charge = new DRChargeCtrl();
                        charge.SetChargeData(gunSet);
                        firstChargeCtrl = charge;
                        newShotCtrl = charge;
                        // Once a Charge gun has been seen, later guns of unlisted types get no
                        // DRShotCtrl of their own and are collected into this list instead; guns
                        // before it are unaffected.
                        if (chargeBulletGunDataList == null) {
                            chargeBulletGunDataList = new List<DRData.DRDataGun>();
                        }
                        break;
                    }
                case DRData.EShotType.Tap:
                    {
                        newShotCtrl = new DRTapShotCtrl();
                        break;
                    }
                default:
                    if (chargeBulletGunDataList != null) {
                        chargeBulletGunDataList.Add(gun);
                    }
                    else {
                        newShotCtrl = new DRShotCtrl();
                    }
                    break;
            }
            if (newOptionCtrl != null) {
                newOptionCtrl.SetLaserShotDirection(laserShotDirection);
                newOptionCtrl.InitializeController(playerCtrl, gun, IsEnableTouchControl, IsActiveOnTouch);
                if (playerCtrl != null) {
                    newOptionCtrl.IsNormalShotCtrl = !playerCtrl.IsShotChange;
                }
                else {
                    newOptionCtrl.IsNormalShotCtrl = true;
                }
                refShotOptionCtrlList.Add(newOptionCtrl);
                laserShotDirection++;
            }
            else if (newShotCtrl != null)
            {
                newShotCtrl.SetLaserShotDirection(laserShotDirection);
                newShotCtrl.InitializeController(playerCtrl, gun, IsEnableTouchControl, IsActiveOnTouch);
                if (playerCtrl != null) {
                    newShotCtrl.IsNormalShotCtrl = !playerCtrl.IsShotChange;
                }
                else {
                    newShotCtrl.IsNormalShotCtrl = true;
                }
                refShotCtrlList.Add(newShotCtrl);
                laserShotDirection++;
            }
        }

        //新しいリストに変更した時は新しく取ってきた分を設定
        if(firstFieldCtrl != null)
        {
            firstFieldCtrl.ReflectHomingLaserGunDataList = reflectHomingLaserGunDataList;
        }
        if (firstChargeCtrl != null) {
            // The charge controller's bullet guns come from the gun set's GunList3, not from the
            // local list.
            firstChargeCtrl.ChargeBulletGunDataList = gunSet.GunList3;
        }

        // Shot1つの時は、TapShotOnly
        if (refShotCtrlList.Count == 1) {
            // The count covers the whole shared list, so on the GunList2 call it includes
            // controllers added for GunList, and a flag set on the first call is not cleared by
            // later additions.
            var tapShotCtrl = refShotCtrlList[0] as DRTapShotCtrl;
            if (tapShotCtrl != null) {
                tapShotCtrl.TapShotOnly = true;
            }
        }
    }

    public void KickLastTiming()
    {
        // Calls Fire on each DRChargeCtrl in ShotCtrlList and leaves other controllers untouched.
        foreach(DRShotCtrl shotCtrl in ShotCtrlList) {
            DRChargeCtrl charge = shotCtrl as DRChargeCtrl;
            if (charge != null) {
                shotCtrl.Fire();
            }
        }

    }
    protected void SetupGun(List<DRData.DRDataGun> gunList, bool IsEnableTouchControl,
                                          bool IsActiveOnTouch, bool IsMultiBulletTime, DRData.DRDataGunSet gunSet)
    {
        SetupGun(ShotCtrlList, ShotOptionCtrlList, PlayerCtrl, gunList, IsEnableTouchControl, IsActiveOnTouch, IsMultiBulletTime, gunSet);
    }

    protected void SetupIgnoreShot()
    {
        // 無視ショット設定
        PlayerCtrl.IgnoreShotElapsedTime = 0f;
        PlayerCtrl.IgnoreShotActive = true;
    }

    private float InputToLocalX(float inputX)
    {
        // Keeps the player's screen y and depth, swaps in the input x and converts back to world
        // space, so the result lies at the player's distance from the 3D camera.
        Vector3 inputScreen = DRPhaseManager.Inst.Ref3DCamera.WorldToScreenPoint(PlayerTrans.position);
        inputScreen.x = inputX;
        Vector3 inputWorld = DRPhaseManager.Inst.Ref3DCamera.ScreenToWorldPoint(inputScreen);

        Vector3 originalPos = PlayerTrans.localPosition;
        // The player transform is moved to that world point only so Unity computes the matching
        // local x through its parent, then restored before anything else reads it.
        PlayerTrans.position = inputWorld;
        Vector3 inputLocal = PlayerTrans.localPosition;
        PlayerTrans.localPosition = originalPos;

        return inputLocal.x;
    }

    private void FlashingPlayer()
    {
        //---------- フィールド等の一部のショットは状態をリセットしない ----------
        for (int i = 0; i < ShotCtrlList.Count; ++i) {
            // Controllers with missing gun or shot data are skipped; all others except Field,
            // ControllableField, Option, BulletTime and Charge types have their shot state reset
            // on every stunned frame.
            if (ShotCtrlList[i] == null || ShotCtrlList[i].GunData == null) continue;
            if (ShotCtrlList[i].GunData != null) {
                if (ShotCtrlList[i].GunData.Shot == null) continue;
                if (ShotCtrlList[i].GunData.Shot.Type == DRData.EShotType.Field) continue;
                if (ShotCtrlList[i].GunData.Shot.Type == DRData.EShotType.ControllableField) continue;
                if (ShotCtrlList[i].GunData.Shot.Type == DRData.EShotType.Option) continue;
                if (ShotCtrlList[i].GunData.Shot.Type == DRData.EShotType.BulletTime) continue;
                if (ShotCtrlList[i].GunData.Shot.Type == DRData.EShotType.Charge) continue;
            }
            ShotCtrlList[i].ResetShotState();
        }
        //---------------------------------------------------------------------------

        flashIntervalTime += DRTime.deltaTime[(int)TimeScaleType.Shot];

        // Sets the blink period: with a shot delta of 0.02 the sum passes 0.05 on the third frame
        // and alpha toggles between 1 and 0, so the player is visible and invisible for about
        // three frames each.
        if (flashIntervalTime > 0.05f) {
            flashIntervalTime = 0f;
            isFlashing = !isFlashing;

            float alphaForFlash = (isFlashing) ? 1.0f : 0.0f;
            PlayerCtrl.SetRenderVertexAlpha(alphaForFlash);
        }
    }

    private void MoveAttack(float deltaTime)
    {
        // Movement is skipped while a unison runs, while the player unit's time scale is 0, while
        // a command button is held, during fever soul, while bound and while a tap shot is active.
        if (PlayerCtrl.IsUnison) {
            return;
        }

        // 操作しない時
        if (DRTime.GetTimeScale(DRTime.Group.PlayerUnit) == 0f) {
            return;
        }

        if (isUserPressingCommandButton) {
            return;
        }

        if (DRPlayerManager.Inst.IsFeverSoulInPlay) {
            return;
        }

        if (PlayerCtrl.IsBound) {
            return;
        }

        if (PlayerCtrl.IsTapShot) {
            return;
        }

        // Same-finger mode polls the primary mouse button instead of using drag events, and steers
        // only while the pointer is in the lower 40% of the screen, measured from the bottom in
        // Unity screen coordinates.
        if (DRConstant.ImprovePlayerMoveSameFinger) {
            if (Input.GetMouseButton(0)) {
                if (Input.mousePosition.y / Screen.height < 0.4f) {
                    Vector3 localPos = PlayerTrans.localPosition;
                    float inputLocalX = InputToLocalX(Input.mousePosition.x);
                    const float moveSpeed = 80;

                    // The player moves toward the pointer's local x by at most 80 units per second
                    // and is then clamped to -5..5. Example: deltaTime 0.02 allows 1.6, so a
                    // player at x 0 with the pointer at x 3 ends at 1.6.
                    float distance = moveSpeed * deltaTime;
                    float moveX = Mathf.Clamp(inputLocalX - localPos.x, -distance, distance);

                    localPos.x = Mathf.Clamp(
                        localPos.x + moveX,
                        -5f,
                        5f
                    );
                    PlayerTrans.localPosition = localPos;

                    if (PlayerCtrl.AnimCtrl.RefLowPriorityCurrentType != DRConstant.AnimType.Walk) {
                        PlayerCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Walk, false);
                    }
                }
            }
        } else {
            if (moveMode != MoveMode.None) {
                if (PlayerCtrl.AnimCtrl.RefLowPriorityCurrentType != DRConstant.AnimType.Walk &&
                    (PlayerCtrl.IsLying) == false) {
                    PlayerCtrl.AnimCtrl.PlayAnim(DRConstant.AnimType.Walk, false);
                }

                // A flying attack moves by its own logic toward destinationX unless it is fixed;
                // otherwise a standing player jumps straight to the clamped target and a lying
                // player keeps its position.
                if (PlayerCtrl.IsFlyingAttack) {
                    if (flyingAttack.IsFixedAttack() == false) {
                        flyingAttack.Move(deltaTime, destinationX);
                    }
                } else {
                    if (PlayerCtrl.IsLying == false) {
                        Vector3 nextPos = PlayerTrans.localPosition;

                        nextPos.x = Mathf.Clamp(
                            destinationX,
                            -5f,
                            5f
                        );

                        PlayerTrans.localPosition = nextPos;
                    }
                }
            } else {
                // Without a drag, a flying attack that is not fixed still moves, with no target.
                if (PlayerCtrl.IsFlyingAttack) {
                    if (flyingAttack.IsFixedAttack() == false) {
                        flyingAttack.Move(deltaTime);
                    }
                }
            }
        }
    }

    private void MoveForward()
    {
        // A z greater than or equal to -7 counts as arrived; below that, the player steps toward
        // -7 by up to 0.6 units per frame, not scaled by time. Example: from z -10 the player
        // reaches -7 in five frames.
        if (-7f <= PlayerTrans.localPosition.z) {
            if (PlayerCtrl.IsArivedForwerdZPos == false) {
                PlayerCtrl.IsArivedForwerdZPos = true;
            }

            return;
        }

        PlayerCtrl.IsArivedForwerdZPos = false;

        float nextZ = Mathf.MoveTowards(PlayerTrans.localPosition.z, -7f, 0.6f);
        PlayerTrans.localPosition = new Vector3(PlayerTrans.localPosition.x, PlayerTrans.localPosition.y, nextZ);
    }


    private void DespawnForetasteShotEffect()
    {
        // Called every frame while CanUseShot is false; null entries are skipped here, not
        // removed.
        for (int i = 0; i < ShotCtrlList.Count; ++i) {
            if (ShotCtrlList[i] != null) {
                ShotCtrlList[i].DespawnForetasteEffect();
            }
        }

        for (int i = 0; i < ShotOptionCtrlList.Count; ++i) {
            if (ShotOptionCtrlList[i] != null) {
                ShotOptionCtrlList[i].DespawnForetasteEffect();
            }
        }
    }

    private void UpdateStunned(float deltaTime)
    {
        // The timer drops every frame even when not stunned, so it can go below zero; OnStartCmd
        // resets it to 0.
        PlayerCtrl.StunDuration -= deltaTime;

        if (IsStunned) {
            // When the timer has run out, the player is made fully visible and the stun is
            // cleared; command buttons reappear only if DRUtility.IsPlayerInputting reports no
            // input.
            if (PlayerCtrl.StunDuration <= 0f) {
                PlayerCtrl.SetRenderVertexAlpha(1.0f);  // 点滅処理を止めて、完全に見えるようにする

                // 点滅終了
                IsStunned = false;

                // 操作ボタンを表示
                if (DRUtility.IsPlayerInputting() == false) {
                    DRPlayerManager.Inst.ShowUnitCommandButtons(true, false);
                }
            } else {
                // Until then, each frame blinks the player and resets most shot states.
                FlashingPlayer();
            }
        }
    }

    public static void UpdateShotCtrl(List<DRShotCtrl> shotCtrlList, List<DRShotOptionCtrl> shotOptionCtrlList, bool isStunned)
    {
        // Null entries are removed in place and i is stepped back, so the element that slides into
        // slot i is not skipped. Example: [A, null, B] updates A, removes the null, then updates B
        // at index 1.
        for (int i = 0; i < shotCtrlList.Count; ++i) {
            if (shotCtrlList[i] != null) {
                shotCtrlList[i].Update();
            }
            else {
                shotCtrlList.RemoveAt(i);
                i--;
            }
        }

        for (int i = 0; i < shotOptionCtrlList.Count; ++i) {
            if (shotOptionCtrlList[i] != null) {
                // Options receive the stun flag before each update; shot controllers do not.
                shotOptionCtrlList[i].IsPlayerStunned = isStunned;
                shotOptionCtrlList[i].Update();
            }
            else {
                shotOptionCtrlList.RemoveAt(i);
                i--;
            }
        }
    }


    private void UpdateShotCtrl()
    {
        UpdateShotCtrl(ShotCtrlList, ShotOptionCtrlList, isStunned);
    }

    private int GetFirstFireShotIdx()
    {
        // 最初の発射までの時間が最も短いもの
        float mindelay = 99999.9f;
        int idx = -1;

        for(int i = 0; i < ShotCtrlList.Count; i++)
        {
            // First-fire time is FirstFireDelay plus ChargeTime. The smallest wins, and on a tie
            // the earlier index stays because the test is strict. Example: 0.5 + 0 and 0.2 + 0.5
            // give 0.5 and 0.7, so index 0; an empty list returns -1.
            float firstdelay = ShotCtrlList[i].GunData.FirstFireDelay + ShotCtrlList[i].GunData.ChargeTime;
            if(firstdelay < mindelay)
            {
                mindelay = firstdelay;
                idx = i;
            }
        }

        return idx;
    }

    private void SetEnableFirstShotAction()
    {
        FirstShotIdx = GetFirstFireShotIdx();
        if (FirstShotIdx == -1) {
            return;          
        }

        if (FirstShotIdx >= ShotCtrlList.Count) {
            return;
        }

        // Only the first-firing controller gets the rapid shot action flag.
        ShotCtrlList[FirstShotIdx].IsEnbaleRapidShotAction = true;        
    }
}
