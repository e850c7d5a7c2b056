/*
 * Loops a TweenAlpha for as long as the controller is playing, and at the end of each pass swaps
 * the sprite between two text images and recolours the countdown label to match. Play hooks
 * OnCompleteTween to the tween's finish event and starts the first pass. Each finish swaps the
 * sprite and rewinds the tween, so the cycle repeats until Stop unhooks the handler and disables
 * the tween.
 */
using UnityEngine;

public class DRAllSyntheticEventTweenController : MonoBehaviour {

    [SerializeField]
    private TweenAlpha _tween = null;

    [SerializeField]
    private UISprite _sprite = null;

    [SerializeField]
    private UILabel _label = null;

    /// <summary>
    /// Guards Play and Stop, so a repeated Play adds no second handler and a repeated Stop does
    /// nothing.
    /// </summary>
    private bool _isPlaying = false;

	public void Play()
    {
        if (_isPlaying)
        {
            return;
        }
        _isPlaying = true;
        gameObject.SetActive(true);
        EventDelegate.Set(_tween.onFinished, OnCompleteTween);
        RePlay();
	}

    public void Stop()
    {
        if (!_isPlaying)
        {
            return;
        }
        _isPlaying = false;
        gameObject.SetActive(false);
        EventDelegate.Remove(_tween.onFinished, OnCompleteTween);
        _tween.enabled = false;
    }

    public UILabel GetCountDownLabel()
    {
        return _label;
    }

	private void OnCompleteTween()
    {
        SwitchSprite();
        RePlay();
	}

    private void SwitchSprite()
    {
        if (_sprite.spriteName == "Card_Txt_SuccessRate")
        {
            _sprite.spriteName= "Card_Txt_SkillUp";
            _label.color = new Color(0.0f, 0.15686275f, 0.6784314f, 1.0f);
        }
        else
        {
            _sprite.spriteName = "Card_Txt_SuccessRate";
            _label.color = new Color(1.0f, 0.25882354f, 0.0f, 1.0f);
        }
        _sprite.MakePixelPerfect();
    }

    private void RePlay()
    {
        // Rewinding before enabling makes every pass start from the tween's from value, not from
        // where the last pass ended.
        _tween.ResetToBeginning();
        _tween.enabled = true;
    }
}
