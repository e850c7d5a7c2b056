/*
 * Shows one helper user's leader units on the quest helper-select list and turns taps into either
 * a sortie choice or a long-press unit detail view. SetUpHelperData fills the window from an
 * assist user; non-friends keep only their first leader unit, with the other slots nulled. A short
 * tap goes through CheckHelperUnitSelect, which stores the chosen player and unit in
 * DRTemporaryGameData and changes to the sortie confirmation scene. An icon press goes through
 * CheckHelperUnitDetail, which arms a timer that Update advances each frame until it opens the
 * detail scene, unless a drag cancels it. OnEnable and OnDisable add and remove the same gesture
 * and tween handlers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DRData;
using System.Linq;

public class DRQuestHelperUserDataWindow : DRUserDataWindowBase
{
	[SerializeField]
	private UISprite RefUserLinkageSprite;
	[SerializeField]
	private UISprite RefFriendPointSprite;
	[SerializeField]
	private GameObject RefUnitIconDataObj;
	[SerializeField]
	private UIPanel RefUnitFavoritePanel;
	[SerializeField]
	private GameObject RefLeaderUnitCautionObj;
	[SerializeField]
	private UILabel RefLeaderUnitCautionLabel;

	private DRData.DRDataPlayer SelectPlayerData;
	private DRQuestHelperSelectListManager QuestHelperListManager;

	/// <summary>
	/// Set from the assist user; decides whether every leader unit or only the first is offered,
	/// which sprites are shown and whether the caution appears.
	/// </summary>
	private bool IsFriend;
	/// <summary>
	/// Only FinishAddSlideData sets this, and nothing here clears it.
	/// </summary>
	private bool IsFinishedAdd;

	/// <summary>
	/// Long-press state: armed by CheckHelperUnitDetail and cleared by a select tap, a drag or the
	/// press firing.
	/// </summary>
	private bool IsWaitStartButtonPress;
	private float WaitCounter;

	/// <summary>
	/// True once a drag frame moves more than 4 units and false again when the drag ends; while
	/// true, a long-press cannot fire.
	/// </summary>
	private bool IsDragging;
	/// <summary>
	/// Unit under the finger for the long-press; null means there is nothing to open.
	/// </summary>
	private DRData.DRDataPlayerUnitInstance PressUnitData;

	private int NowIndex;

	#region - プロパティ -

	public bool IsFinishedAddSlideData { get { return IsFinishedAdd; } }

	#endregion

	#region - MonoBehaviourイベント -

	private void Update()
	{
		UpdateUnitDataTween();
		
		SelectUnitButtonKeepPress();
	}

	private void OnEnable() 
	{
		// Resetting here stops a press that was held while the window was disabled from firing
		// after it is enabled again.
		IsWaitStartButtonPress = false;
		WaitCounter		 = 0.0f;

		IsDragging = false;
		// Every handler added here is removed in OnDisable, so repeated enable and disable cycles
		// do not stack subscriptions.
		Gesture.onDraggingE 		+= OnDragging;
		Gesture.onDraggingEndE   	+= OnDraggingEnd;

		DRGlobalCalculateManager.OnUnitLevelTweenStart   += SettingLevelLabel;
		DRGlobalCalculateManager.OnUnitSubDataTweenStart += SettingSubDataLabel;
	}

	private void OnDisable() 
	{
		Gesture.onDraggingE 		-= OnDragging;
		Gesture.onDraggingEndE   	-= OnDraggingEnd;
		
		DRGlobalCalculateManager.OnUnitLevelTweenStart   -= SettingLevelLabel;
		DRGlobalCalculateManager.OnUnitSubDataTweenStart -= SettingSubDataLabel;
	}

	private void OnDragging(DragInfo di)
	{
		float dragThresh = di.delta.magnitude;
		dragThresh = dragThresh < 0.0f ? -dragThresh : dragThresh;
		// Small moves count as jitter and do not cancel a press; for example, a delta of (3,3) has
		// a magnitude of about 4.24, so it counts as a drag.
		if (dragThresh <= 4.0f) {
			return;
		}
		IsDragging = true;
	}

	private void OnDraggingEnd(Vector2 pos)
	{
		IsDragging = false;
	}

	#endregion

	#region - イベント -

	/// <summary>
	/// The buttons pass slot numbers that start at 1, and the Check methods subtract one to get the
	/// list index.
	/// </summary>
	public void OnFirstHelperUnitSelectButtonClick()
	{
		CheckHelperUnitSelect(1);
	}
	
	public void OnSecondHelperUnitSelectButtonClick()
	{
		CheckHelperUnitSelect(2);
	}
	
	public void OnThirdHelperUnitSelectButtonClick()
	{
		CheckHelperUnitSelect(3);
	}
	
	public void OnFirstHelperUnitIconPress()
	{
		CheckHelperUnitDetail(1);
	}
	
	public void OnSecondHelperUnitIconPress()
	{
		CheckHelperUnitDetail(2);
	}
	
	public void OnThirdHelperUnitIconPress()
	{
		CheckHelperUnitDetail(3);
	}
	
	#endregion

	public void SetUpHelperData(DRQuestHelperSelectListManager manager, DRData.DRAssistUser assistUser, int nowIndex)
	{
		SelectPlayerData = assistUser.Player;
		PressUnitData	 = null;
		NowIndex		 = nowIndex;
		QuestHelperListManager = manager;
		SortButtonManager = QuestHelperListManager.RefSortData.SortButtonManager;

		IsFriend = assistUser.IsFriend;

		// Works on a new list so that nulling slots leaves the player's leader list untouched; for
		// a non-friend, [A, B, C] becomes [A, null, null].
		var selectList = new List<DRData.DRDataPlayerUnitInstance>(SelectPlayerData.LeaderUnits);
		for (int i = 0; i < selectList.Count; ++i) 
		{
			if (i <= 0 || IsFriend) {
				continue;
			}
			selectList[i] = null;
		}

		SetUpUnitData(QuestHelperListManager.RefSlideFadeUIData, SelectPlayerData, selectList);

		for (int j = 0; j < selectList.Count; ++j) 
		{	
			var unitData = selectList[j];
			
			if (unitData == null) {
				continue;
			}

			// A unit missing from the filter dictionary counts as enabled, so only an explicit
			// false entry greys its icon.
			bool isEnableFilter = QuestHelperListManager.GetQuestHelperUserFilterDataDictionary().ContainsKey(unitData.PlayerUnitBase.ID) 
				? QuestHelperListManager.GetQuestHelperUserFilterDataDictionary()[unitData.PlayerUnitBase.ID] : true;
			
			// Skips units that have no matching icon slot in UnitDataList.
			if (j >= UnitDataList.Count) {
				continue;
			}
			DRCommonUIUtility.SwitchTextureColor(UnitDataList[j].UnitIcon, !(isEnableFilter == true));
		}

		// The caution is shown only for non-friends; checking activeSelf first avoids calling
		// SetActive when nothing changes.
		if (RefLeaderUnitCautionObj.activeSelf != !(IsFriend == true)) {
			RefLeaderUnitCautionObj.SetActive(!(IsFriend == true));
		}
		RefLeaderUnitCautionLabel.text = Localization.Get(!assistUser.IsDummyUser ? "Quest_HelperSelect_Caution" : "Quest_HelperSelect_Caution_HelperHero");

		RefUserLinkageSprite.spriteName = IsFriend ? "Friend_Type01" : "Friend_Type02";
		RefFriendPointSprite.spriteName = IsFriend ? "Quest_Txt_Point_Friend" : "Quest_Txt_Point_Adventurer";
		// Dummy users override the linkage sprite chosen from the friend flag just above.
		if (assistUser.IsDummyUser) {
			RefUserLinkageSprite.spriteName = "Friend_Type_HelpHero";
		}

		RefUserLinkageSprite.MakePixelPerfect();
		RefFriendPointSprite.MakePixelPerfect();

		// The point sprite is shown only when points can be earned from a real user; otherwise it
		// is cleared and hidden, which also stops UpdateUnitDataTween from fading it.
		if (assistUser.CanGetPoint && !assistUser.IsDummyUser) {
			RefFriendPointSprite.enabled = true;
		} else {
			RefFriendPointSprite.spriteName = string.Empty;
			RefFriendPointSprite.enabled = false;
		}

		if (UserData.FavoriteObj != null && UserData.FavoriteObj.activeSelf != assistUser.Favorite) {
			UserData.FavoriteObj.SetActive(assistUser.Favorite);
		}
	}

	public void FinishAddSlideData()
	{
		IsFinishedAdd = true;
	}

	public int GetNowIndex() { return NowIndex; }



	protected override void SettingLevelLabel()
	{
		base.SettingLevelLabel();
	}
	
	protected override void SettingSubDataLabel()
	{
		base.SettingSubDataLabel();
	}

	protected override void UpdateUnitDataTween()
	{
		base.UpdateUnitDataTween();

		if (RefFriendPointSprite.enabled) {
			// Keeps the friend point sprite fading in step with the shared tween alpha.
			RefFriendPointSprite.alpha = DRGlobalCalculateManager.Inst.RefFriendPointSyncTweenAlpha.value;
		}
	}

	private void UnitSelect(DRData.DRDataPlayerUnitInstance selectUnit)
	{
		// Empty slots and slots masked for non-friends arrive here as null and do nothing.
		if (selectUnit == null) {
			return;
		}
		
		// Hands the choice to the next scene through DRTemporaryGameData before the scene change
		// starts.
		DRTemporaryGameData.DRHelperSelectData.SelectPlayerData = SelectPlayerData;
		DRTemporaryGameData.DRHelperSelectData.SelectPlayerIsFriend = IsFriend;
		DRTemporaryGameData.DRHelperSelectData.SelectPlayerUnitData = selectUnit;
		
		DRCommonUIUtility.ChangeScene("QuestSortieConfirmationScene", SlideFadeUIData);
	}

	public void CheckHelperUnitSelect(int unitNum)
	{
		IsWaitStartButtonPress = false;
		PressUnitData	 	   = null;
		// A slot number beyond the icon count is ignored; for example, unitNum 3 with two icons
		// returns here.
		if (UnitDataList.Count < unitNum) {
			return;
		}
		int unitIndex = unitNum - 1;
		UnitSelect(UnitDataList[unitIndex].UnitInstanceData);
	}
	
	public void CheckHelperUnitDetail(int unitNum)
	{
		// The timer is armed even when the slot is missing, but PressUnitData stays null, so
		// UnitButtonKeepPress never fires for it.
		IsWaitStartButtonPress = true;
		WaitCounter		 	   = 0.0f;
		PressUnitData	 	   = null;
		if (UnitDataList.Count < unitNum) {
			return;
		}
		int unitIndex = unitNum - 1;
		PressUnitData = UnitDataList[unitIndex].UnitInstanceData;
	}

	/// <summary>
	/// Returns true only on the frame the counter first goes past DRConstant.KeepPressing and the
	/// detail scene opens; it then disarms, so each press fires at most once.
	/// </summary>
	private bool UnitButtonKeepPress()
	{
		if (IsWaitStartButtonPress == false || PressUnitData == null) {
			WaitCounter = 0.0f;
			return false;
		}
		
		WaitCounter += Time.deltaTime;
		if (WaitCounter <= DRConstant.KeepPressing) {
			return false;
		}
		
		DRCommonUIUtility.ChangeUnitDetailScene(DRTemporaryGameData.DRSceneNameHistory.NowSceneName, PressUnitData, true);
		IsWaitStartButtonPress = false;
		return true;
	}

	private void SelectUnitButtonKeepPress()
	{
		// A drag cancels any pending long-press and resets its timer.
		if (IsDragging == true) {
			IsWaitStartButtonPress = false;
			WaitCounter		 = 0.0f;
			return;
		}
		
		UnitButtonKeepPress();
	}
}
