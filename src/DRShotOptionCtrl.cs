/*
 * Drives option shots: companion objects placed beside the player, each running its own ordinary
 * DRShotCtrl guns. The Always state waits until the player's entrance ends (or viewer mode), then
 * builds one option per gun set. From then on it updates each option's guns every frame and adds
 * looping effects after a short delay. Update repositions options every frame, either at fixed
 * offsets around the player or by trailing the player's path, replaying its turning points so the
 * options retrace the route. Touch control toggles effects through SetOptionVisible, and OnDisable
 * destroys the option objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// オプション攻撃をコントロールする
/// </summary>
public class DRShotOptionCtrl : /*DRMonoBehaviour*/DRShotCtrl {

  /// <summary>
  /// One entry per non-null gun set, in gun-set order; the list index is also the slot used to
  /// space the options.
  /// </summary>
  public List<ShotOptionObject> ShotObjList { get; private set; }

  public DRData.DRDataShotOption ShotData { get; private set; }

  /// <summary>
  /// False until the player's entrance finishes; Follow positioning only records history while this
  /// is false.
  /// </summary>
  private bool IsAbleMovePlayer;
  /// <summary>
  /// Player positions from the previous and current frame, refreshed by UpdatePlayerPosHistory;
  /// their x difference drives Follow movement.
  /// </summary>
  private Vector3 BeforePlayerPosition;
  private Vector3 CurrentPlayerPosition;
  /// <summary>
  /// Parallel to ShotObjList by index; SetPosFollow creates it lazily and pads it.
  /// </summary>
  private List<OptionFollowData> OptionFollowDataList;

  /// <summary>
  /// 各種インターフェース
  /// </summary>
  public class ShotOptionObject {
    public GameObject OptionObj;
    public DROptionShotEffectContainer EffectContainer;
    public List<DRShotCtrl> ShotCtrlList = new List<DRShotCtrl>();

    /// <summary>
    /// Written whenever the option is placed; UpdateMove snaps x to it and keeps y and z.
    /// </summary>
    public float MovementTargetX;
    public Transform MyTrans;

    public void UpdateMove() {
      this.MyTrans.localPosition = new Vector3(this.MovementTargetX, this.MyTrans.localPosition.y, this.MyTrans.localPosition.z);
    }
  }

  public override void Update() {
    base.Update();
    UpdateOptionPos();
  }

  public override void OnDisable() {
    base.OnDisable();
    foreach (var option in ShotObjList) {
      if (option.OptionObj != null) {
        UnityEngine.Object.Destroy(option.OptionObj);
      }
    }
  }

  protected override void InitializeStateMachine() {
    // Rebuilt on every initialization, so the list starts empty each run.
    ShotObjList = new List<ShotOptionObject>();
    ShotData = GunData.Shot as DRData.DRDataShotOption;

    if (this.StateMachine == null) {
      this.StateMachine = new DRShotStateMachine(this);
      StateMachine.IsAutoStateChange = true;

      this.StateList = new List<DRState<DRShotCtrl>>();
      StateList.Add(new DRAlways());
      StateList.Add(new DRFinished());
    }

    // ChangeShotState switches only when IsAutoStateChange is true; that flag is set when the
    // machine is built above.
    StateMachine.ChangeShotState(StateList[(int)DRConstant.ShotTapStateType.Always]);
  }

  public override void Fire() {
  }

  // Visible/Invisible
  protected override void PlayInputActon(bool IsInput) {
    // Touches show or hide option effects only while touch control is enabled.
    if (IsEnableTouchControl) {
      SetOptionVisible(!IsDisableShotByTouchControl);
    }
  }

