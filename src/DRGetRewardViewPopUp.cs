/*
 * Popup that shows a title, the reward just earned and the next reward for a rank up, special
 * points or the attendance reward. Initialize should come first, since it chooses the localized
 * title key. The two Setting methods then fill their label pairs through SetRewardLabels. The
 * next-reward block is hidden when its list is null or empty. The Android back button closes the
 * popup the same way the close button does.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 獲得した報酬と次の報酬を表示するポップアップ（ランクアップ、激戦P、皆勤賞）
/// </summary>
public class DRGetRewardViewPopUp : DRPopUpWindowBase
{
	/// <summary>
	/// 表示する報酬の種類
	/// </summary>
	public enum RewardTypeID
	{
		/// <summary>
		/// Member names are appended to "GetRewardView_Title_" in Initialize, so renaming a member
		/// changes the key it looks up. RankUp gives "GetRewardView_Title_RankUp".
		/// </summary>
		RankUp = 0,
		SpecialPoint,
		VeteranRewards,
	}

	public UILabel RefTitleLabel;
	public UILabel RefGetRewardValueLabel;
	public UILabel RefGetRewardNameLabel;
	public GameObject RefNextRewardObj;
	public UILabel RefNextRewardValueLabel;
	public UILabel RefNextRewardNameLabel;

	private RewardTypeID RewardType;

	void Update()
	{
		if (IsPushingAndroidBackButton())
		{
			OnPushCloseButton();
		}
	}

	/// <summary>
	/// 表示する報酬の種類を設定する
	/// </summary>
	public void Initialize(RewardTypeID type)
	{
		RewardType = type;
		if (RefTitleLabel != null)
		{
			RefTitleLabel.text = Localization.Get("GetRewardView_Title_" + RewardType.ToString());
		}
	}

	/// <summary>
	/// 獲得した報酬（値はランク・ポイント・ログイン日数）
	/// </summary>
	public void SettingGetRewardData(List<DRData.DRReward> rewardList, int value)
	{
		SetRewardLabels(RefGetRewardValueLabel, RefGetRewardNameLabel, rewardList, value);
	}

	/// <summary>
	/// 次の報酬。報酬がない（最後の段階）場合は非表示にする
	/// </summary>
	public void SettingNextRewardData(List<DRData.DRReward> rewardList, int value)
	{
		bool hasNext = rewardList != null && rewardList.Count > 0;
		if (RefNextRewardObj != null)
		{
			RefNextRewardObj.SetActive(hasNext);
		}
		if (hasNext)
		{
			SetRewardLabels(RefNextRewardValueLabel, RefNextRewardNameLabel, rewardList, value);
		}
	}

	private void SetRewardLabels(UILabel valueLabel, UILabel nameLabel, List<DRData.DRReward> rewardList, int value)
	{
		if (valueLabel != null)
		{
			// The value label is written even when the list is null, so a caller can show only the
			// number.
			valueLabel.text = value.ToString();
		}
		if (nameLabel == null || rewardList == null)
		{
			return;
		}
		List<string> nameList = new List<string>();
		for (int i = 0; i < rewardList.Count; i++)
		{
			nameList.Add(DRCommonUIUtility.GetRewardDataName(rewardList[i]));
		}
		// Example: two rewards give two names on separate lines, and an empty list gives an empty
		// label.
		nameLabel.text = string.Join("\n", nameList.ToArray());
	}

	public void OnPushCloseButton()
	{
		DRPopUpUtility.Close(Settings);
	}
}
