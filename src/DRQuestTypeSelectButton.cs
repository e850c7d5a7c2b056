/*
 * Toggles a title panel that slides along a position tween on each tap and ignores taps while the
 * tween is still playing. Opening writes the title text before playing forward; closing plays in
 * reverse.
 */
using UnityEngine;
using DRData;

public class DRQuestTypeSelectButton : MonoBehaviour
{
	[SerializeField]
	private Transform _btn;
	[SerializeField]
	private Transform _title;
	[SerializeField]
	private UILabel _label;
	[SerializeField]
	private TweenPosition _tweenPos;

	private EQuestType _type;
	private bool _isOpen;

	public void Show(EQuestType type)
	{
		_type = type;
	}

	public void Hide()
	{
	}

	public void OnTap()
	{
		if( _tweenPos.enabled ) return;

		if( _isOpen )
		{
			_tweenPos.PlayReverse();
			_isOpen = false;
		}
		else
		{
			ShowTitle( "スペシャルクエスト" );
			_tweenPos.PlayForward();
			_isOpen = true;
		}
	}


	public void OnMoveTitleBackground()
	{
		// Clears the label only once the tween's x has returned to or passed its starting x, so
		// the text stays visible during the reverse slide.
		if( _tweenPos.value.x <= _tweenPos.from.x )
		{
			HideTitle();
		}
	}

	private void ShowTitle( string title )
	{
		_label.text = title;
	}

	private void HideTitle()
	{
		_label.text = string.Empty;
	}
}
