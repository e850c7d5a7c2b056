/*
 * On scene start, looks for the cumulative login bonus whose Count equals the player's total login
 * count. If that entry has rewards, it opens a popup showing them together with the following
 * entry's rewards, and closing the popup moves to the next queued scene or home. Without a match
 * it returns, opening no popup and changing no scene.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// 皆勤賞用
/// </summary>
public class DRTotalLoginBonusManager : MonoBehaviour
{
	public GameObject RefGetRewardViewPopUpObj;

	/// <summary>
	/// シーン表示が開始された
	/// </summary>
	private void OnStartScene()
	{
		CreateVeteranRewardsPopUp();
	}

	/// <summary>
	/// 皆勤賞popup表示 
	/// </summary>
	private void CreateVeteranRewardsPopUp()
	{
		System.Collections.Generic.List<DRData.DRDataLoginTotalBonus> bonusList = DRData.DRDataManager.Instance.EconomyManager.GetSortedLoginTotalBonus();

		{
			int getRewardCount = 0;
			System.Collections.Generic.List<DRData.DRReward> getRewardList = new System.Collections.Generic.List<DRData.DRReward>();
			int nextRewardCount = 0;
			System.Collections.Generic.List<DRData.DRReward> nextRewardList = new System.Collections.Generic.List<DRData.DRReward>();
			// The entry after the match is shown as the next milestone, which depends on the
			// sorted order. For counts 5, 10 and 20 with a total of 10, the popup shows the
			// rewards for 10 and 20 as next.
			for(int i = 0; i < bonusList.Count; i++)
			{
				if(bonusList[i].Count != DRData.DRDataManager.Instance.EconomyManager.LoginTotalCount)
				{
					continue;
				}
				
				getRewardCount = bonusList[i].Count;
				getRewardList = bonusList[i].RewardSet.RewardList;
				
				int nextIndex = i + 1;
				// If the match is the last entry, the next count stays 0 and the next list stays
				// empty.
				if(nextIndex < bonusList.Count)
				{
					nextRewardCount = bonusList[nextIndex].Count;
					nextRewardList = bonusList[nextIndex].RewardSet.RewardList;
				}
				break;
			}
			// Without an exact match the list stays empty, so a total of 7 with counts 5 and 10
			// shows nothing.
			if(getRewardList == null || getRewardList.Count <= 0)
			{
				return;
			}
			
			GameObject newPrefabObj = DRUtility.Instantiate(RefGetRewardViewPopUpObj, gameObject.transform);
			DRPopUpOriginalBox.Settings settings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
			settings.Panel = newPrefabObj.GetComponent< UIPanel >();
			settings.CenterPanel = false;
			settings.Location = new Vector2(0f, 5f);
			settings.OnCloseDelegate = new DRCommonPopUpUIBase.OnCloseDelegateType(OnCloseGetRewardViewPopUp);
			
			DRGetRewardViewPopUp popUp = newPrefabObj.GetComponent< DRGetRewardViewPopUp >();
			popUp.Settings = settings;
			
			popUp.Initialize(DRGetRewardViewPopUp.RewardTypeID.VeteranRewards);
			
			popUp.SettingGetRewardData(getRewardList, getRewardCount);
			popUp.SettingNextRewardData(nextRewardList, nextRewardCount);
			
			DRPopUpUtility.Add (settings);
		}
	}
	
	private void OnCloseGetRewardViewPopUp()
	{
		//シーン遷移
		if( DRTemporaryGameData.SceneSchedule.Scenes.Count > 0 )
		{
			DRCommonUIUtility.ChangeScene( DRTemporaryGameData.SceneSchedule.Scenes.Dequeue() );
		}
		else
		{
			DRCommonUIUtility.ChangeScene( "HomeScene" );
		}
		return;
	}
}
