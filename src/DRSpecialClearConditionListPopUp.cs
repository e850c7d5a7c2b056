/*
 * SettingQuestData fills the inspector rows from the quest's SpecialClearConditionRewardList. Row
 * i shows condition i's name, its reward names and a cleared marker. Rows beyond the list are
 * hidden, and conditions beyond the number of rows are not shown. The open-count label is visible
 * only while the quest's special condition status is Unavailable.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// クエストの特殊条件クリアの条件と報酬の一覧ポップアップ
/// </summary>
public class DRSpecialClearConditionListPopUp : DRPopUpWindowBase
{
	/// <summary>条件1件分の表示</summary>
	[System.Serializable]
	public class ConditionData
	{
		public GameObject ConditionObj;
		public UILabel ConditionNameLabel;
		public UILabel RewardNameLabel;
		public GameObject ClearedObj;
	}

	public List<ConditionData> RefConditionDataList = new List<ConditionData>();

	/// <summary>開放に必要なクリア回数の案内</summary>
	public UILabel RefOpenClearCountLabel;

	private DRData.DRDataQuest QuestData;

	void Update()
	{
		if (IsPushingAndroidBackButton())
		{
			OnPushCloseButton();
		}
	}

	/// <summary>
	/// 表示するクエストを設定する
	/// </summary>
	public void SettingQuestData(DRData.DRDataQuest questData)
	{
		QuestData = questData;
		// A null list is treated as empty, which hides every row.
		List<DRData.DRDataQuestClearConditionReward> rewardList = QuestData.SpecialClearConditionRewardList ?? new List<DRData.DRDataQuestClearConditionReward>();

		for (int i = 0; i < RefConditionDataList.Count; i++)
		{
			ConditionData view = RefConditionDataList[i];
			// For example, 5 rows and 3 conditions show rows 0 to 2 and hide rows 3 and 4.
			bool isShow = i < rewardList.Count;
			view.ConditionObj.SetActive(isShow);
			if (!isShow)
			{
				continue;
			}

			DRData.DRDataQuestClearConditionReward conditionReward = rewardList[i];
			view.ConditionNameLabel.text = conditionReward.Condition.Name;

			List<string> rewardNameList = new List<string>();
			foreach (DRData.DRReward reward in conditionReward.RewardSet.RewardList)
			{
				rewardNameList.Add(DRCommonUIUtility.GetRewardDataName(reward));
			}
			view.RewardNameLabel.text = string.Join("\n", rewardNameList.ToArray());
			// The marker appears only for the Cleared status.
			view.ClearedObj.SetActive(conditionReward.Status == DRData.DRDataQuest.ESpecialClearConditionStatus.Cleared);
		}

		// 開放前は必要なクリア回数を表示する
		if (RefOpenClearCountLabel != null)
		{
			bool isUnavailable = QuestData.SpecialClearConditionStatus == DRData.DRDataQuest.ESpecialClearConditionStatus.Unavailable;
			RefOpenClearCountLabel.gameObject.SetActive(isUnavailable);
			// The count text is set even while the label is hidden.
			RefOpenClearCountLabel.text = QuestData.SpecialClearConditionOpenClearCount.ToString();
		}
	}

	public void OnPushCloseButton()
	{
		DRPopUpUtility.Close(Settings);
	}
}
