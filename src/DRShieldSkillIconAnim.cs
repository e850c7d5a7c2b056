/*
 * Drives a shield icon's tweens through five phases: entry, idle, a hit effect, an ongoing update
 * fade and a final disappearance. SetAnimState enables and rewinds the tweens of the requested
 * phase, and Update polls each frame for those tweens to be disabled, treats that as finished, and
 * moves on to the update or wait phase according to IsNextUpdate. Once Out has started, no other
 * phase is accepted, and IsEnd reports when its tweens have finished so the owner can despawn the
 * icon. Reset is the only way to leave Out: it rewinds every tween and sets the state to Wait.
 */
using UnityEngine;

public class DRShieldSkillIconAnim : MonoBehaviour {
    /// <summary>
    /// Update checks only In, Effect and Out for completion, so Wait and Update last until
    /// SetAnimState or Reset is called again.
    /// </summary>
    public enum AnimState {
        In,
        Wait,
        Effect,
        Update,
        Out,
    }

    #region *** variable ***
    // animation
    [SerializeField]
    private TweenAlpha InAlpha = null;
    [SerializeField]
    private TweenScale InScale = null;
    [SerializeField]
    private TweenPosition InPosition = null;
    [SerializeField]
    private TweenAlpha EffectAlpha = null;
    [SerializeField]
    private TweenScale EffectScale = null;
    [SerializeField]
    private TweenAlpha UpdateAlpha = null;
    [SerializeField]
    private TweenAlpha OutAlpha = null;
    [SerializeField]
    private TweenScale OutScale = null;
    /// <summary>
    /// Starts at In, the enum's first value, until SetAnimState or Reset assigns it.
    /// </summary>
    private AnimState State;
    #endregion

    #region *** property ***
    /// <summary>
    /// When true, a finished In or Effect phase leads to Update instead of Wait.
    /// </summary>
    public bool IsNextUpdate { get; set; }
    /// <summary>
    /// When false, the In phase neither plays InPosition nor waits for it to finish.
    /// </summary>
    public bool IsInPositionEnable { get; set; }
    /// <summary>
    /// Set only when both Out tweens have finished, and cleared only by Reset.
    /// </summary>
    public bool IsEnd { get; private set; }
    #endregion

    #region *** function ***
    //***********************************************
    //* MonoBehaviour
    //***********************************************
    private void Update() {
        switch (this.State) {
        case AnimState.In:
            // A disabled tween counts as finished, so the In phase ends only when both alpha and
            // scale have stopped.
            if (!this.InAlpha.enabled
                  && !this.InScale.enabled) {
                // 登場アニメーション終了
                if (this.IsInPositionEnable
                      && this.InPosition.enabled) {
                    // The position tween is still running, so the check is repeated next frame.
                    break;
                }
                // Switches the In tweens off before the next phase starts.
                this.SetTypeAll(AnimState.In, false);
                // Choosing Wait here also switches off the effect and update tweens.
                this.SetAnimState(this.IsNextUpdate ? AnimState.Update : AnimState.Wait);
            }
            break;
        case AnimState.Wait:
            break;
        case AnimState.Effect:
            // As with In, both effect tweens must be disabled before the phase ends.
            if (!this.EffectAlpha.enabled
                  && !this.EffectScale.enabled) {
                // エフェクトアニメーション終了
                this.SetAnimState(this.IsNextUpdate ? AnimState.Update : AnimState.Wait);
            }
            break;
        case AnimState.Update:
            break;
        case AnimState.Out:
            // IsEnd stays false until both disappearance tweens have stopped.
            if (!this.OutAlpha.enabled
                  && !this.OutScale.enabled) {
                // 消滅アニメーション終了
                this.IsEnd = true;
            }
            break;
        }
    }
    
