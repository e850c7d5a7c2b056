/*
 * Shows the time left until charging completes as two-digit hours, minutes and seconds.
 */
using UnityEngine;

public class DRFriendPointChargeRemainderTimeLabelSetter : DRObserverSyncComponentBase<UILabel>
{
	//[残り時間エリア]の表示設定
	[SerializeField]
	private string localizeKey;

	private void OnModifiedFriendPointChargeData(DRFriendPointChargeObserver.Data data)
	{
		var remainderSpan = data.CompleteDateTime - data.CurrentDateTime;
		// Adding the span to tick zero yields clock fields to read.
		var remainder = new System.DateTime(0);

		// A completion time already past shows 00:00:00.
		if (remainderSpan.Ticks > 0)
		{
			remainder = remainder.Add(remainderSpan);
		}

		refContent.text = Localization.Format(localizeKey,
				remainder.Hour.ToString("00"),
				remainder.Minute.ToString("00"),
				remainder.Second.ToString("00")
			);
	}
}
