/*
 * Fills the label once at Start with the localized free-and-paid format, passing paid stones first
 * and free stones second.
 */
using UnityEngine;

public class DRMagicStoneWindow : MonoBehaviour
{
	[SerializeField]
	private UILabel _label;

	void Start()
	{
		int freeStones = DRData.DRDataManager.Instance.EconomyManager.FreeMagicStones;
		int paidStones = DRData.DRDataManager.Instance.EconomyManager.PaidMagicStones;
		_label.text = string.Format(Localization.Get("MagicStone_FreeAndPaid"), paidStones, freeStones);
	}
}
