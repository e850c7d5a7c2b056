/*
 * Runs the quest screen for one selected quest group on top of the pooled list base class. On
 * scene start it sizes the back-page background and picks a title before the base builds rows from
 * the group's quest list. The reset and ranking buttons go through a server request whose success
 * callback re-checks row unlocks or builds the ranking popup. The used-units button opens its
 * popup directly. Update restores a saved scroll position once when the shared flag is raised.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

public class DRQuestDataListManager
	: DRQuestDataListManagerBase
{
	public UISprite RefBackPageBackground;
	public GameObject RefBackPageTitleSpecialQuest;
	public GameObject RefBackPageTitleSportsDay;
	public GameObject RefUsedUnitsPopUpPrefab;
	public GameObject RefSportsDayRankingPopUpPrefab;
	public int BackPageLength = 460;
	public int BackPageSpecialLength = 504;

	/// <summary>
	/// Held so the yes and no callbacks close the same popup; it is replaced on each reset press.
	/// </summary>
	DRCommonPopUpMessageBox.Settings _resetConfirmPopup;

	void Update()
	{
		// Runs every frame, but the base applies the saved value only while this type's flag is
		// set, and then clears the flag.
		SettingPreviousScrollValue( DRTemporaryGameData.PreviousScrollData.ScrollType.QuestSelect );
	}

	protected override void OnStartScene()
	{
		// Raises the restore flag for the group-list scroll type, not for this screen's own type.
		DRTemporaryGameData.PreviousScrollData.SettingScrollValueChange( true, DRTemporaryGameData.PreviousScrollData.ScrollType.QuestGroup );

		// Checked first, so a unit-limit group of triathlon type still gets the wider special
		// layout and the special title.
		if( DRTemporaryGameData.DRQuestSelectData.SelectQuestGroupData.IsUnitLimitQuest == true )
		{
			RefBackPageBackground.width = BackPageSpecialLength;
			RefBackPageTitleSpecialQuest.SetActive( true );
			RefBackPageTitleSportsDay.SetActive( false );
		}
		else if( DRTemporaryGameData.DRQuestSelectData.SelectQuestGroupData.Type == DRData.EQuestType.Triathlon )
		{
			RefBackPageBackground.width = BackPageLength;
			RefBackPageTitleSpecialQuest.SetActive( false );
			RefBackPageTitleSportsDay.SetActive( true );
		}
		else
		{
			RefBackPageBackground.width = BackPageLength;
			RefBackPageTitleSpecialQuest.SetActive( false );
			RefBackPageTitleSportsDay.SetActive( false );
		}

		base.OnStartScene();
	}

	protected override void OnSwitchQuestList()
	{
		// Queued here so rows slide out even when the base returns early because the switch
		// manager is missing.
		SetQuestDataOutMove();
		base.OnSwitchQuestList();
	}

	public virtual void OnBackButtonClick()
	{
		DRCommonUIUtility.ChangeScene( DRTemporaryGameData.DRQuestSelectData.PrevSceneName, RefSlideFadeUIData );
	}

	public void OnResetButtonClick()
	{
		// Created without adding so the message size can be set first; the back key acts as
		// Button2.
		_resetConfirmPopup = DRPopUpUtility.CreateYesNoPopupNotAdd( Localization.Get( "UnitLimitQuest_ResetPopUp_Title" ), Localization.Get( "UnitLimitQuest_ResetPopUp_Message" ), OnResetButtonYesClick, OnResetButtonNoClick, DRCommonPopUpUIBase.EBackKeyButtonType.Button2 );
		_resetConfirmPopup.MessageSize = 23;
		DRPopUpUtility.Add( _resetConfirmPopup );
	}

	public void OnResetButtonYesClick( DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType )
	{
		// Only Button1 starts the clear request; the popup closes either way.
		if( buttonType == DRCommonPopUpUIBase.EButtonType.Button1 )
		{
			ClearUsedUnits();
		}

		DRPopUpUtility.Close( _resetConfirmPopup );
	}

	public void OnResetButtonNoClick()
	{
		DRPopUpUtility.Close( _resetConfirmPopup );
	}

	private void ClearUsedUnits()
	{
		DRPutClearUsedUnitsNetworkCtrl network =
			DRCommunicationManager.StartCommunication( DRConstant.ECommunicationType.PutClearUsedUnits, false, false ) as DRPutClearUsedUnitsNetworkCtrl;

		var defaultNetworkEvent = new DRNetworkEventDefault();
		defaultNetworkEvent.OnSuccess = OnClearUsedUnitsSuccess;
		
		// Clears used units for the selected group's ID; on success each row is re-checked for
		// unlocks.
		network.Init( DRTemporaryGameData.DRQuestSelectData.SelectQuestGroupData.ID, defaultNetworkEvent );
	}

	private void OnClearUsedUnitsSuccess()
	{
		// Rows without a DRQuestDataWindow component are skipped.
		for( int i = 0; i < QuestDataList.Count; i++ )
		{
			DRQuestDataWindow questData = QuestDataList[i].gameObject.GetComponent<DRQuestDataWindow>();
			if( questData != null )
			{
				questData.CheckQuestUnlock();
			}
		}
	}

	public void OnUsedUnitsButtonClick()
	{
		if( RefUsedUnitsPopUpPrefab == null )
		{
			return;
		}

		GameObject popUpObj = DRUtility.Instantiate( RefUsedUnitsPopUpPrefab, gameObject.transform );

		var popUpSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		popUpSettings.Panel = popUpObj.GetComponent<UIPanel>();
		popUpSettings.CenterPanel = false;
		// Not centred: shown at (0, 36) at Game priority, the same placement the ranking popup
		// uses.
		popUpSettings.Location = new Vector2( 0, 36 );
		popUpSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;

		DRUsedUnitsPopUp popUp = popUpObj.GetComponent<DRUsedUnitsPopUp>();
		popUp.Settings = popUpSettings;
		popUp.SettingUsedUnits();

		popUp.SettingPopUpLayer( DRCommonPopUpUIBase.EPriorityLevel.Game );

		DRPopUpUtility.Add( popUpSettings );
	}

	public void OnSportsDayRankingButtonClick()
	{
		DRGetSportsDayRankingNetworkCtrl network =
			DRCommunicationManager.StartCommunication( DRConstant.ECommunicationType.GetSportsDayRanking, false, false ) as DRGetSportsDayRankingNetworkCtrl;
		
		var defaultNetworkEvent = new DRNetworkEventDefault();
		defaultNetworkEvent.OnSuccess = OnGetSportsDayRankingSuccess;
		
		// Sends the player's invite code as a string; the popup is built only on success.
		network.Init( DRData.DRDataManager.Instance.UserManager.Player.InviteCode.ToString(), defaultNetworkEvent );
	}

	private void OnGetSportsDayRankingSuccess()
	{
		GameObject popUpObj = DRUtility.Instantiate( RefSportsDayRankingPopUpPrefab, gameObject.transform );
		
		var popUpSettings = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		popUpSettings.Panel = popUpObj.GetComponent<UIPanel>();
		popUpSettings.CenterPanel = false;
		popUpSettings.Location = new Vector2( 0, 36 );
		popUpSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;
		
		DRSportsDayRankingPopup popUp = popUpObj.GetComponent<DRSportsDayRankingPopup>();
		popUp.Settings = popUpSettings;
		popUp.SettingSportsDayRanking();
		
		DRPopUpUtility.Add( popUpSettings );
	}

	protected override System.Collections.Generic.List<DRDataQuestGroup> GetDataQuestGroupList()
	{
		// Empty group and category lists mean only the Quest list type yields rows on this screen.
		return new System.Collections.Generic.List<DRDataQuestGroup>();
	}

	protected override System.Collections.Generic.List<DRDataQuest> GetDataQuestList()
	{
		return DRTemporaryGameData.DRQuestSelectData.SelectQuestGroupData.QuestList;
	}

	protected override System.Collections.Generic.List<DRDataQuestCategory> GetDataQuestCategoryList()
	{
		return new List<DRData.DRDataQuestCategory>();
	}
}
