/*
 * Drives the horizontally scrolling party carousel on the quest sortie screen. OnStartScene builds
 * the party data, lays out the party views, resets the scroll clip and centres on the current
 * party, then sets IsInitialized so that Update starts working; OnFinishScene stops it again. Each
 * frame, Update refreshes the page UI and toggles which party views are active. When the centred
 * party changes, it publishes that party to DRTemporaryGameData, recalculates the sortie button
 * and refreshes the quest window. Unit icons in the party views call back into OpenUnitMenuWindow.
 */
using UnityEngine;
using System.Collections.Generic;
using DRData;

public class DRQuestPartyListManager : DRSelectPartyListManagerBase
{
	[SerializeField]
	private DRQuestWindowData RefQuestWindowData;
	[SerializeField]
	private DRQuestSortieBottomMenu RefSortieButton;

	[SerializeField]
	private List<DRPartyListData> RefPartyList = new List<DRPartyListData>();
	[SerializeField]
	private DRUnitMenuButtonsWindow RefUnitMenuButtonsWindow;

	/// <summary>
	/// Keeps Update idle until OnStartScene has filled PartyOrderedList and laid out the views.
	/// </summary>
	private bool IsInitialized;
	
	#region - MonoBehaviourイベント -

	private void Update()
	{
		if (IsInitialized == false) {
			return;
		}
		
		RefreshPageUI();
		CheckDisplayableParty();

		UpdatePartyData();
	}

	#endregion

	#region - イベント -

	private void OnStartScene()
	{
		// Party indices are used as list indexes, so -1 never matches one, and UpdatePartyData
		// treats the first focused party as a change.
		LastFocusPartyListID = -1;

		int nowPartyIndex = SettingPartyData(PartyListTypeID.Quest, null, this, null);

		InitializeListData();

		// Moves the clip back to its origin on x and keeps y, z and w, so RepositionPartyList
		// starts from a known scroll position.
		RefScrollListData.ListScrollView.panel.clipOffset = Vector2.zero;
		RefScrollListData.ListScrollView.panel.baseClipRegion = new Vector4(0.0f, RefScrollListData.ListScrollView.panel.baseClipRegion.y,
		                                                                    RefScrollListData.ListScrollView.panel.baseClipRegion.z, RefScrollListData.ListScrollView.panel.baseClipRegion.w);

		RepositionPartyList(nowPartyIndex);

		// The index returned by SettingPartyData is used directly as an index into
		// PartyOrderedList.
		RefQuestWindowData.RefreshPartyWindowData(PartyOrderedList[nowPartyIndex]);
		
		string nowElementName = DRCommonUIUtility.GetElementSpriteName(DRTemporaryGameData.DRQuestSelectData.SelectQuestData.QuestGroup.Element, true);
		RefQuestWindowData.Initialize(nowElementName);

		DRTemporaryGameData.PreviousScrollData.SettingScrollValueChange(true, DRTemporaryGameData.PreviousScrollData.ScrollType.UnitDetail);

		IsInitialized = true;
	}

	private void OnFinishScene()
	{
		IsInitialized = false;
	}

	#endregion

	public void OpenUnitMenuWindow(DRData.DRDataPlayerUnitInstance selectUnit, Texture unitIcon, Vector3 position, bool isNowPartySortie, bool isNowUnitSortie, bool isHelperUnit)
	{
		if (selectUnit == null) {
			return;
		}

		// The detail button is offered when the party is out, the unit is a helper, the unit costs
		// 0 or less, or it is a support unit.
		bool isShowUnitDetailButton = isNowPartySortie || isHelperUnit || selectUnit.Cost <= 0 || selectUnit.PlayerUnitBase.PartyUnitType == EPartyUnitType.Support;

		RefUnitMenuButtonsWindow.OpenUnitMenuWindow(selectUnit, unitIcon, position, isNowUnitSortie, false, isShowUnitDetailButton);
	}

	public void RefreshSortieButton(DRData.DRDataParty partyData)
	{
		bool isSortieEnable = true;
		// Sortie is blocked when the party itself has a sortie status, every slot is empty, or any
		// member also belongs to a party that has a sortie status.
		if (partyData.SortieStatus.HasValue ||
		    partyData.PlayerUnitList.TrueForAll(data => data == null) ||
				partyData.PlayerUnitList.Find(data => data != null && data.PartyList.Find(party => party.SortieStatus.HasValue == true) != null) != null) {
			isSortieEnable = false;
		}

		RefSortieButton.SwitchSortieButton(isSortieEnable);
	}

	public void RefreshAllPartyData()
	{
		PartyOrderedList = DRDataManager.Instance.UnitManager.PlayerPartyOrderedList;

		for (int i = 0; i < RefPartyList.Count; ++i) 
		{
			int partyIndex = RefPartyList[i].GetPartyIndex();
			RefPartyList[i].SettingQuestPartyData(PartyOrderedList[partyIndex], SlideFadeUIData, this, partyIndex);
		}
	}

