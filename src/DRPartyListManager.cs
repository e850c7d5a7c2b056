/*
 * Drives the formation screen's horizontal party carousel. OnStartScene builds the ordered party
 * list through the base SettingPartyData, lays out the list items and resets the scroll clip. It
 * then points the shared DRTemporaryGameData focus at the chosen party, and only after that sets
 * IsInitialized so Update starts its per-frame work. Each frame, Update refreshes the page and
 * item visibility, and when the centered party index changes it updates the focus, the party
 * window and the button gray-out. The dissolve and auto-support actions build support-slot lists
 * and send a PutUserParty request, whose success callbacks re-cache the data and rebuild the list
 * around LastFocusPartyListID.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using DRData;
using static DRConstant;

/// <summary>
/// パーティ編成リスト管理
/// </summary>
public class DRPartyListManager : DRSelectPartyListManagerBase
{
	//--------------------------------------------------------------------------------
	// メンバ変数
	//--------------------------------------------------------------------------------
	/// <summary> パーティ編成ウィンドウ </summary>
	[SerializeField] private DRFormationTopPartyWindowData RefFormationTopPartyWindowData;

	/// <summary> ユニットメニューウィンドウ </summary>
	[SerializeField] private DRUnitMenuButtonsWindow RefUnitMenuButtonsWindow;

	/// <summary> パーティ解散ボタン </summary>
	[SerializeField] private GameObject RefPartyDissolveButtonObj;

	/// <summary> サポート解散ボタン </summary>
	[SerializeField] private GameObject RefSupportDissolveButtonObj;

	/// <summary> オートサポート編成ボタン </summary>
	[SerializeField] private GameObject RefAutoSupportFormationButtonObj;

	/// <summary> サポート編成ボタン </summary>
	[SerializeField] private GameObject RefSupportFormationButtonObj;

	/// <summary> パーティ編成リスト </summary>
	[SerializeField] private List<DRPartyListData> RefPartyList = new List<DRPartyListData>();

	/// <summary> サポート編成ボタン下キャプションテキスト名 </summary>
	[SerializeField] private UILabel RefSupportFormationButtonCautionLabel;

	/// <summary> 初期化済フラグ </summary>
	private bool IsInitialized = false;

	//--------------------------------------------------------------------------------
	// メソッド
	//--------------------------------------------------------------------------------
	/// <summary>
	/// UnityEngine：起動時処理
	/// </summary>
	private void Start()
	{
		// The inherited panel is fetched from RefPartyListObj only when nothing is assigned yet.
		if (this.PartyListPanel == null)
		{
			this.PartyListPanel = RefPartyListObj.GetComponent<UIPanel>();
		}
	}

	/// <summary>
	/// UnityEngine：更新処理
	/// </summary>
	private void Update()
	{
		// Before OnStartScene completes, and after OnFinishScene, PartyOrderedList and the focus
		// data are not ready, so every frame is skipped.
		if (this.IsInitialized == false)
		{
			return;
		}

		this.RefreshPageUI();
		this.CheckDisplayableParty();

		// This runs after visibility is updated, and does work only when the centered index
		// differs from LastFocusPartyListID.
		this.UpdatePartyData();
	}

	/// <summary> シーン開始時コールバック </summary>
	private void OnStartScene()
	{
		// -1 matches no list index, so the first UpdatePartyData that sees a valid
		// NowFocusPartyListID treats it as a change and refreshes focus, window and buttons.
		this.LastFocusPartyListID = -1;

		// パーティリストの設定
		int nFocusIndex = this.SettingPartyData(DRSelectPartyListManagerBase.PartyListTypeID.Formation, this);
		// This must follow SettingPartyData, because item activation and the element count both
		// read the PartyOrderedList it fills.
		this.InitializeListData();
		this.RefScrollListData.ListScrollView.panel.clipOffset = Vector2.zero;
		// Scrolls back to the start: the clip offset is zeroed and the clip region's x is set to
		// 0, while y, width (z) and height (w) are kept.
		this.RefScrollListData.ListScrollView.panel.baseClipRegion = new Vector4(0, this.RefScrollListData.ListScrollView.panel.baseClipRegion.y, this.RefScrollListData.ListScrollView.panel.baseClipRegion.z, this.RefScrollListData.ListScrollView.panel.baseClipRegion.w);
		
		// nFocusIndex comes from SettingPartyData and indexes PartyOrderedList; the entry can be
		// null, which is why the window refresh below is guarded.
		DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = this.PartyOrderedList[nFocusIndex];
		
		// パーティウィンドウの更新
		if (this.PartyOrderedList[nFocusIndex] != null)
		{
			this.RefFormationTopPartyWindowData.RefreshPartyWindowData(this.PartyOrderedList[nFocusIndex], DRDataManager.Instance.UserManager.Player.PartyCostMax);
		}
			
		// The list is positioned so the item for nFocusIndex is the one shown.
		this.RepositionPartyList(nFocusIndex);

		// The support button is enabled when any row of the main party's SupportSlots holds at
		// least one released slot; for example, rows [locked, locked] and [locked, released] give
		// true.
		bool isEnableDialogSupport = DRDataManager.Instance.UnitManager.PlayerMainParty.SupportSlots.Find(data =>
		{
			return data.Find(slot => slot.IsReleased == true) != null;
		}) != null;

		// Gray-out and the caution label are opposite: the label is visible only while the button
		// is disabled.
		DRCommonUIUtility.ChangeButtonGrayOut(!isEnableDialogSupport, isEnableDialogSupport, this.RefSupportFormationButtonObj);
		this.RefSupportFormationButtonCautionLabel.gameObject.SetActive(!isEnableDialogSupport);

		// Starts from a large value so the loop keeps the lowest ReleaseLevel of all slots, for
		// example levels 20, 10, 30 give 10. With no slots at all the starting value remains.
		int nReleaseLevel = 1000000;
		for (int RowIdx = 0; RowIdx < DRDataManager.Instance.UnitManager.PlayerMainParty.SupportSlots.Count; RowIdx++)
		{
			for (int ColIdx = 0; ColIdx < DRDataManager.Instance.UnitManager.PlayerMainParty.SupportSlots[RowIdx].Count; ColIdx++)
			{
				// A slot whose level is not below the current minimum is skipped.
				if (!(nReleaseLevel > DRDataManager.Instance.UnitManager.PlayerMainParty.SupportSlots[RowIdx][ColIdx].ReleaseLevel))
				{
					continue;
				}

				nReleaseLevel = DRDataManager.Instance.UnitManager.PlayerMainParty.SupportSlots[RowIdx][ColIdx].ReleaseLevel;
			}
		}

		// The caption shows the lowest release level only while no slot is released, and is
		// cleared otherwise.
		this.RefSupportFormationButtonCautionLabel.text = !isEnableDialogSupport ? Localization.Format("Formation_Support_Release", nReleaseLevel.ToString()) : string.Empty;

		// Set last so Update never runs against a half-built list or focus.
		this.IsInitialized = true;
	}

	/// <summary> シーン終了時コールバック </summary>
	private void OnFinishScene()
	{
		// Stops the per-frame refresh in Update until OnStartScene runs again.
		this.IsInitialized = false;
	}

	/// <summary>
	/// パーティ解散ボタンクリック時コールバック：
	/// </summary>
	public void OnPartyDissolveButtonClick()
	{
		// The popup is created without being added so its message size can be changed before Add.
		// The back key maps to Button2, which the callback treats as "no".
		DRCommonPopUpMessageBox.Settings Setting = DRPopUpUtility.CreateYesNoPopupNotAdd(Localization.Get("Formation_Party_Dissolve_Title"), Localization.Get("Formation_Party_Dissolve_Description"), OnPartyDissolvePopUpButtonClick, null, DRCommonPopUpUIBase.EBackKeyButtonType.Button2);
		Setting.MessageSize = 24;
		DRPopUpUtility.Add(Setting);
	}

	/// <summary>
	/// サポート解散ボタンクリック時コールバック：
	/// </summary>
	public void OnSupportDissolveButtonClick()
	{
		// Built the same way as the party dissolve popup, but its callback clears only the support
		// slots and keeps the members.
		DRCommonPopUpMessageBox.Settings Setting = DRPopUpUtility.CreateYesNoPopupNotAdd(Localization.Get("Formation_Party_Support_Dissolve_Title"), Localization.Get("Formation_Party_Support_Dissolve_Description"), OnSupportDissolvePopUpButtonClick, null, DRCommonPopUpUIBase.EBackKeyButtonType.Button2);
		Setting.MessageSize = 24;
		DRPopUpUtility.Add(Setting);
	}

	/// <summary>
	/// オートサポート編成ボタンクリック時コールバック：
	/// </summary>
	public void OnAutoSupportFormationButtonClick()
	{
		this.CreateAutoSupportConfirmPopup();
	}

	/// <summary>
	/// オートサポート編成処理
	/// </summary>
	protected override void DoAutoSupportFormation()
	{
		// オートサポート編成処理
		DRSupportUnitUtility.StartAutoFormation(this.PartyOrderedList[this.LastFocusPartyListID]);

		// Sums TotalCost of the non-null members of the focused party and collects their IDs for
		// the request; for example, members costing 12, empty, 8 give nSumCost 20 and two IDs.
		int nSumCost = 0;
		List<long> PlayerUnitIDList = new List<long>();
		for (int nUnitIdx = 0; nUnitIdx < this.PartyOrderedList[this.LastFocusPartyListID].PlayerUnitList.Count; nUnitIdx++)
		{
			if (this.PartyOrderedList[this.LastFocusPartyListID].PlayerUnitList[nUnitIdx] == null)
			{
				continue;
			}

			nSumCost += this.PartyOrderedList[this.LastFocusPartyListID].PlayerUnitList[nUnitIdx].TotalCost;
			PlayerUnitIDList.Add(this.PartyOrderedList[this.LastFocusPartyListID].PlayerUnitList[nUnitIdx].ID);
		}
		
		// サポート
		int nSlotLine = 0;
		do
		{
			for (int nRow = 0; nRow < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID].Count; nRow++)
			{
				bool bIsRelease = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID][nRow].IsReleaseSlotList[nSlotLine];
				if (!bIsRelease)
				{
					continue;
				}

				DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID][nRow].SupportUnitList[nSlotLine] = DRSupportUnitUtility.GetAutoSelectUnitData(nRow, nSumCost);
				nSumCost += (DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID][nRow].SupportUnitList[nSlotLine] != null) ? DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID][nRow].SupportUnitList[nSlotLine].Cost : 0;
			}
		} while (++nSlotLine < 3);

		// Every slot of every row, filled or empty, goes into the request, not only the released
		// ones.
		List<DRConstant.SupportSlot> SupportSlotList = new List<DRConstant.SupportSlot>();
		int nSlotColumnNumber = 0;
		int nSlotRowNumber = 0;

		for (int nRow = 0; nRow < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID].Count; nRow++)
		{
			for (int nColumn = 0; nColumn < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID][nRow].SupportUnitList.Count; nColumn++)
			{
				// The list's column index is passed as the slot row number and the list row as the
				// column number, matching the SupportSlot argument order.
				nSlotRowNumber = nColumn;
				nSlotColumnNumber = nRow;

				// The party ID here comes from DRDataManager's ordered list at the same index,
				// while the request is sent keyed by FocusPartyData's ID.
				SupportSlotList.Add(new DRConstant.SupportSlot(DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[this.LastFocusPartyListID].ID, DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[this.LastFocusPartyListID][nRow].SupportUnitList[nColumn], nSlotRowNumber, nSlotColumnNumber));
			}
		}
		
		//-----------------------------------
		// サーバリクエスト設定
		//-----------------------------------
		DRPutUserPartyNetworkCtrl NetworkCtrl = DRCommunicationManager.StartCommunication(ECommunicationType.PutUserParty, false, false) as DRPutUserPartyNetworkCtrl;
		// The request is configured with party and support info and sent by Init. On success the
		// whole list is reloaded and rebuilt.
		DRNetworkEventDefault DefaultEvent = new DRNetworkEventDefault();
		DefaultEvent.OnSuccess = this.OnSuccessSupportFormationCommunication;

		// パーティ情報
		NetworkCtrl.SetPartyInfo(DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.ID, PlayerUnitIDList);

		// サポート情報
		NetworkCtrl.SetSupportSlotInfo(SupportSlotList);
	
		// 送信
		NetworkCtrl.Init(DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.ID, DefaultEvent);
	}
	
	/// <summary>
	/// ユニットメニューウィンドウオープン
	/// </summary>
	/// <param name="selectUnit">ユニットデータ</param>
	/// <param name="unitIcon">ユニットアイコンテクスチャー</param>
	/// <param name="position">ツールチップの移動先( y:は変わらない, x:もしくはz:が変わる )</param>
	public void OpenUnitMenuWindow(DRDataPlayerUnitInstance selectUnit, Texture unitIcon, Vector3 position)
	{
		// A null selection opens no menu. Below, a unit counts as in a party only if one of its
		// parties has a SortieStatus value. Such a unit may always move; others may move only when
		// their cost is zero or less or their base type is Support.
		if (selectUnit == null)
		{
			return;
		}
		
		// パーティにいるかどうか
		bool bIsPartyIn = selectUnit.PartyList.Count > 0 && selectUnit.PartyList.Find(data => data.SortieStatus.HasValue == true) != null;

		// 場所移動可能かどうか
		bool bIsMove = (bIsPartyIn) ? true : selectUnit.Cost <= 0 || selectUnit.PlayerUnitBase.PartyUnitType == EPartyUnitType.Support;

		// ユニットメニューウィンドウ
		RefUnitMenuButtonsWindow.OpenUnitMenuWindow(selectUnit, unitIcon, position, bIsPartyIn, bIsMove, false);
	}
	
	/// <summary>
	/// ボタンのグレーアウトを反映させる
	/// </summary>
	public void ChangeFormationButtonState()
	{
		// パーティ解散ボタン
		if (this.LastFocusPartyListID == 0)
		{
			// The party at index 0 of the ordered list can never be dissolved.
			DRCommonUIUtility.ChangeButtonGrayOut(true, false, RefPartyDissolveButtonObj);
		}
		else
		{
			// A focused party with a SortieStatus value cannot be dissolved either.
			if (DRTemporaryGameData.SelectPartyUnitData.FocusPartyData != null && DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.SortieStatus.HasValue)
			{
				DRCommonUIUtility.ChangeButtonGrayOut(true, false, RefPartyDissolveButtonObj);
			}
			else
			{
				// Otherwise dissolve is enabled only when a focus exists and at least one member
				// slot is non-null.
				bool bIsDisable = DRTemporaryGameData.SelectPartyUnitData.FocusPartyData == null || DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.PlayerUnitList.TrueForAll(data => data == null);
				DRCommonUIUtility.ChangeButtonGrayOut(bIsDisable, !bIsDisable, RefPartyDissolveButtonObj);
			}
		}
		
		// サポート解散ボタン
		bool bIsAllNullParty = DRTemporaryGameData.SelectPartyUnitData.FocusPartyData == null || DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.PlayerUnitList.TrueForAll(data => data == null);
		// The support dissolve and auto-support buttons use only the empty-party rule, ignoring
		// party index 0 and sortie status.
		DRCommonUIUtility.ChangeButtonGrayOut(bIsAllNullParty, !bIsAllNullParty, RefSupportDissolveButtonObj);

		// オートサポート編成ボタン
		DRCommonUIUtility.ChangeButtonGrayOut(bIsAllNullParty, !bIsAllNullParty, RefAutoSupportFormationButtonObj);
	}

	/// <summary>
	/// パーティデータを更新し直す
	/// </summary>
	public void RefreshAllPartyData()
	{
		// 最新のパーティ編成情報に更新
		this.PartyOrderedList = DRDataManager.Instance.UnitManager.PlayerPartyOrderedList;

		// パーティリストの設定
		int nSwitch = 0;
		// Each item is rebound to the party at the index it already carries, so items keep their
		// positions and only their data changes.
		for (int i = 0; i < RefPartyList.Count; i++)
		{
			nSwitch = RefPartyList[i].GetPartyIndex();
			RefPartyList[i].SettingFormationPartyData(this.PartyOrderedList[nSwitch], SlideFadeUIData, this, nSwitch);
		}
	}
	
	/// <summary>
	/// Centers the previous item in RefPartyList, wrapping from the first to the last.
	/// </summary>
	public override void OnLeftButtonClick()
	{
		// Clicks are ignored while the scroll view is being dragged, so the centering target does
		// not fight the drag.
		if (RefScrollListData.ListScrollView.isDragging == true)
		{
			return;
		}

		// The index is the centered item's position in RefPartyList, not its party index.
		int iTempIndex = RefPartyList.IndexOf(RefUICenterOfChild.centeredObject.GetComponent<DRPartyListData>());
				 
		int iIndex = iTempIndex - 1;
		// With 5 items and the first centered, -1 wraps to 4.
		iIndex =  (iIndex < 0)	? RefPartyList.Count - 1	: iIndex;
		RefUICenterOfChild.CenterOn(RefPartyList[iIndex].transform);

	}
	
	/// <summary>
	/// Centers the next item in RefPartyList, wrapping from the last to the first.
	/// </summary>
	public override void OnRightButtonClick()
	{
		// Ignored while dragging, as for the left button.
		if (RefScrollListData.ListScrollView.isDragging == true)
		{
			return;
		}

		int iTempIndex = RefPartyList.IndexOf(RefUICenterOfChild.centeredObject.GetComponent<DRPartyListData>());
		int iIndex = iTempIndex + 1;
		
		// With 5 items and the last (4) centered, 5 wraps to 0.
		iIndex =  (iIndex  >= RefPartyList.Count) ? 0 : iIndex;
		RefUICenterOfChild.CenterOn(RefPartyList[iIndex].transform);
	}

	/// <summary>
	/// リスト要素初期化処理
	/// </summary>
	protected override void InitializeListData()
	{
		//------------------------------
		// （１）ページ初期化
		//------------------------------
		float fPosWidth = 0.0f;

		// Items are laid out left to right at itemSize intervals, for example 0, 600, 1200 for an
		// itemSize of 600. Items beyond the party count are deactivated, so 5 items with 3 parties
		// leave items 3 and 4 hidden.
		for (int nListIdx = 0; nListIdx < this.RefPartyList.Count; nListIdx++)
		{
			this.RefPartyList[nListIdx].gameObject.transform.localPosition = new Vector3(fPosWidth, 0.0f, 0.0f);
			this.RefPartyList[nListIdx].gameObject.SetActive((nListIdx <= (this.PartyOrderedList.Count - 1)) );
			fPosWidth += this.RefScrollListData.WrapContent.itemSize;
		}

		//------------------------------
		// （２）リスト更新
		//------------------------------
		bool bIsResetIndex = !_isLoopEnabled;	// ループしない場合はindexをリセットする
		
		// データが有る場合のみリストの表示更新を行う
		if (this.PartyOrderedList.Count > 0)
		{
			// The index is reset only when looping is off. With no parties the list is not
			// refreshed at all.
			this.RefScrollListData.RefreshList(DRScrollListData.ListType.Horizontal, this.PartyOrderedList.Count, this.OnPartyElementVisible,bIsResetIndex, false);
		}
	}
	
	/// <summary>
	/// リスト要素可視時処理
	/// </summary>
	/// <param name="elementObject">		要素オブジェクト</param>
	/// <param name="realIndex">			要素リストindex</param>
	protected override void OnPartyElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
	{
		// Objects without a DRPartyListData are left untouched.
		DRPartyListData Data = elementObject.GetComponent<DRPartyListData>();
		if (Data == null)
		{
			return;
		}

		int nIndex = 0;		
		// In loop mode any realIndex, negative or past the end, is mapped back into the party
		// range by GetLoopedIndex.
		if (_isLoopEnabled)	// ループの場合
		{
			nIndex = GetLoopedIndex(realIndex, this.PartyOrderedList.Count);
		}
		else				// ループしない場合
		{
			// Without looping, realIndex is used as its absolute value, so -2 maps to party 2.
			nIndex = Mathf.Abs(realIndex);	// indexは絶対値
			
			// 初期化時のレイアウトによって先頭要素がindex数を超えてしまうことがあるので、回避
			if (nIndex	> (this.PartyOrderedList.Count - 1))
			{
				// Indices past the last party are skipped; for example, with 3 parties a realIndex
				// of -3 gives 3, which is greater than 2, so nothing is bound.
				return;
			}
		}
		
		// The item stores nIndex as its party index, which UpdatePartyData and RefreshAllPartyData
		// later look up.
		Data.SettingFormationPartyData(this.PartyOrderedList[nIndex], SlideFadeUIData, this, nIndex);
	}
	
	//--------------------------------------------------------------------------------
	// メソッド（privateメソッド）
	//--------------------------------------------------------------------------------
	/// <summary>
	/// パーティデータ更新処理
	/// </summary>
	private void UpdatePartyData()
	{
		// Only reacts to a change of the centered party.
		if (this.NowFocusPartyListID == this.LastFocusPartyListID)
		{
			return;
		}

		// With no items or no parties, LastFocusPartyListID stays unchanged, so the check repeats
		// next frame.
		if (this.RefPartyList.Count <= 0)
		{
			return;
		}

		if (this.PartyOrderedList.Count <= 0)
		{
			return;
		}

		// Recorded before the lookup, so if no item carries this index the change is consumed and
		// not retried.
		this.LastFocusPartyListID = this.NowFocusPartyListID;
		DRPartyListData Data = this.RefPartyList.Find(data => data.GetPartyIndex() == this.LastFocusPartyListID);
		if (Data == null)
		{
			return;
		}

		// The focus is taken from the list item's bound data rather than from PartyOrderedList
		// directly.
		DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = Data.GetPartyData();

		if (this.PartyOrderedList[this.LastFocusPartyListID] != null)
		{
			this.RefFormationTopPartyWindowData.RefreshPartyWindowData(DRTemporaryGameData.SelectPartyUnitData.FocusPartyData, DRDataManager.Instance.UserManager.Player.PartyCostMax);
		}

		// The buttons depend on the new focus, so they are re-evaluated after it is set.
		this.ChangeFormationButtonState();
		this.SetArrowButtonMove();
	}

	/// <summary>
	/// 表示可能パーティをチェック
	/// </summary>
	protected override void CheckDisplayableParty()
	{
		// The base check runs first, and this method then decides the final active state of each
		// item.
		const bool bEnable = true;
		base.CheckDisplayableParty();

		// Without a parent tween the parent counts as settled; otherwise its tween must be
		// disabled and it must be at x 0.
		bool bIsDisableParent = (this.RefParentSlideMoveTweenPosition != null) ? this.RefParentSlideMoveTweenPosition.enabled == false && this.ParentSlideMoveObjTransform.localPosition.x == 0.0f : true;
		// This view's own slide is settled when its tween is disabled and it rests at x 0.
		bool bIsDisible = this.RefSlideMoveTweenPosition.enabled == false && this.SlideMoveObjTransform.localPosition.x == 0.0f;
		bool bIsDisply = false;

		// The centered item is always shown; the others are shown only while both slides are
		// settled.
		for (int nListIdx = 0; nListIdx < this.RefPartyList.Count; nListIdx++)
		{
			// 次に表示可能になるかどうかは変更前の表示が非表示かどうかで判断する
			bIsDisply = this.RefUICenterOfChild.centeredObject == this.RefPartyList[nListIdx].gameObject || (bIsDisableParent && bIsDisible == bEnable);

			// SetActive is called only when the state actually differs.
			if (this.RefPartyList[nListIdx].gameObject.activeSelf != bIsDisply)
			{
				this.RefPartyList[nListIdx].gameObject.SetActive(bIsDisply);
			}
		}
	}

	/// <summary>
	/// パーティ解散ポップアップ「はい」ボタンコールバック
	/// </summary>
	/// <param name="popupFrame">ポップアップフレーム</param>
	/// <param name="buttonType">ボタンタイプ</param>
	private void OnPartyDissolvePopUpButtonClick(DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		// Button1 is "yes"; any other button just closes the popup.
		if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
		{
			// Builds an entry with a null unit for each released slot, using the slot's stored row
			// and column numbers; unreleased slots are left out.
			List<DRConstant.SupportSlot> SupportSlotList = new List<DRConstant.SupportSlot>();
			int nSlotColumnNumber = 0;
			int nSlotRowNumber = 0;

			for (int RowIdx = 0; RowIdx < DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[LastFocusPartyListID].SupportSlots.Count; RowIdx++)
			{
				for (int ColIdx = 0; ColIdx < DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[LastFocusPartyListID].SupportSlots[RowIdx].Count; ColIdx++)
				{
					if (!DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[LastFocusPartyListID].SupportSlots[RowIdx][ColIdx].IsReleased)
						continue;

					nSlotRowNumber		= DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[LastFocusPartyListID].SupportSlots[RowIdx][ColIdx].DBData.SlotRowNumber;
					nSlotColumnNumber	= DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[LastFocusPartyListID].SupportSlots[RowIdx][ColIdx].DBData.SlotColumnNumber;

					SupportSlotList.Add(new DRConstant.SupportSlot(DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[LastFocusPartyListID].ID, null, nSlotRowNumber, nSlotColumnNumber ));
				}
			}

			//-----------------------------------
			// サーバリクエスト設定
			//-----------------------------------
			DRPutUserPartyNetworkCtrl NetworkCtrl = DRCommunicationManager.StartCommunication(ECommunicationType.PutUserParty, false, false) as DRPutUserPartyNetworkCtrl;
			DRNetworkEventDefault DefaultEvent = new DRNetworkEventDefault();
			// The party info is given a null unit ID list instead of member IDs, along with the
			// emptied support slots.
			DefaultEvent.OnSuccess = this.OnSuccessPartyDissolve;
			
			// パーティ情報
			NetworkCtrl.SetPartyInfo(DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[LastFocusPartyListID].ID, null);

			// サポート情報
			NetworkCtrl.SetSupportSlotInfo(SupportSlotList);
			
			// 送信
			NetworkCtrl.Init(DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.ID, DefaultEvent);
		}

		// The popup is closed whichever button was pressed.
		popupFrame.Close();
	}

	/// <summary>
	/// パーティ解散成功時
	/// </summary>
	private void OnSuccessPartyDissolve()
	{
		// Re-caches party data and reloads the list, repeating OnStartScene's rebuild but keeping
		// LastFocusPartyListID instead of a returned focus index.
		DRTemporaryGameData.SelectPartyUnitData.CachePartyListData();
		this.SettingPartyData(DRSelectPartyListManagerBase.PartyListTypeID.Formation, this);

		this.InitializeListData();

		this.RefScrollListData.ListScrollView.panel.clipOffset = Vector2.zero;
		this.RefScrollListData.ListScrollView.panel.baseClipRegion = new Vector4(0, this.RefScrollListData.ListScrollView.panel.baseClipRegion.y, this.RefScrollListData.ListScrollView.panel.baseClipRegion.z, this.RefScrollListData.ListScrollView.panel.baseClipRegion.w);

		// The window is refreshed here from the ordered list entry and again below from
		// FocusPartyData once the focus is ensured.
		if (this.PartyOrderedList[LastFocusPartyListID] != null)
		{
			this.RefFormationTopPartyWindowData.RefreshPartyWindowData(this.PartyOrderedList[LastFocusPartyListID], DRDataManager.Instance.UserManager.Player.PartyCostMax);
		}

		this.RepositionPartyList(LastFocusPartyListID);

		// If the focus was cleared by the reload, it is taken from the list item bound to
		// LastFocusPartyListID.
		if (DRTemporaryGameData.SelectPartyUnitData.FocusPartyData == null)
		{
			DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = this.RefPartyList.Find(data => data.GetPartyIndex() == LastFocusPartyListID).GetPartyData();
		}

		if (this.PartyOrderedList[LastFocusPartyListID] != null)
		{
			this.RefFormationTopPartyWindowData.RefreshPartyWindowData(DRTemporaryGameData.SelectPartyUnitData.FocusPartyData, DRDataManager.Instance.UserManager.Player.PartyCostMax);
		}

		this.ChangeFormationButtonState();
	}

	/// <summary>
	/// サポート解散ポップアップ「はい」ボタンコールバック
	/// </summary>
	/// <param name="popupFrame">ポップアップフレーム</param>
	/// <param name="buttonType">ボタンタイプ</param>
	private void OnSupportDissolvePopUpButtonClick(DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		// Button1 is "yes": the current members are kept by ID while every released support slot
		// is sent empty.
		if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
		{
			// プレイヤーのユニットデータを保持
			List<long> PlayerUnitIDList = new List<long>();
			for (int nUnitIdx = 0; nUnitIdx < DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[LastFocusPartyListID].PlayerUnitList.Count; nUnitIdx++)
			{
				if (DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[LastFocusPartyListID].PlayerUnitList[nUnitIdx] == null)
				{
					continue;
				}

				PlayerUnitIDList.Add(DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[LastFocusPartyListID].PlayerUnitList[nUnitIdx].ID);
			}

			List<DRConstant.SupportSlot> SupportSlotList = new List<DRConstant.SupportSlot>();
			int nSlotColumnNumber = 0;
			int nSlotRowNumber = 0;

			for (int RowIdx = 0; RowIdx < DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[LastFocusPartyListID].SupportSlots.Count; RowIdx++)
			{
				for (int ColIdx = 0; ColIdx < DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[LastFocusPartyListID].SupportSlots[RowIdx].Count; ColIdx++)
				{
					if (!DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[LastFocusPartyListID].SupportSlots[RowIdx][ColIdx].IsReleased)
						continue;

					nSlotRowNumber		= DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[LastFocusPartyListID].SupportSlots[RowIdx][ColIdx].DBData.SlotRowNumber;
					nSlotColumnNumber	= DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[LastFocusPartyListID].SupportSlots[RowIdx][ColIdx].DBData.SlotColumnNumber;

					SupportSlotList.Add(new DRConstant.SupportSlot(DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[LastFocusPartyListID].ID, null, nSlotRowNumber, nSlotColumnNumber ));
				}
			}

			//-----------------------------------
			// サーバリクエスト設定
			//-----------------------------------
			DRPutUserPartyNetworkCtrl NetworkCtrl = DRCommunicationManager.StartCommunication(ECommunicationType.PutUserParty, false, false) as DRPutUserPartyNetworkCtrl;
			DRNetworkEventDefault DefaultEvent = new DRNetworkEventDefault();
			DefaultEvent.OnSuccess = this.OnSuccessSupportFormationCommunication;

			// パーティ情報
			NetworkCtrl.SetPartyInfo(DRDataManager.Instance.UnitManager.PlayerPartyOrderedList[LastFocusPartyListID].ID, PlayerUnitIDList);

			// サポート情報
			NetworkCtrl.SetSupportSlotInfo(SupportSlotList);
			
			// 送信
			NetworkCtrl.Init(DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.ID, DefaultEvent);
		}

		// Closed regardless of the button pressed.
		popupFrame.Close();
	}

	/// <summary>
	/// サポート編成通信成功時
	/// </summary>
	private void OnSuccessSupportFormationCommunication()
	{
		// Same rebuild as after a party dissolve: re-cache, reload, reposition on
		// LastFocusPartyListID, restore the focus if needed, and re-evaluate the buttons.
		DRTemporaryGameData.SelectPartyUnitData.CachePartyListData();
		this.SettingPartyData(DRSelectPartyListManagerBase.PartyListTypeID.Formation, this);

		this.InitializeListData();

		this.RefScrollListData.ListScrollView.panel.clipOffset = Vector2.zero;
		this.RefScrollListData.ListScrollView.panel.baseClipRegion = new Vector4(0, this.RefScrollListData.ListScrollView.panel.baseClipRegion.y, this.RefScrollListData.ListScrollView.panel.baseClipRegion.z, this.RefScrollListData.ListScrollView.panel.baseClipRegion.w);

		if (this.PartyOrderedList[LastFocusPartyListID] != null)
		{
			this.RefFormationTopPartyWindowData.RefreshPartyWindowData(this.PartyOrderedList[LastFocusPartyListID], DRDataManager.Instance.UserManager.Player.PartyCostMax);
		}

		this.RepositionPartyList(LastFocusPartyListID);

		if (DRTemporaryGameData.SelectPartyUnitData.FocusPartyData == null)
		{
			DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = this.RefPartyList.Find(data => data.GetPartyIndex() == LastFocusPartyListID).GetPartyData();
		}

		if (this.PartyOrderedList[LastFocusPartyListID] != null)
		{
			this.RefFormationTopPartyWindowData.RefreshPartyWindowData(DRTemporaryGameData.SelectPartyUnitData.FocusPartyData, DRDataManager.Instance.UserManager.Player.PartyCostMax);
		}

		this.ChangeFormationButtonState();
	}
}
