/*
 * Runs the shared header and bottom-bar UI. Each Update first advances any stamina-consumption
 * animation, then copies player values from DRDataManager into the header labels and gauges, then
 * toggles the tap-cancel objects and bottom button colliders from DRSharedUIUtility flags. Scenes
 * call EnableSharedUI and DisableSharedUI to show or hide the upper, bottom and scroll-message
 * parts, and the slide-in tweens play only when a part was hidden. Header writes compare against
 * cachedHeaderUIData, so a label is rewritten only when its value changes. Other public methods
 * set the highlighted bottom button, per-button scene fades and badge visibility.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DRData;

[System.Serializable]
public class DRSharedUIManager : MonoBehaviour
{
	[System.Serializable]
	public class UserHeaderData
	{
		public UILabel							UserNameLabel;
		public UISprite							UserElementSprite;
	};
	
	[System.Serializable]
	public class MoneyHeaderData
	{
		public UILabel							MoneyLabel;
		public UILabel							CountStopLabel;
	};
	
	[System.Serializable]
	public class RankHeaderData
	{
		public UILabel							RankNumLabel;
		public UILabel							NeedExpNumLabel;
		public UISlider							ExpGauge;
		public GameObject 						UpsideTapRangeObj;
	};
	
	[System.Serializable]
	public class StaminaHeaderData
	{
		public UILabel							StaminaNumLabel;
		public UILabel							StaminaRecoveryLabel;
		public UISlider							StaminaGauge;
		public UISlider							ExcessStaminaGauge;
		public GameObject 						UpsideTapRangeObj;
		#region 表示用プロパティ
		/// <summary>
		/// Length of the stamina-consumption animation, counted in Update calls rather than
		/// seconds, so its real duration follows the frame rate.
		/// </summary>
		public float 							DirectionFrame 			= 20.0f;
		/// <summary>
		/// Maps animation progress (0 to 1) to the fraction of the consumed stamina already shown
		/// as removed; the end key at 1 makes the gauge reach the final value.
		/// </summary>
		public AnimationCurve					DirectionAnimation 		= new AnimationCurve(new Keyframe(0f,0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
		#endregion
	};
	
	[System.Serializable]
	public class MagicStoneHeaderData
	{
		public UILabel							MagicStoneNumLabel;
		public UILabel							CountStopLabel;
		public GameObject 						UpsideTapRangeObj;
	};
	
	[System.Serializable]
	public class MagicCoinHeaderData
	{
		public UILabel							MagicCoinNumLabel;
		public UILabel							CountStopLabel;
	};
	
	[System.Serializable]
	public class CardHeaderData
	{
		public UILabel							CardNumLabel;
	};
	
	[System.Serializable]
	public class EquipmentHeaderData
	{
		public UILabel							EquipmentNumLabel;
	};
	
	[System.Serializable]
	public class ScrollHelpMessageData
	{
		public TweenPosition					ScrollMessageTweenPosition;
		public UILabel							ScrollMessageLabel;
	};

	[System.Serializable]
	public class SlideFadeButtonData
	{
		public DRSceneChange					HomeSceneButton;
		public DRSceneChange					FormationSceneButton;
		public DRSceneChange					QuestSceneButton;
		public DRSceneChange					GachaSceneButton;
		public DRSceneChange					FriendSceneButton;
		public DRSceneChange					OtherSceneButton;
	};
	
	[System.Serializable]
	public class BottomButtonIconObjectData
	{
		public UISprite							HomeButtonIcon;
		public TweenAlpha						HomeButtonIconTweenAlpha;
		public UISprite							FormationButtonIcon;
		public TweenAlpha						FormationButtonIconTweenAlpha;
		public UISprite							QuestButtonIcon;
		public TweenAlpha						QuestButtonIconTweenAlpha;
		public UISprite							GachaButtonIcon;
		public TweenAlpha						GachaButtonIconTweenAlpha;
		public UISprite							FriendButtonIcon;
		public TweenAlpha						FriendButtonIconTweenAlpha;
		public UISprite							OtherButtonIcon;
		public TweenAlpha						OtherButtonIconTweenAlpha;
	};
	
	[System.Serializable]
	public class BottomNameIconObjectData
	{
		public UISprite							HomeNameIcon;
		public UISprite							FormationNameIcon;
		public UISprite							QuestNameIcon;
		public UISprite							GachaNameIcon;
		public UISprite							FriendNameIcon;
		public UISprite							OtherNameIcon;
	};
	
	[System.Serializable]
	public class BottomButtonObjectData
	{
		public UISprite							HomeButtonSprite;
		public BoxCollider2D					HomeButtonBoxCollider;
		public UISprite							FormationButtonSprite;
		public BoxCollider2D					FormationButtonBoxCollider;
		public UISprite							QuestButtonSprite;
		public BoxCollider2D					QuestButtonBoxCollider;
		public UISprite							GachaButtonSprite;
		public BoxCollider2D					GachaButtonBoxCollider;
		public UISprite							FriendButtonSprite;
		public BoxCollider2D					FriendButtonBoxCollider;
		public UISprite							OtherButtonSprite;
		public BoxCollider2D					OtherButtonBoxCollider;
	};
	
	[System.Serializable]
	public class BottomBadgeObjectData
	{
		public GameObject						HomeBadgeObj;
		public GameObject						QuestBadgeObj;
		public GameObject						GachaBadgeObj;
		public GameObject						FriendBadgeObj;
	};

	/// <summary>
	/// Plain holder for header values. Every field starts at -1, which no real count reaches, so -1
	/// marks a value that has not been set yet.
	/// </summary>
	public class HeaderUIData
	{
		/// <summary>
		/// Gold, MagicStone, Rank, Exp, Stamina, UnitNum and EquipmentNum are read from ResultData
		/// in result mode; Ring is always read live.
		/// </summary>
		public int						Gold						= -1;
		public int						MagicStone					= -1;
		public int						Ring						= -1;
		public int						Rank						= -1;
		public int						Exp							= -1;
		public int						Stamina						= -1;
		public int						MaxStamina					= -1;
		public int						UnitNum						= -1;
		public int						UnitMaxNum					= -1;
		public int						EquipmentNum				= -1;
		public int						EquipmentMaxNum				= -1;
		public int						FragmentSoul				= -1;
	};

	/// <summary>
	/// Last values written to the header. Because these start at -1, the first real value of 0 or
	/// more always differs and gets drawn once.
	/// </summary>
	public class CachedHeaderUIData
	{
		public HeaderUIData data = new HeaderUIData();
		
		/// <summary>
		/// Seconds part of the last recovery countdown drawn, used so the label is rebuilt at most
		/// once per displayed second.
		/// </summary>
		public int staminaComparisonTimeSeconds = -1;
	};

	public UserHeaderData 			UserData;
	public MoneyHeaderData			MoneyData;
	public RankHeaderData			RankData;
	public StaminaHeaderData		StaminaData;
	public MagicStoneHeaderData		MagicStoneData;
	public MagicCoinHeaderData 		MagicCoinData;
	public CardHeaderData 			CardData;
	public EquipmentHeaderData		EquipmentData;
	public ScrollHelpMessageData	ScrollMessageData;
	public SlideFadeButtonData		SlideFadeData;
	public BottomButtonIconObjectData	BottomButtonIconData;
	public BottomNameIconObjectData BottomNameIconData;
	public BottomButtonObjectData	BottomButtonData;
	public BottomBadgeObjectData	BottomBadgeData;
	
	public GameObject				UpsideUIObj;
	public GameObject				BottomUIObj;
	public GameObject				ScrollMessageUIObj;
	public GameObject				BottomButtonImageObj;
	
	public TweenPosition			UpsideUITweenPosition;
	public TweenPosition			BottomUITweenPosition;
	
	public GameObject				UpsideTapCancelColliderObj;
	public GameObject				BottomTapCancelColliderObj;
	public GameObject				BottomTapCancelSpriteObj;

	[SerializeField]
	DRRemainingDailyMissionQuestsCount _missionQuestsCount;

	/// <summary>
	/// Returned by reference from GetHeaderResultData, so callers fill this same instance before
	/// turning on result mode.
	/// </summary>
	private					HeaderUIData				ResultData					= new HeaderUIData();
	private					CachedHeaderUIData			cachedHeaderUIData			= new CachedHeaderUIData();
	/// <summary>
	/// Counts Update calls since the current stamina animation began; reset to 0 when that
	/// animation ends.
	/// </summary>
	private					int							StaminaGaugeNowDirectionFrame= 0;
	/// <summary>
	/// These two flags gate the collider logic in Update; they are set only by EnableSharedUI and
	/// cleared by DisableSharedUI.
	/// </summary>
	private					bool						IsEnableUpsideUI			= false;
	private					bool						IsEnableBottomUI			= false;
	/// <summary>
	/// Starts at None, so a first call to SetUpFocusGlobalButtonData with None returns early
	/// without touching the icons.
	/// </summary>
	private					DRSharedUIUtility.GlobalButtonCategoryTypeID	NowSelectGlobalButtonType					= DRSharedUIUtility.GlobalButtonCategoryTypeID.None;
	private					bool						IsResultMode				= false;
	
	void Update()
	{
		// Runs before HeaderDataUpdate so the animated stamina value is drawn first.
		// SettingStaminaData skips its write while the animation runs, so the two do not overwrite
		// each other.
		DirectionConsumptionStaminaGauge();
		
		HeaderDataUpdate();
		
		if(IsEnableUpsideUI || IsEnableBottomUI)
		{
			// With all tutorials done, the tap-range flags decide the state; before that, the else
			// branch forces both cancel colliders on and the sprite off, whatever the flags say.
			if(DRTutorialUtility.IsEndAllTutorial() == true)
			{
				bool upsideUITapCollDisp = DRSharedUIUtility.GetIsEnableUpsideTapRange();
				bool bottomUITapCollDisp = DRSharedUIUtility.GetIsEnableBottomTapRange();

				// The cancel objects are active exactly when the matching tap range is off. The
				// activeSelf check avoids calling SetActive every frame.
				if(UpsideTapCancelColliderObj.activeSelf != !upsideUITapCollDisp)
				{
					UpsideTapCancelColliderObj.SetActive(!upsideUITapCollDisp);
				}

				if(BottomTapCancelColliderObj.activeSelf != !bottomUITapCollDisp)
				{
					BottomTapCancelColliderObj.SetActive(!bottomUITapCollDisp);
				}

				if(BottomTapCancelSpriteObj.activeSelf != !bottomUITapCollDisp)
				{
					BottomTapCancelSpriteObj.SetActive(!bottomUITapCollDisp);
				}
				
				//下部ボタンのコライダーのスイッチング
				SwitchBottomButtonCollider(bottomUITapCollDisp);
			}
			else
			{
				// This branch leaves the bottom button colliders in whatever state they were last
				// given.
				if(!UpsideTapCancelColliderObj.activeSelf)
					UpsideTapCancelColliderObj.SetActive(true);
				
				if(!BottomTapCancelColliderObj.activeSelf)
					BottomTapCancelColliderObj.SetActive(true);
				
				if(BottomTapCancelSpriteObj.activeSelf)
					BottomTapCancelSpriteObj.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Only the upper and bottom parts get slide-in tweens, and ignoreMoveUI skips them;
	/// upsideUITapRange controls the tap-range objects on the rank, stamina and magic stone
	/// headers.
	/// </summary>
	public void EnableSharedUI(bool upsideUI = true,
	                           bool bottomUI = true,
	                           bool scrollMessageUI = true,
	                           bool upsideUITapRange = true,
	                           bool ignoreMoveUI = false)
	{
		// Re-initialised on every call, so each scene that enables the shared UI refreshes the
		// daily mission quest count.
		_missionQuestsCount.Init();

		// Stored before the Enable calls so Update starts its collider handling from the next
		// frame.
		IsEnableUpsideUI = upsideUI;
		IsEnableBottomUI = bottomUI;
		
		EnableUpsideUI(upsideUI, ignoreMoveUI, upsideUITapRange);
		EnableBottomUI(bottomUI, ignoreMoveUI);
		EnableScrollMessageUI(scrollMessageUI);
	}
	
	/// <summary>
	/// Clears both flags, so Update stops toggling the tap-cancel objects and bottom button
	/// colliders; they keep their last state until the UI is enabled again.
	/// </summary>
	public void DisableSharedUI()
	{
		IsEnableUpsideUI = false;
		IsEnableBottomUI = false;
		
		if(UpsideUIObj.activeSelf == true)
			UpsideUIObj.SetActive(false);
		
		if(BottomUIObj.activeSelf == true)
			BottomUIObj.SetActive(false);
		
		if(ScrollMessageUIObj.activeSelf == true)
			ScrollMessageUIObj.SetActive(false);
	}
	
	/// <summary>
	/// Sets all six bottom button colliders to the same state; there is no per-button control here.
	/// </summary>
	public void SwitchBottomButtonCollider(bool enable)
	{
		BottomButtonData.HomeButtonBoxCollider.enabled = enable;
		BottomButtonData.FormationButtonBoxCollider.enabled = enable;
		BottomButtonData.QuestButtonBoxCollider.enabled = enable;
		BottomButtonData.GachaButtonBoxCollider.enabled = enable;
		BottomButtonData.FriendButtonBoxCollider.enabled = enable;
		BottomButtonData.OtherButtonBoxCollider.enabled = enable;
	}
	
	/// <summary>
	/// Starts the fast slide-in. For wide labels this begins a repeating fast/slow chain that runs
	/// until the tween is stopped elsewhere.
	/// </summary>
	public void StartScrollMessageMove()
	{
		FastTweenMoveScrollMessage();
	}
	
	#region Bottom Button Setting
	/// <summary>
	/// Shows only the selected button's icon and restarts its alpha tween. Calling again with the
	/// current type returns early, so the tween is not replayed.
	/// </summary>
	public void SetUpFocusGlobalButtonData(DRSharedUIUtility.GlobalButtonCategoryTypeID typeID)
	{
		// The cached type is updated only after this check passes, so a repeat call leaves
		// everything as it is.
		if(typeID == NowSelectGlobalButtonType)
			return;
		
		NowSelectGlobalButtonType = typeID;
		
		switch(typeID)
		{
		// None hides every icon and starts no tween.
		case DRSharedUIUtility.GlobalButtonCategoryTypeID.None:
			ChangeGlobalButtonSelectIcon(false, false, false, false, false, false);
			break;
		case DRSharedUIUtility.GlobalButtonCategoryTypeID.Home:
			ChangeGlobalButtonSelectIcon(true, false, false, false, false, false);
			StartGlobalButtonSelectAlpha(BottomButtonIconData.HomeButtonIconTweenAlpha);
			break;
		case DRSharedUIUtility.GlobalButtonCategoryTypeID.Formation:
			ChangeGlobalButtonSelectIcon(false, true, false, false, false, false);
			StartGlobalButtonSelectAlpha(BottomButtonIconData.FormationButtonIconTweenAlpha);
			break;
		case DRSharedUIUtility.GlobalButtonCategoryTypeID.Quest:
			ChangeGlobalButtonSelectIcon(false, false, true, false, false, false);
			StartGlobalButtonSelectAlpha(BottomButtonIconData.QuestButtonIconTweenAlpha);
			break;
		case DRSharedUIUtility.GlobalButtonCategoryTypeID.Gacha:
			ChangeGlobalButtonSelectIcon(false, false, false, true, false, false);
			StartGlobalButtonSelectAlpha(BottomButtonIconData.GachaButtonIconTweenAlpha);
			break;
		case DRSharedUIUtility.GlobalButtonCategoryTypeID.Friend:
			ChangeGlobalButtonSelectIcon(false, false, false, false, true, false);
			StartGlobalButtonSelectAlpha(BottomButtonIconData.FriendButtonIconTweenAlpha);
			break;
		case DRSharedUIUtility.GlobalButtonCategoryTypeID.Other:
			ChangeGlobalButtonSelectIcon(false, false, false, false, false, true);
			StartGlobalButtonSelectAlpha(BottomButtonIconData.OtherButtonIconTweenAlpha);
			break;
		}
	}
	
	/// <summary>
	/// Each button whose flag is true uses slide fade with the shared slideFadeUIData; the others
	/// use dark fade and get null data, so data from an earlier call is never left behind.
	/// </summary>
	public void SetUpGlobalButtonSlideFadeData(DRUIMoveSceneStart slideFadeUIData,
	                                         bool isHomeSceneSlideFade,
	                                         bool isFormationSceneSlideFade,
	                                         bool isQuestSceneSlideFade,
	                                         bool isGachaSceneSlideFade,
	                                         bool isFriendSceneSlideFade,
	                                         bool isOtherSceneSlideFade)
	{
		SlideFadeData.HomeSceneButton.FadeType 			= GetFadeType(isHomeSceneSlideFade);
		SlideFadeData.HomeSceneButton.SlideFadeUIData 	= isHomeSceneSlideFade 			? slideFadeUIData : null;
		SlideFadeData.FormationSceneButton.FadeType 	= GetFadeType(isFormationSceneSlideFade);
		SlideFadeData.FormationSceneButton.SlideFadeUIData  = isFormationSceneSlideFade 	? slideFadeUIData : null;
		SlideFadeData.QuestSceneButton.FadeType 		= GetFadeType(isQuestSceneSlideFade);
		SlideFadeData.QuestSceneButton.SlideFadeUIData  = isQuestSceneSlideFade 		? slideFadeUIData : null;
		SlideFadeData.GachaSceneButton.FadeType 		= GetFadeType(isGachaSceneSlideFade);
		SlideFadeData.GachaSceneButton.SlideFadeUIData  = isGachaSceneSlideFade 		? slideFadeUIData : null;
		SlideFadeData.FriendSceneButton.FadeType 		= GetFadeType(isFriendSceneSlideFade);
		SlideFadeData.FriendSceneButton.SlideFadeUIData = isFriendSceneSlideFade 		? slideFadeUIData : null;
		SlideFadeData.OtherSceneButton.FadeType 		= GetFadeType(isOtherSceneSlideFade);
		SlideFadeData.OtherSceneButton.SlideFadeUIData  = isOtherSceneSlideFade 		? slideFadeUIData : null;
	}
	#endregion
	#region Bottom Badge
	public void ChangeHomeBadge()
	{
		// The badge shows while any of the present, yell or serial-code counts is above zero; all
		// three at 0 hides it.
		BottomBadgeData.HomeBadgeObj.SetActive(DRTemporaryGameData.Network.PresentCount > 0 || DRTemporaryGameData.Network.YellCount > 0 || DRTemporaryGameData.Network.SerialCodeCount > 0);
	}
	
	public void ChangeQuestBadge()
	{
		// Copies the returned groups into a local list before scanning them.
		List<DRDataQuestGroup> activeQuestGroupList = new List<DRDataQuestGroup>();
		
		activeQuestGroupList.AddRange(DRDataManager.Instance.QuestManager.GetActiveSpecialQuestGroupList());
		
		bool isBadge = false;
		for(int i = 0; i < activeQuestGroupList.Count; i++)
		{
			DRDataQuestGroup nowQuestGroup = activeQuestGroupList[i];
			// Only groups in New status whose OrderNumber is above SPECIAL_QUEST_REGULARS raise
			// the badge; an empty list leaves it hidden.
			if(nowQuestGroup.Status == EQuestStatus.New && nowQuestGroup.OrderNumber > DRDataQuestGroup.SPECIAL_QUEST_REGULARS)
			{
				isBadge = true;
				break;
			}
		}
		BottomBadgeData.QuestBadgeObj.SetActive(isBadge);
	}
	
	public void ChangeFriendBadge()
	{
		DRCommonUIUtility.CheckDisplayableFriendBadgeIcon(BottomBadgeData.FriendBadgeObj);
	}
	
	public void ChangeGachaBadge()
	{
		// The || operators short-circuit, so the exchange-reward check and the saved-key lookup
		// run only when the earlier checks return false.
		bool isBadge = CheckActiveStartRareGacha() || CheckActiveStartExchangeReward() || DRPlayerPrefs.HasKey(DRCommonUIUtility.TicketGetCheckSaveKey) == true;
		BottomBadgeData.GachaBadgeObj.SetActive(isBadge);
	}
	
	/// <summary>
	/// Returns true when any active paid gacha table was not active at the saved last-check date,
	/// or when no date is saved or it fails to parse. An empty table list returns false.
	/// </summary>
	public bool CheckActiveStartRareGacha()
	{
		bool result	= false;
		
		List<DRDataGachaTable> gachaTableList = new List<DRDataGachaTable>(DRDataManager.Instance.EconomyManager.ActiveGachaPaidTableList);
		
		string lastRareGachaCheckDate = DRPlayerPrefs.HasKey(DRCommonUIUtility.LastRareGachaCheckDateSaveKey) ? 
			DRPlayerPrefs.GetString(DRCommonUIUtility.LastRareGachaCheckDateSaveKey) : string.Empty;
		
		DateTime comparisonDateTime;
		// An absent key gives string.Empty, which TryParse rejects. In that case convResult is
		// false and the first table, if any, makes the result true.
		bool convResult = DateTime.TryParse(lastRareGachaCheckDate, out comparisonDateTime);
		for(int i = 0; i < gachaTableList.Count; i++)
		{
			// A table is skipped only if it was already active at the last check. For example, a
			// table that starts after the saved date fails IsActive for that date and sets the
			// result.
			if(convResult == true &&
			   gachaTableList[i].IsActive(comparisonDateTime) == true)
			{
				continue;
			}

			result = true;
			break;
		}
		
		return result;
	}

	/// <summary>
	/// Uses the same rule as CheckActiveStartRareGacha, applied to the hero fragment-soul and ring
	/// exchange lists with their own saved date. A match in either list is enough.
	/// </summary>
	public bool CheckActiveStartExchangeReward()
	{
		bool result = false;
		
		List<DRDataFragmentSoulExchangeReward> fragmentSoulExchangeRewardList = DRDataManager.Instance.EconomyManager.GetFragmentSoulExchangeRewardList(EExchangeType.Hero, false);
		List<DRDataRingExchangeReward> ringExchangeRewardList = DRDataManager.Instance.EconomyManager.GetRingExchangeRewardList(EExchangeType.Hero, false);

		string lastCheckDate = DRPlayerPrefs.HasKey(DRCommonUIUtility.LastExchangeRewardCheckDateSaveKey) ? 
			DRPlayerPrefs.GetString(DRCommonUIUtility.LastExchangeRewardCheckDateSaveKey) : string.Empty;
		
		DateTime comparisonDateTime;
		bool convResult = DateTime.TryParse(lastCheckDate, out comparisonDateTime);
		for(int i = 0; i < fragmentSoulExchangeRewardList.Count; i++)
		{

			if(convResult == true &&
			   fragmentSoulExchangeRewardList[i].IsActive(comparisonDateTime) == true)
			{
				continue;
			}
			
			result = true;
			break;
		}

		// This loop runs even when the first loop already found a match; it can only set the
		// result to true, never back to false.
		for(int i = 0; i < ringExchangeRewardList.Count; i++)
		{

			if(convResult == true &&
			   ringExchangeRewardList[i].IsActive(comparisonDateTime) == true)
			{
				continue;
			}
			
			result = true;
			break;
		}
		
		return result;
	}
	#endregion

	/// <summary>獲得データシーン用ヘッダUIデータを返す</summary>
	public HeaderUIData GetHeaderResultData()
	{
		return ResultData;
	}

	/// <summary>獲得データシーン用ヘッダUIステータスのスイッチ</summary>
	public void SwitchHeaderStatus(bool isEnableResultMode)
	{
		IsResultMode = isEnableResultMode;
	}

	/// <summary>ヘッダー部分に表示しているTodayMission残クエスト表示を閉じる</summary>
	public void HideDailyMissionQuestCount()
	{
		_missionQuestsCount.Hide();
	}

	/// <summary>
	/// Writes the label directly, bypassing the cache, and only while the tutorial is not finished.
	/// HeaderDataUpdate redraws this label only when the magic stone value differs from its cached
	/// value.
	/// </summary>
	public void UpdateMagicStone(int count){
		if (DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial) return;
		MagicStoneData.MagicStoneNumLabel.text = count.ToString();
	}
	
	#region Tween,Direction
	/// <summary>
	/// Tap-range objects are set on every call. The show-and-tween part runs only when the upper UI
	/// is not already visible in the hierarchy, so an open header does not slide in again.
	/// </summary>
	private void EnableUpsideUI(bool upsideUI, bool ignoreMoveUI, bool upsideTapRange)
	{
		// Hiding first makes activeInHierarchy false below, so the rest of the method then runs
		// with upsideUI false and starts no tween.
		if(upsideUI == false && UpsideUIObj.activeSelf == true)
			UpsideUIObj.SetActive(false);

		if(RankData.UpsideTapRangeObj.activeSelf != upsideTapRange)
			RankData.UpsideTapRangeObj.SetActive(upsideTapRange);

		if(StaminaData.UpsideTapRangeObj.activeSelf != upsideTapRange)
			StaminaData.UpsideTapRangeObj.SetActive(upsideTapRange);

		if(MagicStoneData.UpsideTapRangeObj.activeSelf != upsideTapRange)
			MagicStoneData.UpsideTapRangeObj.SetActive(upsideTapRange);

		//上部UIが表示中の場合，DisableなのでReActiveは行わない
		if(UpsideUIObj.activeInHierarchy == true)
			return;

		if(UpsideUIObj.activeSelf != upsideUI)
			UpsideUIObj.SetActive(upsideUI);

		// ResetToBeginning followed by Play(true) restarts the slide-in from its start position
		// each time the header is shown.
		if(upsideUI == true && ignoreMoveUI == false)
		{
			UpsideUITweenPosition.enabled = true;
			UpsideUITweenPosition.ResetToBeginning();
			UpsideUITweenPosition.Play(true);
		}
	}
	
	private void EnableBottomUI(bool bottomUI, bool ignoreMoveUI)
	{
		//ロードとメニューを通っても、Itemの終了チュートリアルだと食台のクエストボタンがspecialquestgroupにならないので
		if(SlideFadeData.QuestSceneButton.NextSceneName != "SpecialQuestGroupScene")
		{
			if(DRDataManager.Instance.MiscManager.Tutorial.IsFinishedTutorial == true)
				SlideFadeData.QuestSceneButton.NextSceneName = "SpecialQuestGroupScene";
		}

		if(bottomUI == false && BottomUIObj.activeSelf == true)
			BottomUIObj.SetActive(false);

		//下部UIが表示中の場合，DisableなのでReActiveは行わない
		if(BottomUIObj.activeInHierarchy == true)
			return;

		if(BottomUIObj.activeSelf != bottomUI)
			BottomUIObj.SetActive(bottomUI);

		if(bottomUI == true && ignoreMoveUI == false)
		{
			BottomUITweenPosition.enabled = true;
			BottomUITweenPosition.ResetToBeginning();
			BottomUITweenPosition.Play(true);
		}
	}
	
	/// <summary>
	/// Shows or hides the message area only; starting the scroll is a separate call to
	/// StartScrollMessageMove.
	/// </summary>
	private void EnableScrollMessageUI(bool scrollMessageUI)
	{
		if(ScrollMessageUIObj.activeSelf != scrollMessageUI)
			ScrollMessageUIObj.SetActive(scrollMessageUI);
	}
	
	/// <summary>
	/// Slides the message from x 400 to x -314 over 0.8 s after a 0.5 s delay. A label at least 634
	/// wide then chains into the slow scroll; a narrower label stops at -314.
	/// </summary>
	private void FastTweenMoveScrollMessage()
	{
		ScrollMessageData.ScrollMessageTweenPosition.method			= UITweener.Method.EaseInOut;
		ScrollMessageData.ScrollMessageTweenPosition.style			= UITweener.Style.Once;
		ScrollMessageData.ScrollMessageTweenPosition.delay			= 0.5f;
		ScrollMessageData.ScrollMessageTweenPosition.duration		= 0.8f;
		ScrollMessageData.ScrollMessageTweenPosition.from			= new Vector3(400, -4, 0);
		ScrollMessageData.ScrollMessageTweenPosition.to				= new Vector3(-314, -4, 0);
		// The tween calls the method named in callWhenFinished on this object, so that name must
		// match a method on this component for the chain to continue.
		ScrollMessageData.ScrollMessageTweenPosition.eventReceiver	= this.gameObject;
		ScrollMessageData.ScrollMessageTweenPosition.callWhenFinished = (ScrollMessageData.ScrollMessageLabel.width >= 634) ? "SlowTweenMoveScrollMessage" : string.Empty;
		ScrollMessageData.ScrollMessageTweenPosition.ResetToBeginning();
		ScrollMessageData.ScrollMessageTweenPosition.Play(true);
	}
	
	/// <summary>
	/// Invoked by name when the fast tween finishes. It scrolls from -314 to -350 minus the label
	/// width. For example, a width of 800 gives a target of x -1150 and a duration of 9 + 800/80 =
	/// 19 s after a 3 s pause. It then hands back to the fast tween, which repeats the cycle.
	/// </summary>
	private void SlowTweenMoveScrollMessage()
	{
		float scrollMessagetLength = ScrollMessageData.ScrollMessageLabel.width;
		
		ScrollMessageData.ScrollMessageTweenPosition.method			= UITweener.Method.Linear;
		ScrollMessageData.ScrollMessageTweenPosition.style			= UITweener.Style.Once;
		ScrollMessageData.ScrollMessageTweenPosition.delay			= 3.0f;
		ScrollMessageData.ScrollMessageTweenPosition.duration		= 9.0f + scrollMessagetLength / 80.0f;
		ScrollMessageData.ScrollMessageTweenPosition.from			= new Vector3(-314, -4, 0);
		ScrollMessageData.ScrollMessageTweenPosition.to				= new Vector3(-350 - scrollMessagetLength, -4, 0);
		ScrollMessageData.ScrollMessageTweenPosition.eventReceiver 	= this.gameObject;
		ScrollMessageData.ScrollMessageTweenPosition.callWhenFinished = "FastTweenMoveScrollMessage";
		ScrollMessageData.ScrollMessageTweenPosition.ResetToBeginning();
		ScrollMessageData.ScrollMessageTweenPosition.Play(true);
	}
	
	/// <summary>
	/// Called every frame, but exits when the header is inactive or DRSharedUIUtility says not to
	/// update. Each Setting method also returns early on unchanged values, so most frames change no
	/// labels.
	/// </summary>
	private void HeaderDataUpdate()
	{
		if(UpsideUIObj == null || DRDataManager.Instance.UserManager == null)
			return;
		
		if(UpsideUIObj.activeSelf == false || DRSharedUIUtility.GetIsUpdateUpsideData() == false)
			return;
		
		//上部UIをData同期を行い更新する
		UserData.UserNameLabel.text					= DRDataManager.Instance.UserManager.Player.Name;
		UserData.UserElementSprite.spriteName		= DRCommonUIUtility.GetSecretTypeSpriteName(DRDataManager.Instance.UserManager.Player.SecretType);
		// In result mode these values come from ResultData. If it is still at its -1 defaults,
		// they equal the cache defaults and nothing is drawn.
		SettingMoneyData((IsResultMode == false) ? DRDataManager.Instance.EconomyManager.Gold : ResultData.Gold);
		SettingMagicStoneData((IsResultMode == false) ? DRDataManager.Instance.EconomyManager.MagicStones : ResultData.MagicStone);
		SettingRingData(DRDataManager.Instance.EconomyManager.Ring);
		SettingRankAndExpData((IsResultMode == false) ? DRDataManager.Instance.UserManager.Player.Level : ResultData.Rank,
		                      (IsResultMode == false) ? DRDataManager.Instance.UserManager.Player.Experience : ResultData.Exp);
		// SettingStaminaData must run before SettingStaminaRemainderTimeLabel, because the
		// countdown checks the recovery label's active state set there.
		SettingStaminaData((IsResultMode == false) ? DRSharedUIUtility.GetNowUserStamina() : ResultData.Stamina);
		SettingStaminaRemainderTimeLabel();
		SettingUnitNumData((IsResultMode == false) ? DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Count : ResultData.UnitNum);
		SettingEquipmentNumData((IsResultMode == false) ? DRDataManager.Instance.EquipmentManager.GetEquipedUnitCount(EEquipmentState.OFF) : ResultData.EquipmentNum);
	}
	
	private void SettingMoneyData(int money)
	{
		if(money == cachedHeaderUIData.data.Gold)
			return;
		
		cachedHeaderUIData.data.Gold 			= money;
		// CheckValueCountStop gives the value shown on the label. The count-stop label is shown
		// when gold is strictly above CountStopGoldValue.
		MoneyData.MoneyLabel.text 				= DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.Gold, money).ToString();
		bool isCountStop = money > DRCommonUIUtility.CountStopGoldValue;
		if(MoneyData.CountStopLabel.gameObject.activeSelf != isCountStop)
			MoneyData.CountStopLabel.gameObject.SetActive(isCountStop);
	}
	
	private void SettingMagicStoneData(int magicStone)
	{
		if(magicStone == cachedHeaderUIData.data.MagicStone)
			return;
		
		cachedHeaderUIData.data.MagicStone 		= magicStone;
		MagicStoneData.MagicStoneNumLabel.text 	= DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.MagicStone, magicStone).ToString();
		bool isCountStop = magicStone > DRCommonUIUtility.CountStopMagicStoneValue;
		if(MagicStoneData.CountStopLabel.gameObject.activeSelf != isCountStop)
			MagicStoneData.CountStopLabel.gameObject.SetActive(isCountStop);
	}
	
	private void SettingRingData(int ring)
	{
		if(ring == cachedHeaderUIData.data.Ring)
			return;
		
		cachedHeaderUIData.data.Ring 			= ring;
		// Uses the Ring_Long cap and CountStopRingLongValue rather than the magic stone or gold
		// limits.
		MagicCoinData.MagicCoinNumLabel.text 	= DRCommonUIUtility.CheckValueCountStop(DRCommonUIUtility.CountStopCheckType.Ring_Long, ring).ToString();
		bool isCountStop = ring > DRCommonUIUtility.CountStopRingLongValue;
		if(MagicCoinData.CountStopLabel.gameObject.activeSelf != isCountStop)
			MagicCoinData.CountStopLabel.gameObject.SetActive(isCountStop);
	}
	
	private void SettingRankAndExpData(int userRank, int nowExp)
	{
		// Only the rank label is cached. Experience text and gauge are recomputed on every call so
		// they follow experience changes within the same rank.
		if(userRank != cachedHeaderUIData.data.Rank)
		{
			cachedHeaderUIData.data.Rank 		= userRank;
			RankData.RankNumLabel.text 			= userRank.ToString();
		}
		
		cachedHeaderUIData.data.Exp 			= nowExp;
		// Progress runs from this rank's Exp to the next rank's Exp. For example, thresholds 100
		// and 250 with nowExp 160 show 90 remaining and a gauge of 60/150 = 0.4.
		DRDataLevelUp nowLevelUpData			= DRDataManager.Instance.TableManager.GetLevelUp(userRank);
		DRDataLevelUp nextLevelUpData			= DRDataManager.Instance.TableManager.GetLevelUp(userRank + 1);
		if(nextLevelUpData != null)
		{
			int nextLevelUpExpValue				= nextLevelUpData.Exp - nowExp;
			RankData.NeedExpNumLabel.text 		= string.Format(Localization.Get("Common_Remainder"), nextLevelUpExpValue.ToString());
			RankData.ExpGauge.value				= Mathf.InverseLerp(nowLevelUpData.Exp, nextLevelUpData.Exp, nowExp);
		}
		else
		{
			// When there is no next rank, the remaining text is cleared and the gauge is set to
			// empty instead of full.
			RankData.NeedExpNumLabel.text 		= string.Empty;
			RankData.ExpGauge.value				= 0.0f;
		}
	}
	
	private void SettingStaminaData(int nowStamina)
	{
		//スタミナ減算演出中は書き替えない
		if(DRSharedUIUtility.GetNowConsumptionStaminaDirection() == true)
			return;
		

		// Redraws when either the stamina or the maximum changes, so a raised maximum updates the
		// fraction even at the same stamina.
		if(nowStamina == cachedHeaderUIData.data.Stamina && DRDataManager.Instance.UserManager.Player.StaminaMax == cachedHeaderUIData.data.MaxStamina)
			return;
		
		cachedHeaderUIData.data.Stamina 		= nowStamina;
		cachedHeaderUIData.data.MaxStamina 		= DRDataManager.Instance.UserManager.Player.StaminaMax;
		// The countdown label is shown only below the maximum. For example, with a maximum of 100,
		// stamina 40 shows it with a gauge of 0.4. Stamina 130 hides it, fills the main gauge
		// (InverseLerp clamps to 1) and sets the excess gauge to 30/100 = 0.3.
		bool isRecoveryTime						= nowStamina < DRDataManager.Instance.UserManager.Player.StaminaMax;
		int excessStamina						= nowStamina > DRDataManager.Instance.UserManager.Player.StaminaMax ? nowStamina - DRDataManager.Instance.UserManager.Player.StaminaMax : 0;
		if(StaminaData.StaminaRecoveryLabel.gameObject.activeSelf != isRecoveryTime)
			StaminaData.StaminaRecoveryLabel.gameObject.SetActive(isRecoveryTime);
		
		StaminaData.StaminaNumLabel.text		= nowStamina.ToString() + "/" + DRDataManager.Instance.UserManager.Player.StaminaMax.ToString();
		StaminaData.StaminaGauge.value 			= Mathf.InverseLerp(0, DRDataManager.Instance.UserManager.Player.StaminaMax, nowStamina);
		StaminaData.ExcessStaminaGauge.value	= Mathf.InverseLerp(0, DRDataManager.Instance.UserManager.Player.StaminaMax, excessStamina);
	}
	
	private void SettingStaminaRemainderTimeLabel()
	{
		// Depends on the recovery label's state set by SettingStaminaData in the same
		// HeaderDataUpdate pass.
		if(StaminaData.StaminaRecoveryLabel.gameObject.activeSelf == false)
			return;
		
		TimeSpan lastUpdateDiff					= DRServerTime.Time - DRDataManager.Instance.UserManager.Player.StaminaLastUpdate;
		// Time left until the next recovery tick. For example, a 300 s interval and 1000 s since
		// the last update give 1000 % 300 = 100, so 200 s remain, shown as 3:20. An exact multiple
		// gives the full interval, 5:00.
		int remainderSeconds					= DRDataManager.Instance.ParameterManager.UserParameters.StaminaRecoverySecond - (int)(lastUpdateDiff.TotalSeconds % DRDataManager.Instance.ParameterManager.UserParameters.StaminaRecoverySecond);
		int remainderMinutes					= remainderSeconds / 60;
		int seconds								= remainderSeconds - (remainderMinutes * 60);
		// Only the seconds part is compared, so the label is rebuilt once per displayed second
		// rather than every frame.
		if(seconds == cachedHeaderUIData.staminaComparisonTimeSeconds)
			return;
		
		cachedHeaderUIData.staminaComparisonTimeSeconds			= seconds;
		string timeString												= remainderMinutes.ToString() + ":" + seconds.ToString("D2");
		StaminaData.StaminaRecoveryLabel.text					= string.Format(Localization.Get("Common_Remainder"), timeString);
	}
	
	private void SettingUnitNumData(int unitNum)
	{
		if(unitNum == cachedHeaderUIData.data.UnitNum && DRDataManager.Instance.UnitManager.UnitCountMyMax == cachedHeaderUIData.data.UnitMaxNum)
			return;
		
		cachedHeaderUIData.data.UnitNum 		= unitNum;
		cachedHeaderUIData.data.UnitMaxNum 		= DRDataManager.Instance.UnitManager.UnitCountMyMax;

		// At or above the unit cap, the count is wrapped in NGUI color markup so it shows in red,
		// for example 50/50.
		string unitNumText = unitNum >= DRDataManager.Instance.UnitManager.UnitCountMyMax ? "[c][FF0000]" + unitNum.ToString() + "[-][/c]" : unitNum.ToString();

		CardData.CardNumLabel.text 				= unitNumText + "/" + DRDataManager.Instance.UnitManager.UnitCountMyMax.ToString();
	}
	
	private void SettingEquipmentNumData(int equipmentNum)
	{
		if(equipmentNum == cachedHeaderUIData.data.EquipmentNum && 
		   DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax == cachedHeaderUIData.data.EquipmentMaxNum)
			return;
		
		cachedHeaderUIData.data.EquipmentNum 		= equipmentNum;
		// A missing maximum is cached as the -1 default.
		cachedHeaderUIData.data.EquipmentMaxNum 	= DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax ?? -1;
		
		// Red markup applies only when a maximum exists and the count has reached it; without a
		// maximum the count is never marked red.
		string equipmentNumText = DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax != null
			&& equipmentNum >= DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax.Value
				? "[c][FF0000]" + equipmentNum.ToString() + "[-][/c]" : equipmentNum.ToString();

		EquipmentData.EquipmentNumLabel.text 				= equipmentNumText + "/" + DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax.ToString();
	}
	
	private DRFadeManager.FadeType GetFadeType(bool isSlide)
	{
		if(isSlide == true)
		{
			return DRFadeManager.FadeType.SlideFade;
		}
		return DRFadeManager.FadeType.DarkFade;
	}
	
	private void DirectionConsumptionStaminaGauge()
	{
		if(DRSharedUIUtility.GetNowConsumptionStaminaDirection() == false)
			return;
		
		// Advances one step per Update call. Progress is frames elapsed over DirectionFrame,
		// clamped to 0..1 by InverseLerp, then shaped by DirectionAnimation.
		StaminaGaugeNowDirectionFrame++;
		float curveValue						= StaminaData.DirectionAnimation.Evaluate(Mathf.InverseLerp(0, StaminaData.DirectionFrame, StaminaGaugeNowDirectionFrame));
		// For example, with old stamina 50 and consumption 10, the target is 40 and the shown
		// value is 50 - 10 × curve. The animation runs while that stays above 40 and the frame
		// count is within DirectionFrame.
		float lastValue						= DRSharedUIUtility.GetOldUserStamina() - DRSharedUIUtility.GetConsumptionStamina();
		float movieValue					= DRSharedUIUtility.GetOldUserStamina() - (DRSharedUIUtility.GetConsumptionStamina() * curveValue);
		// If consumption is 0, movieValue equals lastValue, so the animation ends on its first
		// frame and shows the final value at once.
		bool isDirection					= movieValue > lastValue && StaminaGaugeNowDirectionFrame <= StaminaData.DirectionFrame;
		float nowValue						= (isDirection == true) ? movieValue : lastValue;
		
		StaminaData.StaminaNumLabel.text	= Mathf.FloorToInt(nowValue).ToString() + "/" + DRDataManager.Instance.UserManager.Player.StaminaMax.ToString();
		
		int excessStamina					= Mathf.FloorToInt(nowValue) > DRDataManager.Instance.UserManager.Player.StaminaMax ? Mathf.FloorToInt(nowValue) - DRDataManager.Instance.UserManager.Player.StaminaMax : 0;
		// Above the maximum, the main gauge is pinned full and only the excess part is scaled.
		// Below it, the excess gauge is cleared.
		if(excessStamina > 0)
		{
			StaminaData.StaminaGauge.value 			= 1.0f;
			StaminaData.ExcessStaminaGauge.value	= Mathf.InverseLerp(0, DRDataManager.Instance.UserManager.Player.StaminaMax, excessStamina);
		}
		else
		{
			StaminaData.StaminaGauge.value 			= Mathf.InverseLerp(0, DRDataManager.Instance.UserManager.Player.StaminaMax, nowValue);
			StaminaData.ExcessStaminaGauge.value	= 0.0f;
		}
		
		//即値にした場合は以下で終了する
		if(isDirection == false)
		{
			// Ending here lets SettingStaminaData redraw from live data on the next frame. The
			// frame counter is reset so the next consumption starts from 0.
			DRSharedUIUtility.EndConsumptionStamina();
			StaminaGaugeNowDirectionFrame		= 0;
		}
	}
	#endregion
	
	#region Bottom Sprite
	/// <summary>
	/// Exactly one flag is true for a selected button and all are false for None. SetActive is
	/// called only for icons whose state actually changes.
	/// </summary>
	private void ChangeGlobalButtonSelectIcon(bool isHome, bool isFormation, bool isQuest, bool isGacha, bool isFriend, bool isOther)
	{
		if(BottomButtonIconData.HomeButtonIcon.gameObject.activeSelf != isHome)
			BottomButtonIconData.HomeButtonIcon.gameObject.SetActive(isHome);
		if(BottomButtonIconData.FormationButtonIcon.gameObject.activeSelf != isFormation)
			BottomButtonIconData.FormationButtonIcon.gameObject.SetActive(isFormation);
		if(BottomButtonIconData.QuestButtonIcon.gameObject.activeSelf != isQuest)
			BottomButtonIconData.QuestButtonIcon.gameObject.SetActive(isQuest);
		if(BottomButtonIconData.GachaButtonIcon.gameObject.activeSelf != isGacha)
			BottomButtonIconData.GachaButtonIcon.gameObject.SetActive(isGacha);
		if(BottomButtonIconData.FriendButtonIcon.gameObject.activeSelf != isFriend)
			BottomButtonIconData.FriendButtonIcon.gameObject.SetActive(isFriend);
		if(BottomButtonIconData.OtherButtonIcon.gameObject.activeSelf != isOther)
			BottomButtonIconData.OtherButtonIcon.gameObject.SetActive(isOther);
	}
	
	private void StartGlobalButtonSelectAlpha(TweenAlpha buttonTweenAlpha)
	{
		// The tween is reset before being enabled and played, so it always starts from its first
		// alpha value.
		buttonTweenAlpha.ResetToBeginning();
		buttonTweenAlpha.enabled = true;
		buttonTweenAlpha.Play(true);
	}
	#endregion
}
