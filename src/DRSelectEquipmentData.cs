/*
 * Each time it is enabled, shows FormationEquipmentData.SelectEquipmentData with no icon button
 * actions.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRSelectEquipmentData : DREquipmentWindowData
{
	private void OnEnable()
	{
		SettingEquipmentData(DRTemporaryGameData.FormationEquipmentData.SelectEquipmentData, new List<DRCommonUIUtility.IconButtonData>());
		RefreshEquipmentUI();
	}
}
