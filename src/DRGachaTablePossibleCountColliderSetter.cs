/*
 * Enables the collider only while the table allows at least one draw.
 */
using UnityEngine;

public class DRGachaTablePossibleCountColliderSetter : DRObserverSyncComponentBase<Collider2D>
{
	private void OnModifiedGachaTableData(DRData.DRDataGachaTable data)
	{
		refContent.enabled = data.PossibleCount > 0;
	}
}
