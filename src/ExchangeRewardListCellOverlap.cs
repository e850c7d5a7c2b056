/*
 * Covers a reward cell with a plate and a label when the reward cannot be exchanged. The label
 * then reads the localized sold-out text with the next exchangeable date from
 * ExchangeRewardChecker in MM/dd form.
 */
using UnityEngine;
using System;

public class ExchangeRewardListCellOverlap : MonoBehaviour
{
	[SerializeField]
	private GameObject _plate;
	[SerializeField]
	private UILabel _label;
	public void Init( IExchangeReward reward, bool exchangeable)
	{
		var hide = exchangeable == false;
		_plate.SetActive( hide);
		_label.gameObject.SetActive( hide);
		// The next exchangeable date is looked up only when the overlay is shown.
		if( hide)
		{
			UpdateLabel( reward);
		}
	}

	private void UpdateLabel(IExchangeReward reward)
	{
		var date = ExchangeRewardChecker.GetNextExchangeableDate( reward);
		_label.text = String.Format( Localization.Get( "ExchangeReward_SoldOut"), date.ToString( "MM/dd"));
	}
}