  private GameObject CreateOption() {
    GameObject optionObj = new GameObject("Shot");
    optionObj.transform.parent = DRBattleUtility.Inst.RefShotParentTrans;
    optionObj.layer = DRBattleUtility.Inst.RefShotParentTrans.gameObject.layer;

    // In the shot viewer, the dummy object's position is used in place of the player's.
    if (DRBattleUtility.IsShotViewerMode) {
      optionObj.transform.localPosition = DRBattleUtility.Inst.DummyObj.transform.localPosition;
    } else {
      if (PlayerCtrl != null) {
        optionObj.transform.localPosition = PlayerCtrl.PlayerObjTrans.localPosition;
      }
    }

    return optionObj;
  }

  /// <summary>
  /// Initial placement for option idx, which must already be in ShotObjList. A Follow option
  /// starting at x&lt;0 is pushed right by 1.25·(idx+1), otherwise left; e.g. idx 1 at x=0.5 moves
  /// to 0.5−2.5=−2.0. Fixed options are all placed by SetPosFixed.
  /// </summary>
  private void InitOptionPos(int idx) {
    if (ShotData == null) {
      return;
    }
    if (ShotObjList.Count <= idx) {
      return;
    }
    var trans = ShotObjList[idx].MyTrans;
    switch (ShotData.OptionType) {
      case DRData.EOptionType.Follow:
        if (trans.localPosition.x < 0.0f) {
          trans.localPosition += new Vector3(OptionFollowDistance * (idx + 1), 0.0f, 0.0f);
        } else {
          trans.localPosition += new Vector3(-OptionFollowDistance * (idx + 1), 0.0f, 0.0f);
        }

        if (ShotObjList[idx].OptionObj != null) {
          ShotObjList[idx].MovementTargetX = trans.localPosition.x;
        }
        break;
      case DRData.EOptionType.Fixed:
        SetPosFixed();
        break;
      default:
        break;
    }
  }

  /// <summary>
  /// Sets both history points to one position, so the first Follow update measures zero movement.
  /// </summary>
  private void ResetPlayerMovementHistory() {
    if (DRBattleUtility.IsShotViewerMode) {
      CurrentPlayerPosition = BeforePlayerPosition = DRBattleUtility.Inst.DummyObj.transform.localPosition;
    } else {
      if (PlayerCtrl != null) {
        CurrentPlayerPosition = BeforePlayerPosition = PlayerCtrl.transform.localPosition;
      }
    }
  }

  private void UpdateOptionPos() {
    if (ShotData == null) {
      return;
    }
    switch (ShotData.OptionType) {
      case DRData.EOptionType.Follow:
        SetPosFollow();
        break;
      case DRData.EOptionType.Fixed:
        SetPosFixed();
        break;
      default:
        break;
    }
  }

  /// <summary>
  /// Alternates options left and right of the player at growing distances: offset = 1.2·(1 + idx/2)
  /// with integer division, negated for even idx. So idx 0 → −1.2, idx 1 → +1.2, idx 2 → −2.4, idx
  /// 3 → +2.4. y is forced to the shared shot height and z follows the player.
  /// </summary>
  private void SetPosFixed() {
    for (int idx = 0; idx < ShotObjList.Count; ++idx) {
      ShotOptionObject option = ShotObjList[idx];

      // Stays zero outside the viewer when there is no player, so the options then sit around the
      // origin.
      Vector3 playerPosition = Vector3.zero;

      if (DRBattleUtility.IsShotViewerMode) {
        playerPosition = DRBattleUtility.Inst.DummyObj.transform.localPosition;
      } else {
        if (PlayerCtrl != null) {
          playerPosition = PlayerCtrl.PlayerObjTrans.localPosition;
        }
      }

      float targetX = OptionFixedDistance * (1 + idx / 2);
      if ((idx % 2) == 0) {
        targetX *= -1.0f;
      }
      targetX += playerPosition.x;

      Vector3 localPosition = new Vector3(targetX, DRConstant.BattleShotHeight, playerPosition.z);

      if (option.OptionObj != null) {
        option.MyTrans.localPosition = localPosition;
        option.MovementTargetX = localPosition.x;
      }
    }
  }

