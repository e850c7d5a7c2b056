/*
 * Fills one entry of the special clear condition popup: the condition name, the reward names one
 * per line, and a cleared mark. The mark is shown either when the popup is opened from the result
 * or when the condition's status is already Cleared.
 */
using UnityEngine;
using System.Text;
using DRData;

/// <summary>
/// 特殊クリア条件ポップアップの中身。条件名と報酬を出し、リザルトからなら達成済みの印を付ける。
/// </summary>
public class DRClearRewardConditionsUIManager : MonoBehaviour
{
	[SerializeField]
	private UILabel RefConditionNameLabel;	// 条件名
	[SerializeField]
	private UILabel RefRewardLabel;			// 報酬
	[SerializeField]
	private GameObject RefClearedMarkObj;	// 達成済みの印

	/// <summary> 表示している条件 </summary>
	public DRDataQuestClearConditionReward ConditionReward { get; private set; }

	/// <summary>
	/// 条件と報酬を表示する
	/// </summary>
	/// <param name="isResult">リザルトから（今回達成した条件）か</param>
	public void SetClearConditionsData(DRDataQuestClearConditionReward conditionReward, bool isResult)
	{
		ConditionReward = conditionReward;

		if (RefConditionNameLabel != null && conditionReward.Condition != null)
		{
			RefConditionNameLabel.text = conditionReward.Condition.Name;
		}

		if (RefRewardLabel != null && conditionReward.RewardSet != null)
		{
			StringBuilder rewards = new StringBuilder();
			foreach (DRReward reward in conditionReward.RewardSet.RewardList)
			{
				rewards.AppendLine(reward.Name);
			}
			// TrimEnd drops the final line break, so two rewards A and B show as "A" and "B" on
			// two lines with no blank third line.
			RefRewardLabel.text = rewards.ToString().TrimEnd();
		}

		if (RefClearedMarkObj != null)
		{
			RefClearedMarkObj.SetActive(isResult || conditionReward.Status == DRDataQuest.ESpecialClearConditionStatus.Cleared);
		}
	}
}
