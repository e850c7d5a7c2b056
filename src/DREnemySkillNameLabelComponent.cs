/*
 * Shows an enemy skill name label that removes itself after a fade, with an optional break
 * sequence. Start measures the lifetime as the TweenAlphaCC2 delay plus duration and places the
 * name and counter labels. Update then either counts that lifetime down or, after SettingBreak,
 * spawns a pooled break effect, replays the fade without delay and destroys the object when the
 * fade finishes.
 */
using UnityEngine;

public class DREnemySkillNameLabelComponent : MonoBehaviour
{
	public enum EState
	{
		Usual,		//!< 通常
		Break,		//!< 壊れた
	}

	public Transform RefSkillNameDataTransform;
	public Transform RefCounterLabelTransform;

	public TweenScale RefSkillNameBGScale;
	public UILabel RefSkillNameLabel;
	public UILabel RefCounterNameLabel;

	EState _state;
	float _tweenTime;
	UITweener[] _tweens;
	ParticleSystem[] _particles;
	TweenAlphaCC2 _tweenAlpha;
	DRRecycleEffect _breakEffect;
	bool _isCounter;

	void Start()
	{
		_tweens = GetComponentsInChildren<UITweener>();

		// ディレイ＋デュレーションの時間後に削除する
		_tweenTime = 0.0f;
		_tweenAlpha = GetComponent<TweenAlphaCC2>();
		// Example: a delay of 0.5 and a duration of 1.5 give a 2.0 s lifetime.
		_tweenTime = _tweenAlpha.delay + _tweenAlpha.duration;
		_state = EState.Usual;

		// SettingCounter must be called before Start runs for this layout to apply. Counter labels
		// sit 23 units below and above centre.
		if (_isCounter) {
			RefSkillNameDataTransform.localPosition = new Vector3(0.0f, -23.0f, 0.0f);
			RefCounterLabelTransform.localPosition = new Vector3(0.0f, 23.0f, 0.0f);
		} else {
			RefSkillNameDataTransform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			RefCounterLabelTransform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		}
	}

	void Update()
	{
		switch (_state) {
		case EState.Usual: UpdateUsual(); break;
		case EState.Break: UpdateBreak(); break;
		}
	}

	void UpdateUsual()
	{
		// Counter labels run on real frame time, while the others follow the battle clock in
		// the EnemyUnit group's DRTime.deltaTime.
		float deltaTime = _isCounter ? Time.deltaTime : DRTime.deltaTime[(int)DRTime.Group.EnemyUnit];
		// A zero step, such as a paused battle clock, freezes every tween and stops the lifetime
		// from decreasing.
		if (deltaTime == 0.0f) {
			foreach (UITweener tween in _tweens) { tween.enabled = false; }
			_tweenAlpha.enabled = false;
		} else {
			foreach (UITweener tween in _tweens) { tween.enabled = true; }
			_tweenAlpha.enabled = true;
			_tweenTime -= deltaTime;
			// Any pooled break effect is returned before the object is destroyed.
			if (_tweenTime < 0.0f) {
				if (_breakEffect != null) {
					_breakEffect.Despawn();
					_breakEffect = null;
				}
				Destroy(gameObject);
			}
		}
	}

	void UpdateBreak()
	{
		// _particles acts as a once-only flag because it is set in the same block, so the effect
		// spawns on the first Break frame only.
		if (_particles == null) {
			_breakEffect = DRObjectRecycleManager.Inst.GetCommonEffect(DRObjectRecycleManager.CommonEffectID.SkillBreakLabelWord);
			_breakEffect.MyTransform.parent = transform;
			_breakEffect.MyTransform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
			_breakEffect.MyTransform.localScale = Vector3.one;
			_breakEffect.Play(false);
			_particles = _breakEffect.ParticleSystems;


			// The other tweens stop, and the fade restarts with no delay so the label fades out at
			// once; its finish handler destroys the label.
			foreach (UITweener tween in _tweens) { tween.enabled = false; }

			_tweenAlpha.ResetToBeginning();
			_tweenAlpha.delay = 0.0f;
			_tweenAlpha.Play(true);

			// EventDelegate.Set replaces any earlier onFinished handlers.
			EventDelegate.Set(_tweenAlpha.onFinished, OnFinishedEvent);
		}
	}

	void OnFinishedEvent()
	{
		if (_breakEffect != null) {
			_breakEffect.Despawn();
			_breakEffect = null;
		}
		Destroy(gameObject);
	}

	public void SettingBreak()
	{
		// This takes effect on the next Update; the lifetime countdown stops because UpdateUsual
		// no longer runs.
		_state = EState.Break;
	}

	public void SettingCounter(bool isCounter)
	{
		_isCounter = isCounter;
	}
}
