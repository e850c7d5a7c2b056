/*
 * Switch shows either the ring object or the fragment object, never both, and sets the title to
 * the matching localized ring or fragment text.
 */
using UnityEngine;

public class ExchangeDataAmountSwitcher : MonoBehaviour
{
	[SerializeField]
	private GameObject _ring;
	[SerializeField]
	private GameObject _fragment;
	[SerializeField]
	private UILabel _title;
	public void Switch(bool showRing)
	{
		_ring.SetActive(showRing);
		_fragment.SetActive(!showRing);
		_title.text = showRing ? Localization.Get("ExchangeReward_Title_Ring") : Localization.Get("ExchangeReward_Title_Fragment");
	}
}
