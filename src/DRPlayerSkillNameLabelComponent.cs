/*
 * Shows a skill name that fades out and then destroys its own GameObject. In the Usual state,
 * child tweens freeze whenever the player-unit delta time is zero, and a lifetime taken from the
 * alpha tween counts down. SettingBreak switches to the Break state: a pooled break effect is
 * spawned once, the alpha tween replays with no delay, and the object is destroyed when that tween
 * finishes. In both end paths the pooled effect is despawned before destruction.
 */
using UnityEngine;

public class DRPlayerSkillNameLabelComponent : MonoBehaviour
{
    public enum EState
    {
        Usual,
        Break,
    }
    
    public Transform RefSkillNameDataTransform;

    public TweenScale RefSkillNameBGScale;
    public UILabel RefSkillNameLabel;

    private EState _state;
    private float _tweenTime;
    private UITweener[] _tweens;
    private ParticleSystem[] _particles;
    private TweenAlphaCC2 _tweenAlpha;

    private DRRecycleEffect _breakEffect = null;

    private void Start()
    {
        _tweens = GetComponentsInChildren<UITweener>();
        _tweenTime = 0.0f;
        _tweenAlpha = GetComponent<TweenAlphaCC2>();
        // The lifetime is the alpha tween's delay plus its duration and replaces the 0 set above.
        // A delay of 1.5 and a duration of 0.5 give 2 seconds of player-unit time.
        _tweenTime = _tweenAlpha.delay + _tweenAlpha.duration;
        _state = EState.Usual;
        RefSkillNameDataTransform.localPosition = new Vector3(0, 0, 0);
    }

    private void Update()
    {
        switch (_state)
        {
            case EState.Usual:
                UpdateUsual();
                break;
            case EState.Break:
                UpdateBreak();
                break;
        }
    }

    // 通常の動作
    private void UpdateUsual()
    {
        float timeDelta = DRTime.deltaTime[(int)DRTime.Group.PlayerUnit];

        // A zero delta, such as during a pause, disables every tween and skips the countdown, so
        // the label freezes instead of expiring.
        if (timeDelta == 0.0f)
        {
            foreach (var tween in _tweens)
                tween.enabled = false;
            _tweenAlpha.enabled = false;
            return;
        }

        foreach (var tween in _tweens)
            tween.enabled = true;
        _tweenAlpha.enabled = true;

        // 死亡処理
        _tweenTime -= timeDelta;
        // Once the lifetime runs out, any break effect is returned to the pool before the object
        // is destroyed.
        if (_tweenTime < 0.0f)
        {
            if (_breakEffect != null)
            {
                _breakEffect.Despawn();
                _breakEffect = null;
            }

            Destroy(this.gameObject);
        }
    }

    // 封印された時の動作
    private void UpdateBreak()
    {
        // ガラスエフェクト起動
        if (this._particles == null)
        {
            // _particles doubles as a run-once flag. It is filled right after the effect spawns,
            // so later Break frames do nothing. The Usual countdown no longer runs in this state,
            // so only the tween callback ends the object.
            this._breakEffect = DRObjectRecycleManager.Inst.GetCommonEffect(DRObjectRecycleManager.CommonEffectID.SkillBreakLabelWord);
            this._breakEffect.MyTransform.parent = this.transform;
            this._breakEffect.MyTransform.localPosition = new Vector3(0, 0, -1);
            this._breakEffect.MyTransform.localScale = Vector3.one;
            this._breakEffect.Play(false);

            _particles = _breakEffect.ParticleSystems;

            foreach (var tween in _tweens)
                tween.enabled = false;
            // Restarts the fade from the beginning with no delay. EventDelegate.Set replaces any
            // existing finish listeners with OnFinishedEvent.
            _tweenAlpha.ResetToBeginning();
            _tweenAlpha.delay = 0;
            _tweenAlpha.Play(true);
            EventDelegate.Set(_tweenAlpha.onFinished, OnFinishedEvent);
        }
    }

    private void OnFinishedEvent()
    {
        if (_breakEffect != null)
        {
            _breakEffect.Despawn();
            _breakEffect = null;
        }
        Destroy(this.gameObject);
    }
	
    /// <summary>
    /// Only changes the state; the effect is spawned on the next Update.
    /// </summary>
    public void SettingBreak()
    {
        _state = EState.Break;
    }
}
