/*
 * Runs a shot controller's states either directly or from a precomputed timeline. With
 * IsAutoStateChange set, Update defers to the base machine and pauses while the player is stunned.
 * Otherwise InitShotTimeline lays out the gun's cycle as a list of states stamped with times:
 * first-fire delay, charge, burst shots, intervals and finish. Each Update then compares
 * PlayerCtrl.LeftActiveTime (ViewerLeftTime without a player) against those stamps, enters the
 * first entry reached, and updates the global and current states itself.
 */
using System.Collections.Generic;

using UnityEngine;

public class DRShotStateMachine : DRStateMachine<DRShotCtrl> {
  public DRPlayerCtrl PlayerCtrl;
  public DREnemyCtrlBase EnemyCtrl;
  public DRShotCtrl ShotCtrl;
  public DRData.DRDataGun GunData;

  public List<DRShotStateElem> ShotStateList = new List<DRShotStateElem>();
  /// <summary>
  /// The timeline clock used instead of PlayerCtrl.LeftActiveTime when there is no player.
  /// </summary>
  public float ViewerLeftTime;
  public bool IsAutoStateChange;

  /// <summary>
  /// Set when the head timeline entry is RapidFire, or when a state change resets the shot count.
  /// </summary>
  public bool IsForcePlayAnim {
    get;
    set;
  }

  public DRShotStateMachine(DRShotCtrl owner) : base(owner) {
  }

  public override void Update() {
    if (IsAutoStateChange) {
      if (PlayerCtrl && PlayerCtrl.GetIsStunned()) {
        return;
      }
      base.Update();
    } else {
      if (DRBattleUtility.IsShotViewerMode == false && PlayerCtrl == null) {
        return;
      }

      var currentLeftActiveTime = ViewerLeftTime;
      if (PlayerCtrl != null) {
        currentLeftActiveTime = PlayerCtrl.LeftActiveTime;
      }

      // An emptied timeline gets a Finished entry at the current time, so there is always a state
      // to switch to.
      if (this.ShotStateList.Count == 0) {
        this.AddFinishState(currentLeftActiveTime);
      }

      // Entries are appended in time order and removed once entered, so the first due entry is
      // normally the earliest pending one at index 0.
      for (int idx = 0; idx < this.ShotStateList.Count; ++idx) {
        if (currentLeftActiveTime >= this.ShotStateList[idx].Delay) {
          this.ChangeShotStateIdx(idx);
          break;
        }
      }

      // While the player is stunned, state switching above still happens, but state updates are
      // skipped.
      if (PlayerCtrl && PlayerCtrl.GetIsStunned()) {
        return;
      }

      if (stateGlobal != null) {
        this.stateGlobal.Update(this.owner);
      }

      if (stateCurrent != null) {
        this.stateCurrent.Update(this.owner);
      }
    }
  }

  private int NowStateIdx;
  private int PrevStateIdx;
  private bool IsFirst = true;
  /// <summary>
  /// Enters entry idx once, with IsEnter blocking a second entry, then removes the entry at the
  /// previously stored index. Both indices start at 0, so entering index 0 removes that same entry,
  /// and each entry is used up as soon as its state is entered.
  /// </summary>
  private void ChangeShotStateIdx(int idx) {
    if (this.ShotStateList[idx].IsEnter == false) {
      return;
    }

    CheckResetShootNum(idx);

    PrevStateIdx = NowStateIdx;
    NowStateIdx = idx;

    if (NowStateIdx >= 0) {
      ShotStateList[NowStateIdx].IsEnter = false;
    }
    if (PrevStateIdx >= 0) {
      ShotStateList.RemoveAt(PrevStateIdx);
    }
  }

  /// <summary>
  /// The count is reset when touch control disables the shot, when there is no player, or when the
  /// player is not stunned. Only a stunned player with touch control not disabling the shot keeps
  /// the count. Both paths enter the same state, and resetting also forces the animation.
  /// </summary>
  private void CheckResetShootNum(int idx) {
    bool bResetNum = false;

    // オートの場合は発射数をリセットする
    if (ShotCtrl.IsDisableShotByTouchControl) {
      bResetNum = true;
    }

    // プレイアブルショットビューア用
    if (PlayerCtrl == null) {
      bResetNum = true;
    } else if (PlayerCtrl.GetIsStunned() == false) {
      bResetNum = true;
    }

    if (bResetNum == false) {
      ChangeState(ShotCtrl.StateList[(int)ShotStateList[idx].StateId]);
    } else {
      // 魔弾使用時発射数に引っかかって弾が出ない問題を修正
      ShotCtrl.ResetNowShotNum();

      ChangeState(ShotCtrl.StateList[(int)ShotStateList[idx].StateId]);
      IsForcePlayAnim = true;
    }
  }

  /// <summary>
  /// Direct changes take effect only in auto mode; timeline-driven machines ignore them.
  /// </summary>
  public void ChangeShotState(DRState<DRShotCtrl> newState) {
    if (IsAutoStateChange == false) {
      return;
    }
    this.ChangeState(newState);
  }