  public bool IsPlayerStunned = false;
  /// <summary>
  /// Trailing movement in integer thousandths. Each frame, the player's |Δx| is the budget each
  /// option may move, spent walking toward that option's next recorded turning point; reaching one
  /// loads the next from its queue. With no turning point left, the option snaps beside the player
  /// at (idx+1)·1.25 on the side it is already on.
  /// </summary>
  private void SetPosFollow() {
    UpdatePlayerPosHistory();

    // Before the entrance ends only the history advances, so the first real frame measures from
    // the latest position.
    if (!IsAbleMovePlayer) {
      return;
    }

    float moveX = CurrentPlayerPosition.x - BeforePlayerPosition.x;

    // Movement under one thousandth truncates to 0 and leaves the options still.
    int moveDistance = OptionFollowData.GetRatingIntPosition(moveX < 0.0f ? -moveX : moveX);
    if (moveDistance == 0) {
      return;
    }

    Vector3 playerPosition = PlayerCtrl.transform.localPosition;
    int targetPositionX = OptionFollowData.GetRatingIntPosition(playerPosition.x);

    if (OptionFollowDataList == null) {
      OptionFollowDataList = new List<OptionFollowData>();
    }

    // Adds tracking for options created since the last frame, seeded at the current player
    // position.
    while (OptionFollowDataList.Count < ShotObjList.Count) {
      OptionFollowDataList.Add(new OptionFollowData(playerPosition));
    }

    for (int idx = 0; idx < ShotObjList.Count; ++idx) {
      OptionFollowDataList[idx].UpdateFollowData(playerPosition);

      if (!OptionFollowDataList[idx].NextReturnPositionX.HasValue) {
        OptionFollowDataList[idx].UpdateNextReturnPositionX();
      }

      int leftMove = moveDistance;
      while (leftMove > 0.0f) {
        int currentPositionX = OptionFollowData.GetRatingIntPosition(ShotObjList[idx].MyTrans.localPosition.x);
        if (OptionFollowDataList[idx].NextReturnPositionX != null) {
          int targetPos = (int)OptionFollowDataList[idx].NextReturnPositionX;

          int distance = targetPos - currentPositionX;
          int absDistance = distance > 0.0f ? distance : -distance;
          int nowMove = leftMove;
          // A turning point closer than the remaining budget is reached in this step: the option
          // moves exactly onto it, loads the next point, and spends the rest on the next loop
          // pass. E.g. budget 300 with a point 120 away: move 120, and 180 remains.
          if (absDistance < leftMove) {
            nowMove = absDistance;
            OptionFollowDataList[idx].UpdateNextReturnPositionX();
          }

          float direction = distance > 0.0f ? 1.0f : -1.0f;
          ShotObjList[idx].MyTrans.localPosition = new Vector3(
            ShotObjList[idx].MyTrans.localPosition.x + direction * OptionFollowData.GetRatingFloatPosition(nowMove),
            ShotObjList[idx].MyTrans.localPosition.y,
            ShotObjList[idx].MyTrans.localPosition.z);
          leftMove -= nowMove;

        } else {
          // Keeps the option on its current side of the player; an option at exactly the player's
          // x goes to the negative side.
          int signX = currentPositionX > targetPositionX ? 1 : -1;
          int movedTargetPosition = targetPositionX + signX * OptionFollowData.GetRatingIntPosition(OptionFollowDistance) * (idx + 1);
          ShotObjList[idx].MyTrans.localPosition = new Vector3(
            OptionFollowData.GetRatingFloatPosition(movedTargetPosition),
            ShotObjList[idx].MyTrans.localPosition.y,
            ShotObjList[idx].MyTrans.localPosition.z);

          OptionFollowDataList[idx].UpdateNextReturnPositionX();
          // Snapping uses up the whole budget for this option this frame.
          leftMove = 0;
        }
      }
    }
  }

  /// <summary>
  /// Must run once per frame before movement is measured. Without a player, current keeps its old
  /// value, so the measured movement is zero.
  /// </summary>
  private void UpdatePlayerPosHistory() {
    BeforePlayerPosition = CurrentPlayerPosition;
    if (PlayerCtrl != null) {
      CurrentPlayerPosition = PlayerCtrl.MyTransform.localPosition;
    }
  }

