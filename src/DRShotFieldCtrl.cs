/*
 * Keeps a player's field shot alive as one spawned GameObject instead of firing projectiles.
 * Entering the Always state reads the gun's field data, builds the object with its
 * DRPlayerFieldShot component and collision entry, and starts the barrier sound; OnDisable
 * destroys it and stops the sound. Each frame, Update watches for the end of a stun and rewrites
 * PlayerCtrl.IsFieldShot. Touch input and stun recovery go through SetVisible, which restarts or
 * stops the field's effects and restores or mutes the barrier cue, rebuilding the field only when
 * its component is gone.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRShotFieldCtrl : /*DRMonoBehaviour*/DRShotCtrl {

  private SphereCollider Collider;
  /// <summary>
  /// The one live field; null until the Always state first enters, and SetVisible checks it before
  /// doing any effect work.
  /// </summary>
  private ShotFieldObject ShotObj;

  public DRData.EFieldType FieldType;

  public DRData.DRDataShotField ShotData {
    get;
    private set;
  }

  public List<DRData.DRDataGun> ReflectHomingLaserGunDataList { get; set; }

  /// <summary>
  /// While true, UpdateCollision keeps the player flag off and SetVisible leaves FieldShot.IsEnable
  /// alone; RefreshControlbleField clears it before rebuilding.
  /// </summary>
  public bool IsDestroyField { get; set; }

  /***********************************************************
   * 各種インターフェース
   ***********************************************************/
  public class ShotFieldObject {
    public GameObject FieldObject;
    public DRPlayerFieldShot FieldShot;
    public DRCollisionManager.PlayerShotCollisionCtrl CollisionCtrl;
  }

  /***********************************************************
   * オーバーライド
   ***********************************************************/

  public override void OnDisable() {
    base.OnDisable();
    // Tearing down here means a disabled controller leaves no field object, no IsFieldShot flag
    // and no barrier sound behind.
    DisableField();
  }

  public override void Update() {
    base.Update();

    UpdateStunned();
    // Runs every frame, so this result overrides any earlier SetFieldShotFlag call made in the
    // same frame.
    UpdateCollision();
  }

  protected override void InitializeStateMachine() {
    // The as-cast yields null when the gun's shot data is not field data; DRAlways.Enter repeats
    // this read before building.
    ShotData = GunData.Shot as DRData.DRDataShotField;

    // The machine and both states are built once and reused; later calls only re-enter Always,
    // which creates a new field.
    if (this.StateMachine == null) {
      this.StateMachine = new DRShotStateMachine(this);
      StateMachine.IsAutoStateChange = true;

      this.StateList = new List<DRState<DRShotCtrl>>();
      StateList.Add(new DRAlways());
      StateList.Add(new DRFinished());
    }

    // Relies on the Always enum value being DRAlways' index in StateList, which matches the order
    // of the adds above.
    StateMachine.ChangeState(StateList[(int)DRConstant.ShotTapStateType.Always]);
  }

  /// <summary>
  /// Parents the object under the battle's shot root and copies that root's layer; it is placed at
  /// the player's local position only when a player exists.
  /// </summary>
  private GameObject CreateShotObject() {
    GameObject shotObject = new GameObject("Shot");
    shotObject.transform.parent = DRBattleUtility.Inst.RefShotParentTrans;
    shotObject.layer = DRBattleUtility.Inst.RefShotParentTrans.gameObject.layer;
    if (PlayerCtrl != null) {
      shotObject.transform.localPosition = PlayerCtrl.PlayerObjTrans.localPosition;
    }

    return shotObject;
  }

  /// <summary>
  /// The component gets a back-reference to this controller before Init. The object is then
  /// registered for collision under its shot data type, the barrier sound starts on it, and the
  /// player flag is set.
  /// </summary>
  private void CreateField() {
    FieldType = ShotData.FieldType;
    ShotFieldObject fieldObject = new ShotFieldObject();

    fieldObject.FieldObject = CreateShotObject();
    fieldObject.FieldShot = fieldObject.FieldObject.AddComponent<DRPlayerFieldShot>();
    fieldObject.FieldShot.FieldCtrl = this;
    fieldObject.FieldShot.Init(PlayerCtrl, GunData);

    // With touch control on but not active on touch, the field starts disabled until input shows
    // it.
    if (IsEnableTouchControl && !IsActiveOnTouch) {
      fieldObject.FieldShot.IsEnable = false;
    }

    fieldObject.CollisionCtrl = DRCollisionManager.Inst.AddPlayerShot(fieldObject.FieldShot, fieldObject.FieldShot.ShotData.Type);

    SysGame.Sound.PlaySE("SE_Btl_Field_Barrier", fieldObject.FieldObject);

    ShotObj = fieldObject;

    SetFieldShotFlag(true);
  }

  private static DRShotFieldCtrl CastCtrl(DRShotCtrl ctrl) {
    return ctrl as DRShotFieldCtrl;
  }

  private static bool IsEndEffect(DRRecycleEffect effect) {

    if (effect == null || effect.ParticleSystems == null) {
      return true;
    }

    var isAllStop = true;
    foreach (var ps in effect.ParticleSystems) {
      if (ps == null) {
        continue;
      }
      if (ps.isPlaying) {
        isAllStop = false;
      }

    }

    return isAllStop;
  }

  private void DisableField() {
    if (ShotObj.FieldObject != null) {
      Object.Destroy(ShotObj.FieldObject);
    }
    SetFieldShotFlag(false);

    SysGame.Sound.StopSE("SE_Btl_Field_Barrier");
  }

  /// <summary>
  /// The input value is ignored; visibility follows only whether touch control currently disables
  /// the shot.
  /// </summary>
  protected override void PlayInputActon(bool IsInput) {
    SetVisible(!IsDisableShotByTouchControl);
  }

  /// <summary>
  /// SetVisible uses this when the field's component is gone; clearing the destroy mark first lets
  /// the new field be enabled and flagged normally.
  /// </summary>
  private void RefreshControlbleField() {
    IsDestroyField = false;
    CreateField();
  }

  /// <summary>
  /// Set when the player is seen stunned, so the frame the stun ends is detected exactly once.
  /// </summary>
  private bool IsStunned = false;
  private void UpdateStunned() {
    if (PlayerCtrl && PlayerCtrl.GetIsStunned()) {
      IsStunned = true;
    }
    if (IsStunned) {
      if (PlayerCtrl && !PlayerCtrl.GetIsStunned()) {
        // Recovery shows the field again only if it is not marked destroyed and touch control is
        // not suppressing it.
        if (!IsDestroyField && !IsDisableShotByTouchControl) {
          SetVisible(true);
        }
        IsStunned = false;
      }
    }
  }

  private void UpdateCollision() {
    if (IsDestroyField || (PlayerCtrl != null && PlayerCtrl.GetIsStunned())) {
      SetFieldShotFlag(false);
      return;
    }
    SetFieldShotFlag(!IsDisableShotByTouchControl);
  }


  /// <summary>
  /// Does nothing; the field acts through its registered collision entry.
  /// </summary>
  public override void Fire() {
  }

  public void SetFieldShotFlag(bool IsEnable) {
    if (PlayerCtrl != null) {
      PlayerCtrl.IsFieldShot = IsEnable;
    }
  }

  public void SetVisible(bool IsVisible) {
    if (ShotObj == null) {
      return;
    }

    // A stunned player always loses the flag and the component's enable, whatever IsVisible is;
    // effects and sound are left unchanged.
    if (PlayerCtrl && PlayerCtrl.GetIsStunned()) {
      SetFieldShotFlag(false);
      ShotObj.FieldShot.IsEnable = false;
      return;
    }

    if (IsVisible) {
      // Showing restarts effects from scratch: current effects are despawned, then the start and
      // loop effects are created.
      if (ShotObj.FieldShot != null) {
        ShotObj.FieldShot.DespawnEffect();
        ShotObj.FieldShot.CreateStartEffect();
        ShotObj.FieldShot.CreateLoopEffect();
      } else {
        RefreshControlbleField();
      }

      if (ShotObj.CollisionCtrl != null) {
        ShotObj.CollisionCtrl.UpdateLastPostion();
      }
      // The barrier cue keeps playing while hidden; visibility only switches its volume between 1
      // and 0.
      SysGame.Sound.SetCueVolume("SE_Btl_Field_Barrier", 1.0f);
    } else {

      if (ShotObj.FieldShot) {
        ShotObj.FieldShot.StopLoopEffect();
      }
      SysGame.Sound.SetCueVolume("SE_Btl_Field_Barrier", 0.0f);
    }

    if (IsDestroyField == false) {
      ShotObj.FieldShot.IsEnable = IsVisible;
    }
  }

  /***********************************************************
   * 各種状態
   ***********************************************************/
  private class DRAlways : DRState<DRShotCtrl> {
    public DRAlways() : base((int)DRConstant.ShotTapStateType.Always, DRConstant.ShotTapStateType.Always.ToString()) {
    }

    public override void Enter(DRShotCtrl owner) {
      base.Enter(owner);

      DRShotFieldCtrl fieldCtrl = CastCtrl(owner);
      fieldCtrl.ShotData = fieldCtrl.GunData.Shot as DRData.DRDataShotField;
      fieldCtrl.CreateField();
    }

    public override void Update(DRShotCtrl owner) {
      base.Update(owner);

      DRShotFieldCtrl fieldCtrl = CastCtrl(owner);
      if (fieldCtrl == null) {
        return;
      }
      if (fieldCtrl.ShotObj == null) {
        return;
      }
    }

    public override void Exit(DRShotCtrl owner) {
      base.Exit(owner);
    }
  }

  /// <summary>
  /// Registered so StateList indices line up with the state enum; adds nothing beyond the base
  /// state.
  /// </summary>
  private class DRFinished : DRState<DRShotCtrl> {
    public DRFinished() : base((int)DRConstant.ShotTapStateType.Finished, DRConstant.ShotTapStateType.Finished.ToString()) {
    }

    public override void Enter(DRShotCtrl owner) {
      base.Enter(owner);
    }

    public override void Update(DRShotCtrl owner) {
      base.Update(owner);
    }

    public override void Exit(DRShotCtrl owner) {
      base.Exit(owner);
    }
  }
}
