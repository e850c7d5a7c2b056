/*
 * Shows the target object only for exchange entries with a single reward whose exchange type is in
 * the inspector list.
 */
using System.Collections.Generic;
using UnityEngine;

public class DRExchangeRewardsActiveSetterFromExchangeType : DRObserverSyncComponentBase<GameObject>
{
	/// <summary>
	/// 表示するタイプのリスト
	/// </summary>
	[SerializeField]
	private List<DRData.EExchangeType> visibleTypeList;

	//交換物
	private void OnModifiedExchangeData(DRGachaTopExchangeDataListCreator.ExchangeData data)
	{
		// Two or more rewards hide it whatever the type.
		if (data.RewardSet.RewardList.Count >= 2)
		{
			refContent.SetActive(false);
			return;
		}

		// FindIndex returns -1 for an unlisted type, which hides it; an empty list hides every
		// entry.
		refContent.SetActive(visibleTypeList.FindIndex(t => t == data.ExchangeType) == -1 ? false : true);
	}
}