  /// <summary>
  /// Returns null for a null parent. Picks a pooled effect by the player's class and phase: each
  /// class owns three consecutive OptionEffect slots, so index = class start + EffectType, e.g.
  /// Ninja_Start + Effect_Loop for a Ninja loop. Without a player the class is Knight; a class
  /// missing from the switch keeps the Wizard set.
  /// </summary>
  private DRRecycleEffect CreateOptionEffect(GameObject ParentObject, EffectType Type, bool IsSetParent = true) {
    if (ParentObject == null) {
      return null;
    }

    int effectIdx = (int)OptionEffect.Wizard_Start;
    DRData.EClass effectType = DRData.EClass.Knight;
    if (PlayerCtrl != null) {
      effectType = PlayerCtrl.UnitData.Class;
    }
    switch (effectType) {
      case DRData.EClass.Knight:  effectIdx = (int)OptionEffect.Knight_Start; break;
      case DRData.EClass.Wizard:  effectIdx = (int)OptionEffect.Wizard_Start; break;
      case DRData.EClass.Ninja:   effectIdx = (int)OptionEffect.Ninja_Start; break;
      case DRData.EClass.Angel:   effectIdx = (int)OptionEffect.Angel_Start; break;
      case DRData.EClass.Demon:   effectIdx = (int)OptionEffect.Devil_Start; break;
    }

    effectIdx += (int)Type;

    DRRecycleEffect effect = DRObjectRecycleManager.Inst.GetShotOptionEffect(effectIdx);
    effect.TimeGroup = DRTime.Group.PlayerShot;
    if (IsSetParent) {
      effect.MyTransform.parent = ParentObject.transform;
    }
    effect.MyTransform.localPosition = Vector3.zero;
    effect.MyTransform.localScale = Vector3.one;
    // Tinted from the shot's element.
    effect.EffectColor = DRUtility.AttributeToColor(ShotData.Element);

    effect.Play();

    return effect;
  }


  /// <summary>
  /// Showing creates a start effect only for options that lack one, and clears their end effect.
  /// Hiding despawns start and loop effects. Options with no effect container are skipped. Loop
  /// effects return through DRAlways.Update, which adds missing ones while touch control is not
  /// disabling shots.
  /// </summary>
  private void SetOptionVisible(bool IsVisible) {
    if (IsVisible) {
      foreach (var option in ShotObjList) {

        if (option.EffectContainer == null) {
          continue;
        }

        if (option.EffectContainer.StartEffect == null) {
          var effect = CreateOptionEffect(option.OptionObj, EffectType.Effect_Start, true);
          if (effect != null) {
            option.EffectContainer.StartEffect = effect;
          }
          if (option.EffectContainer.EndEffect != null) {
            option.EffectContainer.EndEffect.Despawn();
            option.EffectContainer.EndEffect = null;
          }
        }
      }
    } else {
      foreach (var option in ShotObjList) {

        if (option.EffectContainer == null) {
          continue;
        }

        if (option.EffectContainer.StartEffect != null) {
          option.EffectContainer.StartEffect.Despawn();
          option.EffectContainer.StartEffect = null;
        }
        if (option.EffectContainer.LoopEffect != null) {
          option.EffectContainer.LoopEffect.Despawn();
          option.EffectContainer.LoopEffect = null;
        }
      }
    }
  }

  private static DRShotOptionCtrl CastCtrl(DRShotCtrl ctrl) {
    return ctrl as DRShotOptionCtrl;
  }

