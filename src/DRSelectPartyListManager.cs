/*
 * Drives a horizontally scrolling carousel of party panels on the unit-selection screen, and keeps
 * the shared party and support data in DRTemporaryGameData.SelectPartyUnitData in step with the
 * focused panel. OnStartScene binds the data, lays out the panels, shows the first cost and then
 * sets IsInitialized. Only after that does Update run its per-frame refresh, visibility check and
 * focus-change handling. Focus changes, auto formation and the dissolve popups all go through
 * UpdatePartyData. It copies NowFocusPartyListID into LastFocusPartyListID and then updates the
 * cost label, the unit-select manager, the button states and which panel accepts unit edits.
 */
using System;
using System.Collections.Generic;
using DRData;
using UnityEngine;

/// <summary>
/// ユニット選択パーティ一覧マネージャー.
/// </summary>
public class DRSelectPartyListManager : DRSelectPartyListManagerBase
{
	/// <summary>
	/// Shows the focused party's total cost against the player's PartyCostMax, written by
	/// RefreshPartyCost.
	/// </summary>
	public UILabel RefCostValueLabel;

	public DRUnitSelectUIManager RefUnitSelectUIManager;
	public DRSortButtonManager RefSortButtonManager;

	/// <summary>
	/// Buttons whose state ChangeFormationButtonState sets from the focused party's slots.
	/// </summary>
	[SerializeField]
	private GameObject RefPartyDissolveButtonObj;
	[SerializeField]
	private GameObject RefSupportDissolveButtonObj;
	[SerializeField]
	private GameObject RefAutoSupportFormationButtonObj;

	/// <summary>
	/// Pooled panel objects. Their list index is the carousel position used by the arrow buttons,
	/// which is not the party index returned by GetPartyIndex.
	/// </summary>
	[SerializeField]
	private List<DRSelectPartyListData> RefPartyList = new List<DRSelectPartyListData>();
	/// <summary>
	/// Stays false until OnStartScene has finished binding data, so Update cannot read party lists
	/// before they exist; OnFinishScene clears it again.
	/// </summary>
	private bool IsInitialized = false;

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		// Before OnStartScene completes, the focus index and the ordered party list are not ready,
		// so every per-frame step is skipped.
		if (!IsInitialized)
		{
			return;
		}