	public override void OnLeftButtonClick()
	{
		if (RefScrollListData.ListScrollView.isDragging == true) {
			return;
		}
		
		// The arrows wrap: left from the first view goes to the last, and right from the last goes
		// to the first. The sortie button stays disabled until OnPartyElementVisible enables it
		// again.
		int nowIndex = RefPartyList.IndexOf(RefUICenterOfChild.centeredObject.GetComponent<DRPartyListData>());
		
		int resultIndex = nowIndex - 1;
		
		if (resultIndex < 0) {
			resultIndex = RefPartyList.Count - 1;
		}
		
		RefUICenterOfChild.CenterOn(RefPartyList[resultIndex].transform);
		RefSortieButton.SetSortieButtonEnable(false);
	}

	public override void OnRightButtonClick()
	{
		if (RefScrollListData.ListScrollView.isDragging == true) {
			return;
		}
		
		int nowIndex = RefPartyList.IndexOf(RefUICenterOfChild.centeredObject.GetComponent<DRPartyListData>());
		
		int resultIndex = nowIndex + 1;
		
		if (resultIndex >= RefPartyList.Count) {
			resultIndex = 0;
		}
		
		RefUICenterOfChild.CenterOn(RefPartyList[resultIndex].transform);
		RefSortieButton.SetSortieButtonEnable(false);
	}

	protected override void InitializeListData()
	{
		float posX = 0.0f;
		for (int i = 0; i < RefPartyList.Count; i++) 
		{
			// Views beyond the party count are hidden, and each view sits one itemSize further
			// right; with an itemSize of 100, the third view is at x 200.
			bool isActiveParty = i <= PartyOrderedList.Count - 1;
			RefPartyList[i].gameObject.transform.localPosition = new Vector3(posX, 0.0f, 0.0f);
			RefPartyList[i].gameObject.SetActive(isActiveParty);
			posX += RefScrollListData.WrapContent.itemSize;
		}
		
		bool isLimited = !_isLoopEnabled;
		// The scroll list is refreshed only when at least one party exists.
		if (PartyOrderedList.Count > 0) {
			RefScrollListData.RefreshList(DRScrollListData.ListType.Horizontal, PartyOrderedList.Count, OnPartyElementVisible, isLimited, false);
		}
		RefSortieButton.SetSortieButtonEnable(true);
	}

	protected override void OnPartyElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
	{
		RefSortieButton.SetSortieButtonEnable(true);
		
		var partyView = elementObject.GetComponent<DRPartyListData>();
		if (partyView == null) {
			return;
		}

		int partyListIndex = 0;
		// With looping on, realIndex is wrapped by GetLoopedIndex; otherwise its absolute value is
		// used, and indices past the last party are ignored.
		if (_isLoopEnabled) {
			partyListIndex = GetLoopedIndex(realIndex, PartyOrderedList.Count);
		} else {
			partyListIndex = Mathf.Abs(realIndex);
			if (partyListIndex > PartyOrderedList.Count - 1) {
				return;
			}
		}

		partyView.SettingQuestPartyData(PartyOrderedList[partyListIndex], SlideFadeUIData, this, partyListIndex);
	}
	
	private void UpdatePartyData()
	{
		// The work below runs only when the centred party has changed since the last frame.
		if (NowFocusPartyListID == LastFocusPartyListID) {
			return;
		}
		
		if (RefPartyList.Count <= 0) {
			return;
		}
		
		if (PartyOrderedList.Count <= 0) {
			return;
		}
		
		LastFocusPartyListID = NowFocusPartyListID;
		
		DRPartyListData partyData = RefPartyList.Find(data => data.GetPartyIndex() == LastFocusPartyListID);
		if (partyData == null) {
			return;
		}
		
		DRData.DRDataParty selectPartyData = partyData.GetPartyData();
		DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = selectPartyData;
		
		DRTemporaryGameData.SelectPartyUnitData.GetNowFocusPartyIndex();
		
		RefreshSortieButton(selectPartyData);
		RefQuestWindowData.RefreshPartyWindowData(selectPartyData);
		SetArrowButtonMove();
	}

	protected override void CheckDisplayableParty()
	{
		const bool isMove = true;
		
		base.CheckDisplayableParty();
		
		// When no parent slide tween is assigned, the parent slide counts as finished.
		bool isParentSlideFinished = ((RefParentSlideMoveTweenPosition != null) ? (!RefParentSlideMoveTweenPosition.enabled && (ParentSlideMoveObjTransform.localPosition.x == 0.0f)) : true);
		
		bool isSlideFinished = !RefSlideMoveTweenPosition.enabled && (SlideMoveObjTransform.localPosition.x == 0.0f);
		
		for (int i = 0; i < RefPartyList.Count; ++i) 
		{
			// While either slide is still moving, only the centred view stays active; once both
			// have settled at x 0, every view is active.
			bool isActive = (RefUICenterOfChild.centeredObject == RefPartyList[i].gameObject) 
				|| (isParentSlideFinished && (isSlideFinished) == isMove);

			if (RefPartyList[i].gameObject.activeSelf != isActive) {
				RefPartyList[i].gameObject.SetActive(isActive);
			}
		}
	}
}