  /// <summary>
  /// True when every non-null particle system has stopped, or when there are none to check.
  /// </summary>
  private static bool IsEndEffect(DRRecycleEffect effect) {

    if (effect.ParticleSystems == null) {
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

  /// <summary>
  /// オプション弾のエフェクト、モード定義
  /// </summary>
  private enum EffectType {
    Effect_Start,
    Effect_Loop,
    Effect_End,
  }
  //                開始                   持続                   終了                   
  private enum OptionEffect {
    Knight_Start, Knight_Loop, Knight_End,
    Wizard_Start, Wizard_Loop, Wizard_End,
    Ninja_Start, Ninja_Loop, Ninja_End,
    Angel_Start, Angel_Loop, Angel_End,
    Devil_Start, Devil_Loop, Devil_End,
  };

  /***********************************************************
   * 各種 定数・インターフェース定義
   ***********************************************************/
  private static float OptionFollowDistance = 1.25f;
  /// <summary>
  /// Base gap for Fixed options; each further left/right pair steps out by this amount again.
  /// </summary>
  private static float OptionFixedDistance = 1.2f;
  /// <summary>
  /// Per-option record of where the player turned around, so a trailing option can retrace the
  /// path. Positions are ints in thousandths so they compare exactly; e.g. x=1.2345 becomes 1234,
  /// truncated toward zero.
  /// </summary>
  private class OptionFollowData {
    private Queue<int> PlayerReturnQueueX;
    private int BeforePlayerPositionX;
    private int BeforeMoveDirectionX;

    public OptionFollowData(Vector3 playerPosition) {
      PlayerReturnQueueX = new Queue<int>();
      int playerPositionX = GetRatingIntPosition(playerPosition.x);
      // The first target is where the player stood when tracking began. BeforeMoveDirectionX is
      // seeded with this position value, so the first move counts as a turn when its sign is
      // opposite to it.
      this.NextReturnPositionX = playerPositionX;
      BeforePlayerPositionX = playerPositionX;
      BeforeMoveDirectionX = playerPositionX;

      // With the same position, moveX is 0, so this call changes nothing.
      this.UpdateFollowData(playerPosition);
    }

    public static float POSITION_RATE = 1000.0f;

    public static int GetRatingIntPosition(float value) {
      return (int)(value * POSITION_RATE);
    }

    public static float GetRatingFloatPosition(int value) {
      return value / POSITION_RATE;
    }

    public int ? NextReturnPositionX { get; private set; }

    public void UpdateFollowData(Vector3 playerPosition) {
      int playerPositionX = GetRatingIntPosition(playerPosition.x);

      int moveX = playerPositionX - BeforePlayerPositionX;
      // Zero movement is ignored, so standing still does not reset the last direction.
      if (moveX < 0 || 0 < moveX) {
        // もし動き方向が変わった場合は引き返したポイントを保存する
        if (moveX * BeforeMoveDirectionX < 0) {
          PlayerReturnQueueX.Enqueue(BeforePlayerPositionX);
        }
        // Stores the raw signed delta; only its sign matters in the product test. E.g. +50
        // followed by −30 gives −1500 < 0, so the earlier position is queued as a turning point.
        BeforeMoveDirectionX = moveX;
        BeforePlayerPositionX = GetRatingIntPosition(playerPosition.x);
      }
    }

    /// <summary>
    /// Sets null when the queue is empty, which makes SetPosFollow snap the option beside the
    /// player instead.
    /// </summary>
    public void UpdateNextReturnPositionX() {
      this.NextReturnPositionX = null;
      if (PlayerReturnQueueX.Count > 0) {
        this.NextReturnPositionX = PlayerReturnQueueX.Dequeue();
      }
    }
  }

  /***********************************************************
   * 各種状態
   ***********************************************************/
  private class DRAlways : DRState<DRShotCtrl> {
    /// <summary>
    /// Adds frame time until it reaches 0.1 seconds, after which loop effects may be added; it
    /// advances once per option per frame, so with more options it reaches 0.1 sooner.
    /// </summary>
    private float LocalTime;
    private DRShotOptionCtrl OptionCtrl;
    public DRAlways() : base((int)DRConstant.ShotTapStateType.Always, DRConstant.ShotTapStateType.Always.ToString()) {
    }

    public override void Enter(DRShotCtrl owner) {
      base.Enter(owner);
      OptionCtrl = CastCtrl(owner);
      OptionCtrl.ShotData = OptionCtrl.GunData.Shot as DRData.DRDataShotOption;

      OptionCtrl.ShotObjList.Clear();

      this.LocalTime = 0.0f;
      // 最初は移動不可能
      OptionCtrl.IsAbleMovePlayer = false;

      // Seeds both history points, so the first Follow frame sees no jump.
      OptionCtrl.ResetPlayerMovementHistory();
    }

    public override void Update(DRShotCtrl owner) {
      base.Update(owner);

      if (OptionCtrl == null) {
        return;
      }

      // プレイヤー出現モーションが終了していない場合はオプション影響を出さない
      if (OptionCtrl.IsAbleMovePlayer == false) {
        // On the first frame this holds, the options are built and their effects hidden; the
        // options and their guns exist only from then on.
        if (DRBattleUtility.IsShotViewerMode || OptionCtrl.PlayerCtrl.IsArivedForwerdZPos == true) {
          this.InitOptionObject();
          // Options start hidden; their start effects come from SetOptionVisible(true).
          OptionCtrl.SetOptionVisible(false);
          OptionCtrl.IsAbleMovePlayer = true;
        } else {
          return;
        }
      }

      foreach (var option in OptionCtrl.ShotObjList) {
        if (this.LocalTime < 0.1f) {
          this.LocalTime += UnityEngine.Time.deltaTime;
        } else {
          if (option.EffectContainer.LoopEffect == null) {
            if (!OptionCtrl.IsDisableShotByTouchControl) {
              var effect = OptionCtrl.CreateOptionEffect(option.OptionObj, EffectType.Effect_Loop, true);
              if (effect != null) {
                option.EffectContainer.LoopEffect = effect;
              }
            }
          }
        }
        this.UpdateShotCtrl(option);
      }
    }

    /// <summary>
    /// The options' gun controllers are driven only from here, and each one's fire count is reset
    /// before its update.
    /// </summary>
    private void UpdateShotCtrl(ShotOptionObject Obj) {
      foreach (var shotCtrl in Obj.ShotCtrlList) {
        shotCtrl.ResetFireCount();
        shotCtrl.Update();
      }
    }

    /// <summary>
    /// Builds one option per non-null gun set; idx counts only the options built, so spacing stays
    /// contiguous. The option is added to ShotObjList before InitOptionPos, which reads it by idx.
    /// Each gun gets its own DRShotCtrl whose laser direction is the gun's position in the set (0,
    /// 1, 2, …).
    /// </summary>
    private void InitOptionObject() {
      int idx = 0;
      foreach (var gunSet in OptionCtrl.ShotData.GunSetList) {
        if (gunSet == null) {
          continue;
        }
        ShotOptionObject option = new ShotOptionObject();
        option.OptionObj = OptionCtrl.CreateOption();
        option.MyTrans = option.OptionObj.transform;
        option.EffectContainer = option.OptionObj.AddComponent<DROptionShotEffectContainer>();
        OptionCtrl.ShotObjList.Add(option);
        OptionCtrl.InitOptionPos(idx);
        int dir = 0;
        foreach (var gun in gunSet.GunList) {
          DRShotCtrl shotCtrl = new DRShotCtrl();

          if (OptionCtrl != null) {
            shotCtrl.IsNormalShotCtrl = OptionCtrl.IsNormalShotCtrl;
          }

          option.ShotCtrlList.Add(shotCtrl);
          shotCtrl.SetLaserShotDirection(dir);
          shotCtrl.InitializeController(OptionCtrl.PlayerCtrl, option, gun, OptionCtrl.IsEnableTouchControl, OptionCtrl.IsActiveOnTouch);
          ++dir;
        }
        ++idx;
      }
    }

    public override void Exit(DRShotCtrl owner) {
      base.Exit(owner);
    }
  }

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
