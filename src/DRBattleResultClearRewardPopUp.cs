/*
 * One pop-up serves four reward notices. Each Setting method builds a title and a body and passes
 * them to SetText, which skips any unset label. Lists become one name per line with the trailing
 * line break trimmed. The close button or the Android back button closes the pop-up through the
 * shared pop-up utility.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using DRData;

/// <summary>
/// リザルトで出す報酬のお知らせポップアップ。クエストグループ全クリア報酬・特殊クリア条件の開放・
/// プレゼント獲得・シリアルコード獲得のどれかを、タイトルと本文で知らせる。
/// </summary>
public class DRBattleResultClearRewardPopUp : DRPopUpWindowBase
{
	[SerializeField]
	private UILabel RefTitleLabel;		// タイトル
	[SerializeField]
	private UILabel RefMessageLabel;	// 本文

	void Update()
	{
		if (IsPushingAndroidBackButton())
		{
			OnPushCloseButton();
		}
	}

	/// <summary>
	/// クエストグループを全てクリアした報酬
	/// </summary>
	public void SettingQuestGroupClearReward(DRDataQuestGroup questGroup, List<DRReward> rewards)
	{
		SetText(questGroup.Name, JoinNames(rewards));
	}

	/// <summary>
	/// 特殊クリア条件が開放された
	/// </summary>
	public void SettingOpenSpecialClearCondition(DRDataQuest quest)
	{
		StringBuilder message = new StringBuilder();
		// Conditions without data are skipped, and a null list gives an empty body under the quest
		// name.
		if (quest.SpecialClearConditionRewardList != null)
		{
			foreach (DRDataQuestClearConditionReward conditionReward in quest.SpecialClearConditionRewardList)
			{
				if (conditionReward.Condition == null)
				{
					continue;
				}
				message.AppendLine(conditionReward.Condition.Name);
			}
		}
		SetText(quest.Name, message.ToString().TrimEnd());
	}

	/// <summary>
	/// プレゼントボックスに報酬が届いた
	/// </summary>
	public void SettingPresent(List<DRDataPresent> presents)
	{
		List<DRReward> rewards = new List<DRReward>();
		if (presents != null)
		{
			foreach (DRDataPresent present in presents)
			{
				rewards.Add(present.Reward);
			}
		}
		// Presents are reduced to their rewards so the same name-joining rule applies; a null list
		// gives an empty body.
		SetText(Localization.Get("Gacha_PopUpPresent_Title"), JoinNames(rewards));
	}

	/// <summary>
	/// シリアルコードを手に入れた
	/// </summary>
	public void SettingSerialCode()
	{
		SetText(Localization.Get("Gacha_PopUpPresent_Title"), Localization.Get("GiftBox_Zero_Recieve_Serial"));
	}

	public void OnPushCloseButton()
	{
		DRPopUpUtility.Close(Settings);
	}

	private void SetText(string title, string message)
	{
		if (RefTitleLabel != null)
		{
			RefTitleLabel.text = title;
		}
		if (RefMessageLabel != null)
		{
			RefMessageLabel.text = message;
		}
	}

	private static string JoinNames(List<DRReward> rewards)
	{
		StringBuilder names = new StringBuilder();
		if (rewards != null)
		{
			foreach (DRReward reward in rewards)
			{
				if (reward != null)
				{
					names.AppendLine(reward.Name);
				}
			}
		}
		// Null rewards are skipped. For rewards A and B, the result is A, a line break, then B,
		// with no break at the end.
		return names.ToString().TrimEnd();
	}
}
