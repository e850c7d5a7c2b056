/*
 * Builds fresh charge data from the economy manager and server time, then assigns it to the
 * observer, which broadcasts it.
 */
using System;
using UnityEngine;

public class DRFriendPointChargeObserverUpdater : MonoBehaviour
{
	[SerializeField]
	private DRFriendPointChargeObserver refObserver;
	private DateTime oldTime = DateTime.Now;

	private void Update()
	{
		// Rebuilds only when the server time's seconds field changes, about once a second; oldTime
		// starts from the local clock.
		if (oldTime.Second != DRServerTime.Time.Second)
		{
			oldTime = DRServerTime.Time;
			UpdateObserver();
		}
	}

	private void UpdateObserver()
	{
		var data = new DRFriendPointChargeObserver.Data(
			DRData.DRDataManager.Instance.EconomyManager.NowChargeFriendPoints,
			DRData.DRDataManager.Instance.EconomyManager.FriendPointCompleteChargeTime,
			DRServerTime.Time
		);

		refObserver.Content = data;
	}
}