		RefreshPageUI();
		CheckDisplayableParty();
		UpdatePartyData();
	}

	/// <summary>
	/// Handle event on setup objects has finished.
	/// </summary>
	private void OnStartScene()
	{
		// 戻り値に最後にフォーカスしていたパーティIDが返ってくる.
		LastFocusPartyListID = -1;
		// Setting LastFocusPartyListID to -1 makes the first UpdatePartyData treat any
		// non-negative NowFocusPartyListID as a focus change, so it runs once without being
		// forced.
		int FocusPartyIndex = SettingPartyData (
			DRSelectPartyListManagerBase.PartyListTypeID.PartyUnitSelect,
			null,
			this,
			null);

		InitializeListData();
        // Resetting the clip offset and the x of the base clip region, while keeping y, z and w,
        // puts the view back at the list origin. InitializeListData places the panels starting
        // from that origin, at x = 0.
        RefScrollListData.ListScrollView.panel.clipOffset = Vector2.zero;
        RefScrollListData.ListScrollView.panel.baseClipRegion = new Vector4(
            0,
            RefScrollListData.ListScrollView.panel.baseClipRegion.y,
            RefScrollListData.ListScrollView.panel.baseClipRegion.z,
            RefScrollListData.ListScrollView.panel.baseClipRegion.w
            );

		// FocusPartyIndex indexes both PartyOrderedList and the per-party support groups, so it
		// must be in range for both.
		DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = PartyOrderedList[ FocusPartyIndex ];

		// Flattens the non-null support units from every group of the focused party into one list
		// for the cost calculation.
		List<DRData.DRDataPlayerUnitInstance> supportUnitDataList = new List<DRData.DRDataPlayerUnitInstance>();
		for (int i = 0;
			i < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[FocusPartyIndex].Count;
			i++)
		{
			supportUnitDataList.AddRange(DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[FocusPartyIndex][i]
				.SupportUnitList.FindAll(unit => unit != null));
		}

		// Update
		DRSelectPartyListData Panel = RefPartyList.Find (data => data.GetPartyIndex () == FocusPartyIndex);
		// A bound panel supplies its current unit list. Otherwise the cost falls back to the
		// PlayerUnitList of the ordered party data.
		if (Panel != null) {
			RefreshPartyCost(Panel.GetSoloPartyUnitDataList(), supportUnitDataList );
		}
		else
		{
			RefreshPartyCost (PartyOrderedList [ FocusPartyIndex ].PlayerUnitList, supportUnitDataList );
		}

        //ここで、画像やマスクがずれないようにする為に、ラベルのRepositionを再呼び出しております
        RepositionPartyList(FocusPartyIndex);

		IsInitialized = true;
	}

	/// <summary>
	/// Handle Event on End Scene.
	/// </summary>
	private void OnFinishScene()
	{
		IsInitialized = false;
	}

	/// <summary>
	/// Refreshs the party cost.
	/// </summary>
	/// <param name="partyUnitDataList">Party unit data list.</param>
	/// <param name="supportUnitDataList">Support unit data list.</param>
	public void RefreshPartyCost( List<DRDataPlayerUnitInstance> partyUnitDataList,
		List<DRDataPlayerUnitInstance> supportUnitDataList )
	{
		// Gets the combined cost of the main units and the support units from the base
		// CalculatePartyCost, then formats it with the player's cost cap.
		Int32 totalCost = CalculatePartyCost ( partyUnitDataList, supportUnitDataList );

		this.RefCostValueLabel.text = Localization.Format( "Formation_TotalCost_Small_Value",
			DRCommonUIUtility.GetTotalCostAndMaxCostString( totalCost,
				DRDataManager.Instance.UserManager.Player.PartyCostMax ) );
	}

	/// <summary>
	/// Refreshs the party list data.
	/// </summary>
	public void RefreshPartyListData()
	{
		// Asks every pooled panel, bound or not, to refresh its unit option data.
		for ( Int32 index = 0; index < this.RefPartyList.Count; index++ )
		{
			this.RefPartyList[ index ].RefreshPartyUnitListOptionData();
		}
	}

	/// <summary>
	/// Refreshs the other party list data.
	/// </summary>
	/// <param name="partyIndex">Party index.</param>
	public void RefreshOtherPartyListData( Int32 partyIndex )
	{
		// A negative index or a party with no bound panel is a no-op. Otherwise the panel is bound
		// again to its own current party data, which redraws it.
		if ( partyIndex < 0 ) return;

		DRSelectPartyListData partyListData = this.RefPartyList.Find( ( data ) => data.GetPartyIndex() == partyIndex );
		if ( partyListData == null ) return;

		partyListData.SettingPartyData (
			partyListData.GetSoloPartyData(),
			this.SlideFadeUIData,
			this.RefUnitSelectUIManager,
			this,
			this.RefSortButtonManager ,
			partyIndex );
	}

	/// <summary>
	/// Raises the party dissolve button click event.
	/// </summary>
	public void OnPartyDissolveButtonClick()
	{
		// パーティ解散確認ポップアップ表示.
		DRCommonPopUpMessageBox.Settings yesNoPopupSetting = DRPopUpUtility.CreateYesNoPopupNotAdd (
			Localization.Get ("Formation_Party_Dissolve_Title"),
			Localization.Get ("Formation_Party_Dissolve_Description"),
			this.OnPartyDissolvePopUpButtonClick,
			null,
			DRCommonPopUpUIBase.EBackKeyButtonType.Button2 );

		// The popup is built without being added, so the message size can be set before
		// DRPopUpUtility.Add shows it.
		yesNoPopupSetting.MessageSize = 24;
		DRPopUpUtility.Add ( yesNoPopupSetting );
	}

	/// <summary>
	/// Raises the support dissolve button click event.
	/// </summary>
	public void OnSupportDissolveButtonClick()
	{
		// サポート枠解散確認ポップアップ表示.
		DRCommonPopUpMessageBox.Settings yesNoPopupSetting = DRPopUpUtility.CreateYesNoPopupNotAdd (
			Localization.Get ("Formation_Party_Support_Dissolve_Title"),
			Localization.Get ("Formation_Party_Support_Dissolve_Description"),
			this.OnSupportDissolvePopUpButtonClick,
			null,
			DRCommonPopUpUIBase.EBackKeyButtonType.Button2 );

		// Built and shown the same way as the party dissolve popup: size first, then Add.
		yesNoPopupSetting.MessageSize = 24;
		DRPopUpUtility.Add ( yesNoPopupSetting );
	}

	/// <summary>
	/// Raises the auto support formation button click event.
	/// </summary>
	public void OnAutoSupportFormationButtonClick()
	{
		this.CreateAutoSupportConfirmPopup();
	}

	/// <summary>
	/// The party number is passed 1-based, as LastFocusPartyListID + 1. The running cost starts as
	/// the sum of TotalCost over the non-null main units. It then fills support slots row by row
	/// across all groups, each pick made knowing the cost so far. With 2 groups and 2 rows the
	/// order is (g0,r0), (g1,r0), (g0,r1), (g1,r1). Only released slots are written, and each
	/// chosen unit's Cost, or 0 when nothing is chosen, raises the running total.
	/// </summary>
	protected override void DoAutoSupportFormation()
	{
		List<DRDataPlayerUnitInstance> restrictionUnitDataList = DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[this.LastFocusPartyListID];

		DRSupportUnitUtility.StartAutoFormation( LastFocusPartyListID + 1, restrictionUnitDataList );

		Int32 nowCost = 0;
		for ( Int32 index = 0; index < restrictionUnitDataList.Count; index++ )
		{
			if ( restrictionUnitDataList[ index ] == null ) continue;

			nowCost += restrictionUnitDataList[ index ].TotalCost;
		}

		Int32 supportIndex = 0;

		do
		{
			for ( Int32 groupIndex = 0; groupIndex < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID].Count; groupIndex++ )
			{
				Boolean isReleaseSlot = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID][groupIndex].IsReleaseSlotList[supportIndex];
				if ( !isReleaseSlot ) continue;

				DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID][groupIndex].SupportUnitList[supportIndex] =
					DRSupportUnitUtility.GetAutoSelectUnitData( groupIndex, nowCost );

				nowCost += DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID][groupIndex].SupportUnitList[supportIndex] != null ?
					DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID][groupIndex].SupportUnitList[supportIndex].Cost : 0;
			}

			supportIndex++;
		} while ( supportIndex < DRData.DRDataParty.SupportSlotRowMax );

		// Forced, because the focus did not change, but the slot contents did.
		this.UpdatePartyData( true );
	}

	/// <summary>
	/// Changes the formation button state.
	/// </summary>
	public void ChangeFormationButtonState()
	{
		// 編成解散の状態制御
		Boolean isFormationEnabled;
		// `!x == true` evaluates as `(!x) == true`, so the flag is true when at least one main
		// slot of the focused party is null. Party 0, or a focused party whose SortieStatus has a
		// value, always gets true.
		if ( LastFocusPartyListID != 0 &&
			 ( ( DRTemporaryGameData.SelectPartyUnitData.FocusPartyData == null ) ||
			 ( !DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.SortieStatus.HasValue ) ) )
		{
			// Computed in the same way as the party dissolve flag; auto formation reuses this
			// value.
			isFormationEnabled = !DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[this.LastFocusPartyListID].TrueForAll( ( data ) => data != null ) == true;
		}
		else
		{
			isFormationEnabled = true;
		}

		Boolean isPartyButtonState = isFormationEnabled;
		DRCommonUIUtility.ChangeButtonGrayOut( isPartyButtonState, !isPartyButtonState, this.RefPartyDissolveButtonObj );

		// サポート解散の状態制御
		Boolean isDissolveEnabled = !DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[this.LastFocusPartyListID].TrueForAll( ( data ) => data != null ) == true;
		Boolean isSupportButtonState = isDissolveEnabled;
		DRCommonUIUtility.ChangeButtonGrayOut( isSupportButtonState, !isSupportButtonState, this.RefSupportDissolveButtonObj );

		// 自動編成の状態制御
		Boolean isAutoFormationEnabled = isDissolveEnabled;
		Boolean isAutoFormationButtonState = isAutoFormationEnabled;
		DRCommonUIUtility.ChangeButtonGrayOut( isAutoFormationButtonState, !isAutoFormationButtonState, this.RefAutoSupportFormationButtonObj );
	}

	/// <summary>
	/// Does nothing while the list is being dragged. It steps left with wrap-around. With 3 panels,
	/// centering at index 0 moves to index 2. If the centered object is not in RefPartyList,
	/// IndexOf returns -1, so the left button goes to the last panel and the right button goes to
	/// index 0.
	/// </summary>
	public override void OnLeftButtonClick()
	{
		if ( RefScrollListData.ListScrollView.isDragging ) return;

		int centerIndex = RefPartyList.IndexOf ( RefUICenterOfChild.centeredObject.GetComponent<DRSelectPartyListData> () );
		int preIndex = centerIndex - 1;

		if ( preIndex < 0 ) {
			preIndex = RefPartyList.Count - 1;
		}

		RefUICenterOfChild.CenterOn ( RefPartyList [ preIndex ].transform );
	}


	public override void OnRightButtonClick()
	{
		if ( RefScrollListData.ListScrollView.isDragging ) return;

		int centerIndex = RefPartyList.IndexOf ( RefUICenterOfChild.centeredObject.GetComponent<DRSelectPartyListData> () );
		int nextIndex = centerIndex + 1;

		if ( nextIndex >= RefPartyList.Count ) {
			nextIndex = 0;
		}

		RefUICenterOfChild.CenterOn ( RefPartyList [ nextIndex ].transform );
	}

	/// <summary>
	/// Places panel i at x = i × itemSize (with itemSize 600: 0, 600, 1200). It activates only the
	/// first PartyOrderedList.Count panels. The scroll list is rebuilt only when at least one party
	/// exists. Auto-resize is on exactly when looping is off.
	/// </summary>
	protected override void InitializeListData()
	{
		Single xpos = 0;

		for (Int32 index = 0; index < this.RefPartyList.Count; index++)
		{
			Boolean enabled = (index <= this.PartyOrderedList.Count - 1 ) ? true : false;

			// 初期化の瞬間だけは見栄えわるくなる
			// 以後の更新では、初期化時に出しちゃったものはこっちで管理する
			this.RefPartyList [ index ].gameObject.transform.localPosition = new Vector3 (xpos, 0, 0);
			this.RefPartyList [ index ].gameObject.SetActive(enabled);

			xpos += this.RefScrollListData.WrapContent.itemSize;
		}

		// リストのアイテム数はボタンがX個の場合Xそのまま
		Boolean isListAutoResize = !this._isLoopEnabled;

		if ( PartyOrderedList.Count > 0 )
		{
			// リストを更新
			this.RefScrollListData.RefreshList(
				DRScrollListData.ListType.Horizontal,
				this.PartyOrderedList.Count,
				this.OnPartyElementVisible,
				isListAutoResize,
				false );
		}
	}

	/// <summary>
	/// Maps the scroll list's realIndex to a party index. With looping, GetLoopedIndex wraps it.
	/// Without looping, the absolute value is used, so -2 gives 2, and indexes past the last party
	/// leave the panel unbound.
	/// </summary>
	protected override void OnPartyElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
	{
		DRSelectPartyListData partyListData = elementObject.GetComponent<DRSelectPartyListData>();
		if (partyListData == null)
		{
			return;
		}

		Int32 targetIndex = 0;
		if ( this._isLoopEnabled )
		{
			targetIndex = this.GetLoopedIndex( realIndex, this.PartyOrderedList.Count );
		}
		else
		{
			targetIndex = Mathf.Abs( realIndex );

			if ( targetIndex > PartyOrderedList.Count - 1 ) return;
		}

		partyListData.SettingPartyData (
			this.PartyOrderedList [ targetIndex ],
			this.SlideFadeUIData,
			this.RefUnitSelectUIManager,
			this,
			this.RefSortButtonManager,
			targetIndex );
	}

	/// <summary>
	/// Sets the party units selectable.
	/// </summary>
	/// <param name="focusIndex">Focus index.</param>
	private void SetPartyUnitsSelectable( Int32 focusIndex )
	{
		// Only the panel whose party index equals focusIndex accepts unit edits; all others are
		// locked.
		foreach (DRSelectPartyListData partyListData in this.RefPartyList)
		{
			Boolean select = ( partyListData.GetPartyIndex() == focusIndex ) ? true : false;

			partyListData.SetUnitsSelectable( select );
		}
	}

	/// <summary>
	/// Updates the party data.
	/// </summary>
	private void UpdatePartyData( Boolean isForceUpdate = false )
	{
		// Returns early unless the focus changed or isForceUpdate is set. It also returns early
		// when there are no panels or no parties, and in that case LastFocusPartyListID is left
		// unchanged.
		if(this.NowFocusPartyListID == this.LastFocusPartyListID && isForceUpdate != true )
		{
			return;
		}

		if (this.RefPartyList.Count <= 0)
		{
			return;
		}

		if (this.PartyOrderedList.Count <= 0 )
		{
			return;
		}

		this.LastFocusPartyListID = this.NowFocusPartyListID;

		//Label 更新
		DRSelectPartyListData partyListData =  this.RefPartyList.Find( (data) => data.GetPartyIndex() == this.LastFocusPartyListID );
		// Returning here skips the cost, button and selectability updates, but
		// LastFocusPartyListID has already been advanced. So the next frame will not retry unless
		// the update is forced.
		if ( partyListData == null ) return;

		List<DRDataPlayerUnitInstance> supportUnitDataList = new List<DRDataPlayerUnitInstance>();
		for ( Int32 index = 0;
			index < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.NowFocusPartyListID].Count;
			index++ )
		{
			supportUnitDataList.AddRange( DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.NowFocusPartyListID][index].SupportUnitList.FindAll( unit => unit != null ) );
		}

		this.RefreshPartyCost( partyListData.GetSoloPartyUnitDataList(), supportUnitDataList );
		this.RefUnitSelectUIManager.ChangeSelectPartyData( partyListData.GetSoloPartyData(), isForceUpdate );

		// A forced update follows a data edit: it redraws the unit lists, refreshes every panel's
		// options and binds the focused panel again to its changed data.
		if ( isForceUpdate )
		{
			this.RefUnitSelectUIManager.RefreshListUnit();
			this.RefUnitSelectUIManager.RefreshPartyUnit();

			this.RefreshPartyListData();

			partyListData.SettingPartyData (
				partyListData.GetSoloPartyData(),
				this.SlideFadeUIData,
				this.RefUnitSelectUIManager,
				this,
				this.RefSortButtonManager,
				this.LastFocusPartyListID );
		}

		ChangeFormationButtonState();

		// スクロール可能か否か
		this.SetArrowButtonMove();

		// 表示部隊の編成リストだけ変更を可能とする
		this.SetPartyUnitsSelectable( this.LastFocusPartyListID );
	}

	/// <summary>
	/// Runs after the base check. A panel stays active if it is the centered one. Otherwise it is
	/// active only when both slides have stopped, meaning each tween is disabled and its object is
	/// back at x == 0. A missing parent tween counts as stopped. Because isVisible is always true,
	/// `isSlideStopped == isVisible` is just isSlideStopped.
	/// </summary>
	protected override void CheckDisplayableParty()
	{
		Boolean isVisible = true;

		base.CheckDisplayableParty();

		Boolean isParentSlideStopped = ( this.RefParentSlideMoveTweenPosition != null ) ?
			( !this.RefParentSlideMoveTweenPosition.enabled &&
			( this.ParentSlideMoveObjTransform.localPosition.x == 0 ) ) : true;

		Boolean isSlideStopped = !this.RefSlideMoveTweenPosition.enabled &&
			( this.SlideMoveObjTransform.localPosition.x == 0 );

		for (Int32 index = 0; index < this.RefPartyList.Count; index++)
		{
			Boolean enabled = ( ( this.RefUICenterOfChild.centeredObject == this.RefPartyList[index].gameObject ) ||
				( ( isParentSlideStopped )  && ( isSlideStopped == isVisible ) ) ) ? true : false;

			// SetActive is called only when the state actually differs, so the per-frame check
			// avoids redundant activation calls.
			if ( this.RefPartyList[index].gameObject.activeSelf != enabled )
			{
				this.RefPartyList[index].gameObject.SetActive(enabled);
			}
		}
	}

	/// <summary>
	/// Raises the party dissolve popup button click event.
	/// </summary>
	/// <param name="popupFrame">Popup frame.</param>
	/// <param name="buttonType">Button type.</param>
	private void OnPartyDissolvePopUpButtonClick(DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		// OK.
		if ( buttonType == DRCommonPopUpUIBase.EButtonType.Button1 )
		{
			// Button1 is the confirm choice. Every main slot is cleared, and only the released
			// support slots are cleared; slots not yet released are left as they are.
			for ( Int32 index = 0; index < DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[this.LastFocusPartyListID].Count; index++ )
			{
				DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[this.LastFocusPartyListID][index] = null;
			}

			for ( Int32 groupIndex = 0; groupIndex < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID].Count; groupIndex++ )
			{
				for ( Int32 supportIndex = 0; supportIndex < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID][groupIndex].SupportUnitList.Count; supportIndex++ )
				{
					Boolean isReleaseSlot = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID][groupIndex].IsReleaseSlotList[supportIndex];
					if ( !isReleaseSlot ) continue;

					DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID][groupIndex].SupportUnitList[supportIndex] = null;
				}
			}

			// Forced so the cost, the panels and the buttons show the cleared slots even though
			// the focus is unchanged. The popup closes whichever button was pressed.
			this.UpdatePartyData( true );
		}

		// ポップアップ閉じるだけ
		popupFrame.Close();
	}

	/// <summary>
	/// Raises the support dissolve popup button click event.
	/// </summary>
	/// <param name="popupFrame">Popup frame.</param>
	/// <param name="buttonType">Button type.</param>
	private void OnSupportDissolvePopUpButtonClick(DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		// OK.
		if ( buttonType == DRCommonPopUpUIBase.EButtonType.Button1 )
		{
			// Same support clearing as party dissolve, but the main party units are kept.
			for ( Int32 groupIndex = 0; groupIndex < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID].Count; groupIndex++ )
			{
				for ( Int32 supportIndex = 0; supportIndex < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID][groupIndex].SupportUnitList.Count; supportIndex++ )
				{
					Boolean isReleaseSlot = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID][groupIndex].IsReleaseSlotList[supportIndex];
					if ( !isReleaseSlot ) continue;

					DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID][groupIndex].SupportUnitList[supportIndex] = null;
				}
			}

			this.UpdatePartyData( true );
		}

		// ポップアップ閉じるだけ
		popupFrame.Close();
	}
}
