/*
 * Lists, for the selected quest group, the units used in each quest. Each quest gets one
 * DRUsedUnitsData row, and the rows are numbered as floors starting at 1. A no-data object is
 * shown when there are no quests, and the Android back button closes the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DRUsedUnitsPopUp : DRPopUpWindowBase
{
	public GameObject RefUsedUnitsList;
	public GameObject RefUsedUnitsDataPrefab;
	public GameObject RefScrollCollisionObj;
	public UIScrollView RefScrollView;
	public GameObject RefNoData;

	private bool IsEnableScroll;
	DRCommonPopUpUIBase.EPriorityLevel PopUpPriorityLevel;

	void Start()
	{
		this.Invoke("CreateRewardItemData", 0.17f);
	}

	void Update()
	{
		if (this.IsPushingAndroidBackButton())
		{
			this.OnPushCloseButton();
		}
	}
	
	public void SettingUsedUnits()
	{
		this.IsEnableScroll = true;
		this.Initialize();
		long selectQuestGroupID = DRTemporaryGameData.DRQuestSelectData.SelectQuestGroupData.ID;
		List<long> id_list = DRTemporaryGameData.User.UsedUnits.GetUseQuests(selectQuestGroupID);
		// A null or empty quest list shows only the no-data object.
		if (id_list != null && 0 < id_list.Count)
		{
			float installObjPositionY = 0f;
			for (int i = 0; i < id_list.Count; ++i)
			{
				long questid = id_list[i];
				GameObject _clone_data = UnityEngine.Object.Instantiate(this.RefUsedUnitsDataPrefab) as GameObject;
				_clone_data.transform.SetParent(this.RefUsedUnitsList.transform);

				DRUsedUnitsData _used_units_data = _clone_data.GetComponent<DRUsedUnitsData>();
				_used_units_data.SetUsedUnit(i + 1, DRTemporaryGameData.User.UsedUnits.GetUsedUnits(questid));

				BoxCollider2D _box = _used_units_data.GetComponent<BoxCollider2D>();
				// Rows are placed at running sums of their collider heights; three 100-high rows
				// land at y 0, 100 and 200.
				_clone_data.transform.localPosition = new Vector3(0, installObjPositionY, 0);
				installObjPositionY += _box.size.y;
			}
		}
		else
		{
			this.RefNoData.SetActive(true);
		}
	}
	
	public void SettingPopUpLayer(DRCommonPopUpUIBase.EPriorityLevel priorityLevel)
	{
		this.PopUpPriorityLevel = priorityLevel;
		
		// Scroll panel depth is 502, 602 or 702 by priority; any other level leaves the depth
		// unchanged.
		switch (priorityLevel)
		{
			case DRCommonPopUpUIBase.EPriorityLevel.Game:
				this.RefScrollView.panel.depth = 502;
				break;
			case DRCommonPopUpUIBase.EPriorityLevel.System:
				this.RefScrollView.panel.depth = 602;
				break;
			case DRCommonPopUpUIBase.EPriorityLevel.Communication:
				this.RefScrollView.panel.depth = 702;
				break;
		}
	}
	
	public void OnPushCloseButton()
	{
		DRPopUpUtility.Close(this.Settings);
	}
	
	protected void Initialize()
	{
	}
}
