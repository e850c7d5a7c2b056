/*
 * SettingSpecialPointReward shows the group's current points and fills the inspector rows from its
 * PointRewardList. Rows beyond the list are hidden, and a group with no point table shows 0 points
 * and hides every row. Row text comes from Localization and DRCommonUIUtility.GetRewardDataName.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 激戦ポイントの報酬条件（何ポイントで何がもらえるか）の一覧ポップアップ
/// </summary>
public class DRSpecialPointRewardConditionPopUp : DRPopUpWindowBase
{
	/// <summary>報酬1段階分の表示</summary>
	[System.Serializable]
	public class PointRewardData
	{
		public GameObject RewardObj;
		public UILabel PointLabel;
		public UILabel RewardNameLabel;
		public GameObject AchievedObj;
	}

	public List<PointRewardData> RefPointRewardDataList = new List<PointRewardData>();

	/// <summary>現在のポイント</summary>
	public UILabel RefCurrentPointLabel;

	void Update()
	{
		if (IsPushingAndroidBackButton())
		{
			OnPushCloseButton();
		}
	}

	/// <summary>
	/// 表示するクエストグループを設定する
	/// </summary>
	public void SettingSpecialPointReward(DRData.DRDataQuestGroup questGroupData)
	{
		DRData.DRDataQuestGroupSpecialPointTable table = questGroupData.SpecialPointTable;
		int currentPoints = (table != null) ? table.CurrentPoints : 0;
		List<DRData.DRDataQuestGroupSpecialPointTable.PointReward> pointRewardList = (table != null) ? table.PointRewardList : new List<DRData.DRDataQuestGroupSpecialPointTable.PointReward>();

		RefCurrentPointLabel.text = currentPoints.ToString();

		for (int i = 0; i < RefPointRewardDataList.Count; i++)
		{
			PointRewardData view = RefPointRewardDataList[i];
			bool isShow = i < pointRewardList.Count;
			view.RewardObj.SetActive(isShow);
			if (!isShow)
			{
				continue;
			}

			// A looping reward formats both its starting Points and its LoopPoints interval into
			// the localized string.
			DRData.DRDataQuestGroupSpecialPointTable.PointReward pointReward = pointRewardList[i];
			// 繰り返し報酬は「以降○ポイント毎」の表示
			view.PointLabel.text = pointReward.IsLooping ?
				Localization.Format("QuestData_SpecialPoint_LoopReward", pointReward.Points.ToString(), pointReward.LoopPoints.ToString()) :
				pointReward.Points.ToString();

			List<string> rewardNameList = new List<string>();
			foreach (DRData.DRReward reward in pointReward.RewardSet.RewardList)
			{
				rewardNameList.Add(DRCommonUIUtility.GetRewardDataName(reward));
			}
			view.RewardNameLabel.text = string.Join("\n", rewardNameList.ToArray());
			// The achieved marker shows only for non-looping rewards already reached. With 120
			// points and thresholds of 100 and 150, only the first is marked; looping rows are
			// never marked.
			view.AchievedObj.SetActive(!pointReward.IsLooping && currentPoints >= pointReward.Points);
		}
	}

	public void OnPushCloseButton()
	{
		DRPopUpUtility.Close(Settings);
	}
}