  /// <summary>
  /// ショットが参照できるような、説明書き的なもの
  /// 時間当たりの処理予測表を作って、該当したタイミングでメソッド呼び出しする、みたいな？？
  /// </summary>
  public virtual void InitShotTimeline(DRShotCtrl ctrl) {
    // Must run before timeline-mode Update, which reads the PlayerCtrl and ShotCtrl set here.
    this.ShotCtrl = ctrl;
    this.GunData = ctrl.GunData;
    this.PlayerCtrl = ctrl.PlayerCtrl;
    this.EnemyCtrl = ctrl.EnemyCtrl;

    if (DRBattleUtility.IsShotViewerMode == false && PlayerCtrl == null) {
      return;
    }

    // 最初は出現モーションが終了していない
    if (PlayerCtrl != null && PlayerCtrl.LeftActiveTime > 0.0f) {
      // A player already into its active time means this is not the first cycle, so entries
      // already passed are trimmed below.
      IsFirst = false;
    }

    ShotStateList.Clear();

    float currentTimeline = 0.0f;

    // 発射前
    this.AddShotState(currentTimeline, (int)DRConstant.ShotStateType.FirstShotTiming);

    // 初回発射待機
    currentTimeline += GunData.FirstFireDelay;

    // 発射回数分発動
    var fireCount = (GunData.FireCount.HasValue) ? GunData.FireCount.Value : 0;
    // A missing FireCount means no fire cycles, leaving only the FirstShotTiming entry.
    for (var idx = 0; idx < fireCount; ++idx) {
      // 発射前待機
      if (GunData.ChargeTime > 0.0f) {
        AddShotState(currentTimeline, (int)DRConstant.ShotStateType.ShotForetasteTime);
        currentTimeline += GunData.ChargeTime;
      }

      // 発射 // 連射
      for (var burstLoop = 0; burstLoop < GunData.BurstCount; ++burstLoop) {
        AddShotState(currentTimeline, (int)DRConstant.ShotStateType.RapidFire);
        // No gap follows the last shot of a burst, so the next entry shares its time.
        if (burstLoop < GunData.BurstCount - 1) {
          currentTimeline += GunData.BurstInterval;
        }
      }

      if (idx >= fireCount - 1) {
        AddShotState(currentTimeline, (int)DRConstant.ShotStateType.Finished);
        // 最後はわずかに余裕をもっておく
        currentTimeline += DRConstant.ActiveTimeExtension;
        break;
      }

      // 次発射待機
      AddShotState(currentTimeline, (int)DRConstant.ShotStateType.ShotInterval);
      currentTimeline += GunData.FireInterval;
    }

    if (PlayerCtrl != null && !IsFirst) {
      var currentLeftActiveTime = PlayerCtrl.LeftActiveTime;
      // Drops entries whose time has already been reached, so a cycle rebuilt mid-activity resumes
      // instead of replaying earlier states; --idx offsets the shift after RemoveAt.
      for (int idx = 0; idx < this.ShotStateList.Count; ++idx) {
        if (this.ShotStateList[idx].Delay <= currentLeftActiveTime) {
          this.ShotStateList.RemoveAt(idx);
          --idx;
        }
      }
    }

    // If every entry was trimmed, a single Finished entry at the cycle's end time remains.
    if (this.ShotStateList.Count == 0) {
      this.AddFinishState(currentTimeline);
    }

    CheckForcePlayAnim();
  }

  /// <summary>
  /// Looks only at the head entry: when its state id is a valid StateList index whose state has the
  /// RapidFire id, the animation is forced. InitShotTimeline makes sure the list is non-empty
  /// before calling this.
  /// </summary>
  protected void CheckForcePlayAnim() {
    if (ShotStateList[0].StateId < ShotCtrl.StateList.Count
        && ShotCtrl.StateList[ShotStateList[0].StateId].ID == (int)DRConstant.ShotStateType.RapidFire) {
      IsForcePlayAnim = true;
    } else {
      IsForcePlayAnim = false;
    }
  }

  /// <summary>
  /// Duration is the gap since the previous entry, and 0 for the first; e.g. entries at 0.5 then
  /// 0.6 give 0.1.
  /// </summary>
  protected void AddShotState(float timeline, int stateId) {
    var shotStateElem = new DRShotStateElem();
    shotStateElem.Delay = timeline;
    shotStateElem.Duration = 0.0f;
    if (this.ShotStateList.Count > 0) {
      var prevState = this.ShotStateList[this.ShotStateList.Count - 1];
      shotStateElem.Duration += timeline - prevState.Delay;
    }
    shotStateElem.StateId = stateId;

    this.ShotStateList.Add(shotStateElem);
  }

  /// <summary>
  /// Also marks the player's first shot as ended whenever a timeline falls back to a lone finish
  /// entry.
  /// </summary>
  protected void AddFinishState(float TimeLine) {
    if (PlayerCtrl != null) {
      PlayerCtrl.IsFirstShotEnd = true;
    }

    this.AddShotState(TimeLine, (int)DRConstant.ShotStateType.Finished);
  }

  public class DRShotStateElem {
    public float Delay;
    public float Duration;
    public int StateId;
    /// <summary>
    /// Cleared once the entry's state has been entered, so the same entry cannot be entered again.
    /// </summary>
    public bool IsEnter = true;
  }
}
