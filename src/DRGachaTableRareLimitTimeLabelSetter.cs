/*
 * Shows a paid gacha's time limit as "MM/dd HH:mm" through a localize key.
 */
using UnityEngine;

public class DRGachaTableRareLimitTimeLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	private void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
		// Non-paid data only logs a warning and leaves the label as it was.
		if (data.Type != DRData.EGachaType.Paid)
		{
			Debug.LogWarning("レアガチャ以外のデータが入りました.", gameObject);
			return;
		}

		// A table without an end date hides the label.
		var drawAble = data.DateEnd.HasValue;
		SetLabelVisible(drawAble);

		if (drawAble)
		{
			// For hero-role users, a start date still in the future by the local clock shows the
			// start in yellow instead of the end in white.
			if (DRData.DRDataUserManager.UserRole.IsHero
				&& data.DateStart.HasValue && data.DateStart > System.DateTime.Now)
			{
				SetLabelText("Gacha_RareGacha_Limit_For_Hero", data.DateStart);
				SetLabelColor(Color.yellow);
			}
			else
			{
				SetLabelText("Gacha_RareGacha_Limit", data.DateEnd);
				SetLabelColor(Color.white);
			}
		}
	}

	private void SetLabelVisible(bool show)
	{
		if (refContent.gameObject.activeSelf != show)
		{
			refContent.gameObject.SetActive(show);
		}
	}

	private void SetLabelText(string key, System.DateTime? dateTime)
	{
		// Callers pass only dates with a value, since .Value throws when it is empty.
		refContent.text = Localization.Format(
			key,
			dateTime.Value.ToString("MM/dd HH:mm")
		);
	}

	private void SetLabelColor(Color color)
	{
		if (refContent.color != color)
		{
			refContent.color = color;
		}
	}
}
