/*
 * Shows a popup with one line per reward, filled by Initialize using
 * DRCommonUIUtility.GetRewardDataName. Both the Android back button and the close button close it
 * through DRPopUpUtility using the base class Settings.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 報酬名の一覧を表示するポップアップ
/// </summary>
public class DRRewardNameListPopUp : DRPopUpWindowBase
{
	public UILabel RefRewardNameListLabel;

	private List<DRData.DRReward> RewardList = new List<DRData.DRReward>();

	void Update()
	{
		if (IsPushingAndroidBackButton())
		{
			OnPushCloseButton();
		}
	}

	/// <summary>
	/// 表示する報酬を設定する。報酬ごとに一行で名前と個数を並べる
	/// </summary>
	public void Initialize(List<DRData.DRReward> rewardList)
	{
		RewardList = rewardList;

		List<string> nameList = new List<string>();
		for (int i = 0; i < RewardList.Count; i++)
		{
			nameList.Add(DRCommonUIUtility.GetRewardDataName(RewardList[i]));
		}

		if (RefRewardNameListLabel != null)
		{
			// The names are built even when no label is assigned; only the text assignment is
			// skipped.
			RefRewardNameListLabel.text = string.Join("\n", nameList.ToArray());
		}
	}

	public void OnPushCloseButton()
	{
		DRPopUpUtility.Close(Settings);
	}
}
