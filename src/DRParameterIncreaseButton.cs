/*
 * Makes the button's state follow Interactable: setting it enables or disables the button and
 * colours the label white or yellow.
 */
using UnityEngine;

/// <summary>
/// パラメータアップボタン
/// </summary>
public class DRParameterIncreaseButton : MonoBehaviour
{
	[SerializeField]
	private UIButton _btn;
	[SerializeField]
	private UILabel _label;

	private bool _interactable = true;
	public bool Interactable { set { _interactable = value; UpdateView(); } get { return _interactable; } }

	private void UpdateView()
	{
		_label.color = _interactable ? Color.white : Color.yellow;
		_btn.isEnabled = _interactable;
	}
}
