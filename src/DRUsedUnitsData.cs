/*
 * One row of the used-units popup, showing the floor as a two-digit number and a face icon for
 * each used unit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static DRConstant;
using DRData;

public class DRUsedUnitsData : MonoBehaviour
{
	public UILabel RefFloorLabel;
	public UITexture[] RefItemIconTextures;
	DRCommonPopUpUIBase.EPriorityLevel PopUpPriorityLevel;

	public void SetUsedUnit(int floor, List<long> used_unit_ids)
	{
		// The format pads to two digits, so 3 becomes "03層".
		this.RefFloorLabel.text = string.Format("{0:00}層", floor);
		for (int i = 0; i < this.RefItemIconTextures.Length; ++i)
		{
			this.RefItemIconTextures[i].gameObject.SetActive(false);
			// Each slot is hidden first and shown only if it has a unit ID; IDs beyond the number
			// of slots are ignored.
			if ((used_unit_ids != null) && (i < used_unit_ids.Count))
			{
				long unit_id = used_unit_ids[i];
				
				DRData.DRDataUnit current_unit_base = DRData.DRDataManager.Instance.UnitManager.GetPlayerUnitBase(unit_id);
				DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexUnitFace, current_unit_base, this.RefItemIconTextures[i], null);
				this.RefItemIconTextures[i].gameObject.SetActive(true);
			}
		}
	}

	public void SettingLayer(DRCommonPopUpUIBase.EPriorityLevel priorityLevel)
	{
		this.PopUpPriorityLevel = priorityLevel;
	}
}
