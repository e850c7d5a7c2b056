/*
 * Fills four labels once Initialize is called: how many friends and other users this player
 * helped, the friend points those helps earned, the current friend point balance, and how many
 * friend-point draws that balance pays for. The close button or the Android back button closes the
 * popup.
 */
using UnityEngine;

/// <summary>
/// 助っ人履歴ポップアップ
/// </summary>
public class DRHelperHistoryPopUpWindow : DRPopUpWindowBase
{
	public UILabel RefHelpUserNumLabel;
	public UILabel RefRewardFriendPointLabel;
	public UILabel RefNowFriendPointLabel;
	public UILabel RefFriendGachaCountLabel;

	void Update()
	{
		if (IsPushingAndroidBackButton())
		{
			OnCloseButtonClick();
		}
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	public void Initialize()
	{
		int assistFriend = DRTemporaryGameData.BonusData.AssistFriendCount;
		int assistOther = DRTemporaryGameData.BonusData.AssistOtherCount;
		RefHelpUserNumLabel.text = string.Format(Localization.Get("Helper_History_Help_User_Num"), assistFriend.ToString(), assistOther.ToString() );

		// Earned points are friend helps times the friend rate plus other helps times the
		// non-friend rate. For example, 3 friends at 10 and 2 others at 5 give 40.
		int friendPoint = assistFriend * DRData.DRDataManager.Instance.ParameterManager.UserParameters.FriendPointHelperFriend + assistOther * DRData.DRDataManager.Instance.ParameterManager.UserParameters.FriendPointHelperNoFriend;
		RefRewardFriendPointLabel.text = string.Format(Localization.Get("Helper_History_Reward"), friendPoint.ToString() );

		RefNowFriendPointLabel.text = string.Format(Localization.Get("Helper_History_NowPoint"), DRData.DRDataManager.Instance.EconomyManager.FriendPoints.ToString() );

		int count = 0;
		// Skipping when the cost is zero avoids dividing by zero. Integer division rounds down, so
		// 250 points at 100 per draw gives 2.
		if (DRData.DRDataManager.Instance.EconomyManager.FriendPoints != 0 && DRData.DRDataManager.Instance.EconomyManager.ActiveGachaFriendPointTable.CostPerDraw.Amount != 0)
		{
			count = DRData.DRDataManager.Instance.EconomyManager.FriendPoints / DRData.DRDataManager.Instance.EconomyManager.ActiveGachaFriendPointTable.CostPerDraw.Amount;
		}
		RefFriendGachaCountLabel.text = string.Format(Localization.Get("Helper_History_Friend_Gacha"), count.ToString() );

		return;
	}

	/// <summary>
	/// 閉じるボタンの処理.
	/// </summary>
	public void OnCloseButtonClick()
	{
		ClosePopUpWindow();
	}
}