    //***********************************************
    //* public function
    //***********************************************
    public void SetAnimState(AnimState state) {
        // The guard tests the current state, so even a repeated Out request returns without
        // rewinding the running fade.
        if (State == AnimState.Out) {
            // 消滅系アニメは開始したら、他のアニメは受け付けない。
            return;
        }

        switch (state) {
        case AnimState.In:
            SetTypeAll(AnimState.In, true);
            break;
        case AnimState.Wait:
            // Wait only switches the effect and update tweens off, without rewinding them.
            SetTypeAll(AnimState.Effect, false);
            SetTypeAll(AnimState.Update, false);
            break;
        case AnimState.Effect:
            SetTypeAll(AnimState.Effect, true);
            break;
        case AnimState.Update:
            SetTypeAll(AnimState.Update, true);
            break;
        case AnimState.Out:
            SetTypeAll(AnimState.Out, true);
            break;
        }

        // The state changes after the tweens have started, so on its next run Update sees the new
        // phase's tweens already enabled.
        State = state;
    }

    //***********************************************
    //* private function
    //***********************************************
    private void SetTypeAll(AnimState state, bool isSet) {
        // With isSet true, each phase's tweens are rewound and played from the start; with false
        // they are only disabled.
        switch (state) {
        case AnimState.In:
            InAlpha.enabled = isSet;
            InScale.enabled = isSet;
            // InPosition's enabled flag follows IsInPositionEnable whatever isSet is, and the
            // tween is played only when that flag is set.
            InPosition.enabled = IsInPositionEnable;
            if (isSet) {
                InAlpha.ResetToBeginning();
                InScale.ResetToBeginning();
                InAlpha.Play(true);
                InScale.Play(true);
                if (IsInPositionEnable) {
                    InPosition.Play(true);
                }
            }
            break;
        case AnimState.Effect:
            EffectAlpha.enabled = isSet;
            EffectScale.enabled = isSet;
            if (isSet) {
                EffectAlpha.ResetToBeginning();
                EffectScale.ResetToBeginning();
                EffectAlpha.Play(true);
                EffectScale.Play(true);
            }
            break;
        case AnimState.Update:
            UpdateAlpha.enabled = isSet;
            if (isSet) {
                UpdateAlpha.ResetToBeginning();
                UpdateAlpha.Play(true);
            }
            break;
        case AnimState.Out:
            // The update fade is stopped when Out is either started or stopped, and it is also
            // rewound when Out starts.
            UpdateAlpha.enabled = false;
            OutAlpha.enabled = isSet;
            OutScale.enabled = isSet;
            if (isSet) {
                UpdateAlpha.ResetToBeginning();
                OutAlpha.ResetToBeginning();
                OutScale.ResetToBeginning();
                OutAlpha.Play(true);
                OutScale.Play(true);
            }
            break;
        }
    }
    
    //***********************************************
    //* public function
    //***********************************************
    public void SetInPosition(Vector3 from, Vector3 to) {
        // These values take effect only when InPosition plays, which needs IsInPositionEnable.
        this.InPosition.from = from;
        this.InPosition.to = to;
    }

    /// <summary>
    /// Because it writes State directly, this bypasses the Out guard in SetAnimState and makes the
    /// icon reusable.
    /// </summary>
    public void Reset() {
        this.InAlpha.enabled = false;
        this.InAlpha.ResetToBeginning();
        this.InScale.enabled = false;
        this.InScale.ResetToBeginning();
        this.InPosition.enabled = false;
        this.InPosition.ResetToBeginning();
        this.EffectAlpha.enabled = false;
        this.EffectAlpha.ResetToBeginning();
        this.EffectScale.enabled = false;
        this.EffectScale.ResetToBeginning();
        this.UpdateAlpha.enabled = false;
        this.UpdateAlpha.ResetToBeginning();
        this.OutAlpha.enabled = false;
        this.OutAlpha.ResetToBeginning();
        this.OutScale.enabled = false;
        this.OutScale.ResetToBeginning();

        this.IsEnd = false;
        this.State = AnimState.Wait;
    }
    #endregion
}
