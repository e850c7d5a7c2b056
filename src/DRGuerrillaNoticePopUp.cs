/*
 * Shows today's scheduled event time windows. On Start it reads today's schedule and adds one
 * localized line per entry to RefPeriodLabel, with the start and end times and a group label. The
 * close button or the Android back button closes the popup.
 */
using System;
using UnityEngine;
using DRData;

public class DRGuerrillaNoticePopUp : DRPopUpWindowBase
{
	public UILabel RefPeriodLabel;
	
	// 初期化したら、すぐ呼び出す
	void Start()
	{
		Initialize();
	}
	
	void Update()
	{
		if( IsPushingAndroidBackButton() )
		{
			OnCloseButtonClick();
		}
	}
	
	public void Initialize()
	{
		DRScheduledQuest quest = DRData.DRDataManager.Instance.QuestManager.GetTodayGuerrillaSchedule();
		string groupLabel = String.Empty;
		for (int i = 0; i < quest.ScheduleList.Count; i++)
		{
			// A null UserGroup uses the all-users text. Otherwise the group value becomes the
			// suffix of the localization key.
			groupLabel = (quest.ScheduleList[i].UserGroup == null) ? Localization.Get("Home_Guerrilla_Group_All") : Localization.Get("Home_Guerrilla_Group_" + quest.ScheduleList[i].UserGroup.ToString());
			
			// Hours and minutes are padded to two digits, so 9 hours 5 minutes shows as 09:05.
			var startTime = string.Format( "{0:D2}:{1:D2}", quest.ScheduleList[i].Start.Hours, quest.ScheduleList[i].Start.Minutes);
			var endTime = string.Format( "{0:D2}:{1:D2}", quest.ScheduleList[i].End.Hours, quest.ScheduleList[i].End.Minutes);
			
			// Lines are appended to the label's existing text rather than replacing it, so each
			// call to Initialize adds more lines.
			RefPeriodLabel.text += string.Format(Localization.Get("Home_Guerrilla_Notice_Period"), startTime, endTime, groupLabel);
			RefPeriodLabel.text += "\n";
		}
	}

	/// <summary>
	/// 閉じるボタンの処理.
	/// </summary>
	public void OnCloseButtonClick()
	{
		ClosePopUpWindow();
	}
}
