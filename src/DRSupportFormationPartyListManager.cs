/*
 * Drives the support-formation screen, which shows a horizontally scrolling list of parties and
 * switches between a detail mode and a formation mode. OnStartScene must run first: it picks the
 * mode and return scene from the scene history, builds the party list, and only then sets
 * IsInitialized so that Update begins its per-frame work. Each frame, Update syncs the focused
 * party index, refreshes costs and buttons, and keeps items hidden while a slide is running. Mode
 * changes animate the background height under an input mask. FinishedBackgroundTweenScale removes
 * the mask and applies the final visibility. Support units are read from and written to
 * DRTemporaryGameData.SelectPartyUnitData, indexed as [party][party unit
 * slot].SupportUnitList[support slot].
 */
using System.Collections.Generic;
using UnityEngine;

using DRData;

// 支援部隊編成部隊管理クラス
public class DRSupportFormationPartyListManager : DRSelectPartyListManagerBase
{
	// モード番号
	public enum ModeTypeID
	{
		Detail      = 0, // 詳細モード
		Formation   = 1, // 編成モード
	}

	// 金額表示用ラベル
	[SerializeField] private UILabel RefCostValueLabel;
	// モード切替ボタン表示用ラベル
	[SerializeField] private UILabel RefSwitchButtonLabel;
	// 背景
	[SerializeField] private UISprite RefBackgroundBackground;
	// 背景拡縮用
	public TweenHeight RefBackgroundTweenHeight;

	// 支援ユニット詳細データ(詳細モード用)
	[SerializeField]
	private List<DRSupportUnitDetailData> RefSupportUnitDetailDataList = new List<DRSupportUnitDetailData>();
	// 支援ユニット詳細データオブジェクト(詳細モード用)
	[SerializeField] private GameObject RefSupportUnitDetailDataObj;
	// 入力制御防止用オブジェクト
	[SerializeField] private GameObject RefInputMaskObj;

	// 解散ボタンオブジェクト
	[SerializeField] private GameObject RefSupportDissolveButtonObj;
	// オート編成ボタンオブジェクト
	[SerializeField] private GameObject RefAutoSupportFormationButtonObj;

	// 現在のモード番号(詳細モード/編成モード)
	private ModeTypeID NowModeTypeID;

	// 編成リスト
	[SerializeField]
	private List<DRSupportFormationPartyListData> RefPartyList = new List<DRSupportFormationPartyListData>();

	// 前回選択していた支援ユニット開放枠番号
	private int LastSelectUnitIndex;

	// 各モードの背景サイズ
	private int DetailModeBackgroundSize   = 637;
	/// <summary>
	/// These two heights serve both as the fixed height set on scene start and as the endpoints of
	/// the background height tween, so changing one changes both uses.
	/// </summary>
	private int FormationModeBackgroundSize   = 184;

	// シーン遷移クラス
	[SerializeField] private DRSceneChange RefSceneChange;

	// シーン履歴用
	private string PreviousSceneName = string.Empty;

	// そもそも初期化処理が終わっているかどうか
	private bool IsInitialized = false;

	// 更新処理
	private void Update()
	{
		// Update skips all work until OnStartScene has built the list and focus data, and again
		// after OnFinishScene, because the refresh steps index into lists that do not exist yet.
		if (!IsInitialized)
		{
			return;
		}

		// ページUIの更新
		RefreshPageUI();
		// 部隊リストの更新
		CheckDisplayableParty();
		// 選択中の部隊情報を再設定
		UpdatePartyData();
	}

	// シーン開始時
	private void OnStartScene()
	{
		// 前のシーンに応じてモードを設定する
		if (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "UnitDetailScene")
		{
			// Coming back from UnitDetailScene leaves NowModeTypeID and LastSelectUnitIndex as
			// they were. Coming back from a support-unit UnitSelectScene reopens formation mode.
			// Any other entry starts in detail mode with the first slot selected.
			if (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName == "UnitSelectScene"
					&& DRFormationDataListUIUtility.SelectType == DRFormationDataListUIUtility.SelectTypeID.SupportUnit)
			{
				NowModeTypeID = ModeTypeID.Formation;
			}
			else
			{
				NowModeTypeID = ModeTypeID.Detail;
				LastSelectUnitIndex = 0;
			}
		}

		// 戻り先のシーンを設定する
		if ((DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "UnitDetailScene"
				&& DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "UnitSelectScene"
				&& DRTemporaryGameData.DRSceneNameHistory.PrevSceneName != "EquipmentSelectScene")
				|| (DRTemporaryGameData.DRSceneNameHistory.PrevSceneName == "UnitSelectScene"
				&& DRFormationDataListUIUtility.SelectType != DRFormationDataListUIUtility.SelectTypeID.SupportUnit))
		{
			// The back target and the stored previous scene are overwritten only on a fresh entry.
			// Returning from a sub-screen opened here (unit detail, equipment, or a support-unit
			// select) keeps the earlier back target, so Back still leaves the whole flow.
			PreviousSceneName = DRFormationDataListUIUtility.PreviousSceneName;
			RefSceneChange.NextSceneName = DRTemporaryGameData.DRSceneNameHistory.PrevSceneName;
		}

		SettingSwitchButtonName();

		// モードに合わせた背景サイズを設定
		bool onFormationMode = false;
		// The height is set directly so the first frame has the right size.
		// StartBackgroundTweenScale below then animates between the two sizes and raises the input
		// mask.
		switch (NowModeTypeID)
		{
		case ModeTypeID.Detail:
			RefBackgroundBackground.height = DetailModeBackgroundSize;
			onFormationMode = false;
			break;
		case ModeTypeID.Formation:
			RefBackgroundBackground.height = FormationModeBackgroundSize;
			onFormationMode = true;
			break;
		}

		// 現在のPartyデータをキャッシュする
		DRTemporaryGameData.SelectPartyUnitData.CachePartyListData();

		// 背景のスケールTween開始
		StartBackgroundTweenScale();
		// 編成モードに合わせたUIの切り替え
		SwitchSupportUnitDetailData(onFormationMode);
		SwitchCorrectionData(onFormationMode);

		// 編成リストの作成(支援ユニット)
		int selectPartyUnitData = SettingPartyData(
				PartyListTypeID.SupportFormation,
				null,
				this,
				null);

		// 編成リストの初期化(支援ユニット)
		InitializeListData();

		// クリップリジョンを初期化
		RefScrollListData.ListScrollView.panel.clipOffset = Vector2.zero;
		// Only the x component of the clip region is reset to 0. The y, z and w components are
		// kept as they are, so the panel starts scrolled to the start without changing its size.
		RefScrollListData.ListScrollView.panel.baseClipRegion
				= new Vector4(0, RefScrollListData.ListScrollView.panel.baseClipRegion.y,
						RefScrollListData.ListScrollView.panel.baseClipRegion.z,
						RefScrollListData.ListScrollView.panel.baseClipRegion.w);

		// 部隊データの変更(Swap)
		DRTemporaryGameData.SelectPartyUnitData.FocusPartyData =
				PartyOrderedList[selectPartyUnitData];

		// 配列内の支援ユニットデータを一次元に伸ばして一本のリストに入れ替える
		List<DRDataPlayerUnitInstance> supportUnitDataList
				= new List<DRDataPlayerUnitInstance>();
		// The nested support lists are flattened, with null (empty) slots dropped, so the cost
		// helper receives one list of placed units.
		for (int i = 0, max = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[selectPartyUnitData].Count; i < max; i++)
		{
			supportUnitDataList.AddRange(
					DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[selectPartyUnitData][i].SupportUnitList
					.FindAll(unit => unit != null));
		}
		// The cost label is built from the party's own units plus every placed support unit of the
		// party chosen by SettingPartyData.
		RefreshPartyCost(
				PartyOrderedList[selectPartyUnitData].PlayerUnitList,
				supportUnitDataList
				);
		// パーティの表示を(Swap)
		RepositionPartyList(selectPartyUnitData);

		// 詳細モードで表示するユニットを設定する
		RefreshSupportUnitDetailData(LastSelectUnitIndex);

		// 先行する編成リストからユニット情報を反映
		RefreshSupportFormationPartyData();
		// 解散ボタンとオート編成ボタンを編成リストデータに応じて更新
		RefreshFormationButtons(selectPartyUnitData);
		// 矢印の表示切替
		SetArrowButtonMove();

		// 各種初期化処理が完了している
		IsInitialized = true;
	}

	// シーン終了
	private void OnFinishScene()
	{
		IsInitialized = false;
	}


	// 「切替」ボタンを押したとき
	public void OnSwitchButtonClick()
	{
		// The switch button label always names the other mode: "Formation_Support_Mode_Formation"
		// while in detail mode and "Common_List" while in formation mode, matching
		// SettingSwitchButtonName.
		switch (NowModeTypeID)
		{
		case ModeTypeID.Detail:
			// 表示中モードが「詳細モード」のとき
			// 「編成モード」へ切り替える
			RefSwitchButtonLabel.text = Localization.Get("Common_List");
			NowModeTypeID = ModeTypeID.Formation;

			// 支援ユニット詳細データの表示切替
			SwitchSupportUnitDetailData(true);
			break;
		case ModeTypeID.Formation:
			// 表示中モードが「編成モード」のとき
			// 「詳細モード」へ切り替える
			RefSwitchButtonLabel.text = Localization.Get("Formation_Support_Mode_Formation");
			// When leaving formation mode, the correction widgets are hidden at once. The detail
			// panel stays visible until FinishedBackgroundTweenScale hides it after the shrink
			// animation.
			NowModeTypeID = ModeTypeID.Detail;

			// 支援ユニットデータの更新
			RefreshSupportUnitsData();

			// 支援ユニット詳細データの表示切替
			SwitchCorrectionData(false);
			break;
		}

		// 背景のスケールTween開始
		StartBackgroundTweenScale();

		// 詳細モードで表示するユニットを設定する
		LastSelectUnitIndex = 0;
		// Every manual mode toggle resets the selected slot to the first one, unlike
		// OnSelectSupportPartyUnit, which keeps the slot the user tapped.
		RefreshSupportUnitDetailData(LastSelectUnitIndex);

		// 先行する編成リストからユニット情報を反映
		RefreshSupportFormationPartyData();
	}

	// 解散ボタンを押したとき
	public void OnSupportDissolveButtonClick()
	{
		// ポップアップを生成
		DRCommonPopUpMessageBox.Settings settings
				= DRPopUpUtility.CreateYesNoPopupNotAdd(
				Localization.Get("Formation_Party_Support_Dissolve_Title"),
				Localization.Get("Formation_Party_Support_Dissolve_Description"),
				OnSupportDissolvePopUpButtonClick,
				null,
				DRCommonPopUpUIBase.EBackKeyButtonType.Button2);
		// The popup is created without being queued so its message size can be set before
		// DRPopUpUtility.Add shows it. The back key acts as Button2, so it takes the same path as
		// answering "no".
		settings.MessageSize = 24;
		DRPopUpUtility.Add(settings);
	}

	// オート編成ボタンを押したとき
	public void OnAutoSupportFormationButtonClick()
	{
		CreateAutoSupportConfirmPopup();
	}

	// オート編成処理
	protected override void DoAutoSupportFormation()
	{
		// 選択中部隊のデータを呼び出す
		var partyUnitList = DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[LastFocusPartyListID];
		// 選択中部隊に該当する支援ユニットを解放する
		DRSupportUnitUtility.StartAutoFormation(LastFocusPartyListID + 1, partyUnitList);

		// 総合コストを計算して対象となる支援ユニット選出リストの作成
		// (配置不可能な支援ユニットは省く)
		// 1. 支援枠上限コスト取得
		int totalCost = 0;
		// The running total starts from the party's own units, with empty slots skipped. Each
		// chosen support unit's cost is then added, so every later call to GetAutoSelectUnitData
		// sees the cost placed so far.
		for (int i = 0, max = partyUnitList.Count; i < max; i++)
		{
			if (partyUnitList[i] == null)
			{
				continue;
			}

			totalCost += partyUnitList[i].TotalCost;
		}

		// 候補ユニット探索・配置
		int j = 0;
		// Slots are filled row by row: support row j is filled for every party unit before row
		// j+1. For example, party units costing 10 and 20 give 30. If row 0 of unit 0 gets a unit
		// of cost 5, then row 0 of unit 1 is chosen with 35. The do-while runs row 0 even if
		// SupportSlotRowMax is 0.
		do
		{
			// 候補ユニットリストからj列目枠に枠のコストに収まるユニットを展開する
			var supportUnitDataList
					= DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[LastFocusPartyListID];

			// 各支援ユニット配列の参照のj番目のインデックス部分を
			// 全て取得して、置き換える必要がある
			for (int i = 0, max = supportUnitDataList.Count; i < max; i++)
			{
				// Slots that are not released keep whatever they held. A released slot is
				// overwritten even when GetAutoSelectUnitData returns null, which empties it.
				bool isRelease = supportUnitDataList[i].IsReleaseSlotList[j];
				if (!isRelease)
				{
					continue;
				}

				// The selection uses the party-unit slot index i and the running total as inputs.
				// A null result adds 0 to the total.
				supportUnitDataList[i].SupportUnitList[j]
						= DRSupportUnitUtility.GetAutoSelectUnitData(i, totalCost);
				totalCost +=
						(supportUnitDataList[i].SupportUnitList[j] != null)
						? supportUnitDataList[i].SupportUnitList[j].Cost : 0;
			}
			j++;
		}
		while (j < DRData.DRDataParty.SupportSlotRowMax);

		// 関連する箇所を更新する(支援データ更新とか)
		RefreshSupportUnitsData();

		// 金額を更新する(支援ユニットと部隊ユニットの値が変わっているので)
		RefreshPartyCost();

		// 編成モードだったら、詳細ステータスと編成枠データも更新する
		if (NowModeTypeID == ModeTypeID.Formation)
		{
			RefreshSupportUnitDetailData(LastSelectUnitIndex);
			RefreshSupportFormationPartyData();
		}
	}

	// 支援部隊選択ボタン押下時
	public void OnSelectSupportPartyUnit(int selectUnitIndex)
	{
		// すでに選択中のユニットボタンを押したら編成リストへ戻る
		if (NowModeTypeID == ModeTypeID.Formation)
		{
			// Tapping the slot that is already selected while in formation mode acts like the
			// switch button and returns to detail mode.
			if (LastSelectUnitIndex == selectUnitIndex)
			{
				OnSwitchButtonClick();
				return;
			}
		}

		// 部隊選択枠を変更する場合のUIの切り替え
		LastSelectUnitIndex = selectUnitIndex;

		// From detail mode, tapping a slot opens formation mode on that slot without resetting
		// LastSelectUnitIndex.
		switch (NowModeTypeID)
		{
		case ModeTypeID.Detail:
			// 表示中モードが「詳細モード」のとき
			// 「編成モード」へ切り替える
			RefSwitchButtonLabel.text = Localization.Get("Common_List");
			NowModeTypeID = ModeTypeID.Formation;

			// 支援ユニット詳細データの表示切替
			SwitchSupportUnitDetailData(true);
			// 背景のスケールTween開始
			StartBackgroundTweenScale();
			break;
		case ModeTypeID.Formation:
			// 基本的に編成リストが表示中のはずなので何もしない
			break;
		}

		// 詳細モードで表示するユニットを設定する
		RefreshSupportUnitDetailData(LastSelectUnitIndex);
		RefreshSupportFormationPartyData();
	}

	// 金額を更新する
	public void RefreshPartyCost()
	{
		// 支援ユニットデータのリストを作り直して
		// 部隊ユニットの情報を入れる
		var supportUnitDataList = new List<DRDataPlayerUnitInstance>();
		// This overload rebuilds the flattened support list for NowFocusPartyListID. The
		// auto-formation and dissolve paths edit LastFocusPartyListID; the two ids agree once
		// UpdatePartyData has handled the latest focus change.
		for (int i = 0, max = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[NowFocusPartyListID].Count; i < max; i++)
		{
			supportUnitDataList.AddRange(
					DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[NowFocusPartyListID][i].SupportUnitList
					.FindAll(unit => unit != null));
		}

		RefreshPartyCost(
				PartyOrderedList[NowFocusPartyListID].PlayerUnitList,
				supportUnitDataList
				);
	}
	// 支援ユニット詳細データを更新する
	public void RefreshSupportUnitDetailData(int selectPartyUnitIndex)
	{
		// A negative focus index means no party is focused yet, so nothing is indexed or
		// recalculated.
		if (NowFocusPartyListID < 0)
		{
			return;
		}
		// 選択中ユニット枠番号を更新する
		DRTemporaryGameData.SupportUnitData.NowSelectPartyUnitListIndex = selectPartyUnitIndex;

		// 現在の選択ユニットの部隊にユニットを配置しているかどうか
		bool isEmptyPartyUnitData = DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[NowFocusPartyListID][selectPartyUnitIndex] == null;

		// 支援ユニットリストを取得する
		var supportsUnitsData = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[NowFocusPartyListID][selectPartyUnitIndex];
		var supportUnitList = supportsUnitsData.SupportUnitList;

		// 支援ユニットの補正値計算
		decimal totalCorrectionLevel = 1.0m;
		decimal totalCorrectionPercent = 0;
		// The loop runs once per detail widget and indexes IsReleaseSlotList, ReleaseRankList and
		// SupportUnitList with the same i. Each of those lists must therefore have at least as
		// many entries as there are widgets.
		for (int i = 0, max = RefSupportUnitDetailDataList.Count; i < max; i++)
		{
			// 解放枠かどうか
			bool isRelease = supportsUnitsData.IsReleaseSlotList[i];
			// 解放ランクを取得する
			int releaseRank = supportsUnitsData.ReleaseRankList[i];

			// 支援ユニットIDを使って詳細データを計算
			RefSupportUnitDetailDataList[i].SetUpUnitData(
					supportUnitList[i], SlideFadeUIData, this, selectPartyUnitIndex, i, releaseRank, isRelease, isEmptyPartyUnitData);

			// 補正値の計算
			if (supportUnitList[i] == null)
			{
				continue;
			}

			// The level correction starts at 1.0 and the percent correction starts at 0. Each
			// non-null unit adds its level and skill-level values. For example, two units each
			// giving 0.1 + 0.05 produce 1.30. The sums are kept in decimal, and only the percent
			// is converted to float when passed on.
			totalCorrectionLevel += (decimal)supportUnitList[i].SupportUnitLevelCorrection
					+ (decimal)supportUnitList[i].SupportUnitSkillLevelCorrection;
			totalCorrectionPercent += (decimal)supportUnitList[i].SupportUnitLevelCorrectionPercent
					+ (decimal)supportUnitList[i].SupportUnitSkillLevelCorrectionPercent;
		}

		// 支援部隊ユニットの補正値を更新
		var supportFormationPartyListData
				= RefPartyList.Find(data => data.GetPartyIndex() == NowFocusPartyListID);
		// Only the list item currently showing the focused party receives the correction values.
		// If that party is scrolled out of the pooled items, the update is skipped.
		if (supportFormationPartyListData != null)
		{
			supportFormationPartyListData.CalculateUnitCorrection(totalCorrectionLevel,
					(float)totalCorrectionPercent, selectPartyUnitIndex);
		}
	}

	// 記錄支援数UIを更新する
	public void RefreshSetSupportUnitNumData()
	{
		for (int i = 0; i < RefPartyList.Count; i++)
		{
			RefPartyList[i].RefreshSetSupportUnitNumData();
		}
	}

	// モードタイプIDを返す
	public ModeTypeID GetModeTypeID()
	{
		return NowModeTypeID;
	}

	// 現在の部隊インデックスを返す
	public int GetNowFocusPartyListID()
	{
		return NowFocusPartyListID;
	}

	// 戻るボタンを押したとき
	public void OnBackButtonClick()
	{
		// Home and sortie-confirmation use the normal fade, and every other destination uses the
		// slide fade.
		switch (RefSceneChange.NextSceneName)
		{
			case "HomeScene":
			case "QuestSortieConfirmationScene":
				RefSceneChange.FadeType = DRFadeManager.FadeType.Normal;
				break;
			default:
				RefSceneChange.FadeType = DRFadeManager.FadeType.SlideFade;
				break;
		}

		if (RefSceneChange.NextSceneName == "UnitSelectScene")
		{
			// An empty stored scene falls back to "FormationTopScene". The unit-select screen is
			// then reset to solo-party unit selection before the transition, so it does not reopen
			// in support-unit mode.
			if (PreviousSceneName == string.Empty)
			{
				PreviousSceneName = "FormationTopScene";
			}

			// 編成へ戻る前に、呼び出すユニット一覧の状態を部隊編成部隊の状態に戻す
			DRFormationDataListUIUtility.SetUpUnitSelectUI(
					DRFormationDataListUIUtility.ListTypeID.Unit,
					DRFormationDataListUIUtility.UITypeID.PartyUnitSelect,
					DRFormationDataListUIUtility.SelectTypeID.SoloParty,
					PreviousSceneName,
					"Formation_UnitSelect_Deck");
		}

		RefSceneChange.OnFlagCheckSceneChange();
	}

	// 左矢印ボタンを押したとき
	public override void OnLeftButtonClick()
	{
		// ドラッグ中は無視する
		if (RefScrollListData.ListScrollView.isDragging)
		{
			return;
		}

		int nowIndex = RefPartyList.IndexOf(
				RefUICenterOfChild.centeredObject.GetComponent<DRSupportFormationPartyListData>());
		// The index wraps: from the first item it moves to the last. If the centered object is not
		// in RefPartyList, IndexOf gives -1; moving left from there gives -2 and also wraps to the
		// last item.
		int nextIndex = nowIndex - 1;
		if (nextIndex < 0)
		{
			nextIndex = RefPartyList.Count - 1;
		}

		RefUICenterOfChild.CenterOn(RefPartyList[nextIndex].transform);
	}

	// 右矢印ボタンを押したとき
	public override void OnRightButtonClick()
	{
		// ドラッグ中は無視する
		if (RefScrollListData.ListScrollView.isDragging)
		{
			return;
		}

		int nowIndex = RefPartyList.IndexOf(
				RefUICenterOfChild.centeredObject.GetComponent<DRSupportFormationPartyListData>());
		// Moving right past the last item wraps to 0. If the centered object is not in
		// RefPartyList, IndexOf gives -1, so this also lands on item 0.
		int nextIndex = nowIndex + 1;
		if (nextIndex >= RefPartyList.Count)
		{
			nextIndex = 0;
		}

		RefUICenterOfChild.CenterOn(RefPartyList[nextIndex].transform);
	}

	// DRScrollListDataのInitializeItemメソッドをオーバーライドして、
	// ScrollList内にプレハブを設定するときに呼ばれる
	protected override void InitializeListData()
	{
		float wrapPositionX = 0;
		for (int i = 0; i < RefPartyList.Count; i++)
		{
			// Items are laid out itemSize apart from x = 0. Only as many items as there are
			// parties stay active; for example, 5 pooled items and 3 parties leave indices 3 and 4
			// hidden.
			bool isVisible = i <= PartyOrderedList.Count - 1;
			RefPartyList[i].gameObject.transform.localPosition = new Vector3(wrapPositionX, 0, 0);
			RefPartyList[i].gameObject.SetActive(isVisible);
			wrapPositionX += RefScrollListData.WrapContent.itemSize;
		}

		// リストをリフレッシュする
		bool sortScrollView = !_isLoopEnabled;
		// The scroll list is refreshed only when at least one party exists. Sorting is requested
		// only when looping is off.
		if (PartyOrderedList.Count > 0)
		{
			RefScrollListData.RefreshList(DRScrollListData.ListType.Horizontal, PartyOrderedList.Count,
					OnPartyElementVisible, sortScrollView, false);
		}
	}

	// 部隊エレメントがリストの視界に入ったとき
	protected override void OnPartyElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
	{
		DRSupportFormationPartyListData supportFormationPartyListData = elementObject.GetComponent<DRSupportFormationPartyListData>();
		if (supportFormationPartyListData == null)
		{
			return;
		}

		int realArrayIndex = 0;
		if (_isLoopEnabled)
		{
			// 実質的な配列インデックスに変換する
			realArrayIndex = GetLoopedIndex(realIndex, PartyOrderedList.Count);
		}
		else
		{
			// Without looping, a negative wrap index is mirrored to its absolute value (-2 becomes
			// 2). Indices past the last party leave the element unchanged.
			realArrayIndex = Mathf.Abs(realIndex);
			if (realArrayIndex > PartyOrderedList.Count - 1)
			{
				return;
			}
		}

		supportFormationPartyListData.SettingSupportFormationPartyData(PartyOrderedList[realArrayIndex], SlideFadeUIData, this, realArrayIndex);
	}

	// 選択中の部隊情報を変更する
	private void UpdatePartyData()
	{
		// This work runs only when the scroll focus has moved to a different party since the last
		// frame.
		if (NowFocusPartyListID == LastFocusPartyListID)
		{
			return;
		}

		if (RefPartyList.Count <= 0)
		{
			return;
		}

		if (PartyOrderedList.Count <= 0)
		{
			return;
		}

		// LastFocusPartyListID is updated before the item lookup, so each focus change is
		// processed once even if no list item currently reports that party index.
		LastFocusPartyListID = NowFocusPartyListID;
		// 支援ユニット選択中部隊番号を更新する
		DRTemporaryGameData.SupportUnitData.NowSelectPartyListIndex = NowFocusPartyListID;

		// リストから枠配置データを持つスクリプトを取得する
		DRSupportFormationPartyListData partyData
				= RefPartyList.Find(data => data.GetPartyIndex() == LastFocusPartyListID);
		if (partyData == null)
		{
			return;
		}

		// 配列内の支援ユニットデータを一次元に伸ばして一本のリストに入れ替える
		var supportUnitDataList = new List<DRDataPlayerUnitInstance>();
		for (int i = 0, max = DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[NowFocusPartyListID].Count; i < max; i++)
		{
			supportUnitDataList.AddRange(
					DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[NowFocusPartyListID][i].SupportUnitList
					.FindAll(unit => unit != null));
		}

		RefreshPartyCost(
				partyData.GetPartyData().PlayerUnitList,
				supportUnitDataList
				);
		// 解散ボタンとオート編成ボタンを編成リストデータに応じて更新
		RefreshFormationButtons(LastFocusPartyListID);
		// モードが編成モードのときは視点のリセットと先行する編成リストからユニット情報を反映
		if (NowModeTypeID == ModeTypeID.Formation)
		{
			// In formation mode, changing party resets the selected slot to the first one and
			// redraws the detail panel and selection frames for the new party.
			LastSelectUnitIndex = 0;
			RefreshSupportUnitDetailData(LastSelectUnitIndex);
			RefreshSupportFormationPartyData();
		}
		// 矢印の表示切替
		SetArrowButtonMove();

		// 選択中のパーティリストを更新
		if (partyData.GetPartyData().ID == DRTemporaryGameData.SelectPartyUnitData.FocusPartyData.ID)
		{
			// The shared focus data is replaced only when the party ID actually differs.
			return;
		}
		DRTemporaryGameData.SelectPartyUnitData.FocusPartyData = partyData.GetPartyData();
	}

	// 編成リストの表示状態を調整する
	protected override void CheckDisplayableParty()
	{
		const bool isClearTween = true;

		base.CheckDisplayableParty();

		// 親が移動中を表すオブジェクトの移動があるとき
		// どちらの移動もしていないならばアクティブにする
		// トゥイーンがあるときはそれよりも優先して判定する
		bool isParentSlideActive = (RefParentSlideMoveTweenPosition != null)
				? !RefParentSlideMoveTweenPosition.enabled
				&& ParentSlideMoveObjTransform.localPosition.x == 0.0f
				: true;

		// Each slide counts as finished only when its tween is disabled and its x position is
		// exactly 0. A missing parent tween counts as finished.
		bool isSlideActive = !RefSlideMoveTweenPosition.enabled
				&& SlideMoveObjTransform.localPosition.x == 0.0f;

		for (int i = 0; i < RefPartyList.Count; i++)
		{
			// The centered item is always shown. The other items are shown only when both slides
			// have finished, so during a slide only the centered party is visible.
			bool isActive = (RefUICenterOfChild.centeredObject == RefPartyList[i].gameObject)
					|| (isParentSlideActive && isSlideActive == isClearTween);

			if (RefPartyList[i].gameObject.activeSelf != isActive)
			{
				RefPartyList[i].gameObject.SetActive(isActive);
			}
		}
	}

	// 「切替」ボタンのボタン名を切り替える
	private void SettingSwitchButtonName()
	{
		switch (NowModeTypeID)
		{
		case ModeTypeID.Detail:
			// 「編成モード」へ切り替える場合
			RefSwitchButtonLabel.text = Localization.Get("Formation_Support_Mode_Formation");
			break;
		case ModeTypeID.Formation:
			// 「詳細モード」へ切り替える場合
			RefSwitchButtonLabel.text = Localization.Get("Common_List");
			break;
		}
	}

	// 支援ユニット詳細データの表示切替
	private void SwitchSupportUnitDetailData(bool isEnable)
	{
		RefSupportUnitDetailDataObj.SetActive(isEnable);
	}

	// 編成リストアイテムの補正値データの表示切替
	private void SwitchCorrectionData(bool isEnable)
	{
		// (control/alphaはfloat型なので注意)
		for (int i = 0; i < RefPartyList.Count; i++)
		{
			// Alpha is used instead of SetActive, so the correction widgets keep running their
			// layout while hidden.
			RefPartyList[i].RefUnitCorrectionDataWidget.alpha = isEnable ? 1.0f : 0.0f;
		}
	}

	// 金額表示を更新する
	private void RefreshPartyCost(List<DRDataPlayerUnitInstance>
			partyUnitDataList, List<DRDataPlayerUnitInstance> supportUnitDataList)
	{
		// 部隊ユニットと支援ユニットの配置してる総合コスト
		int totalCost = CalculatePartyCost(partyUnitDataList, supportUnitDataList);
		// ゲームの計算結果
		RefCostValueLabel.text = Localization.Format("Formation_TotalCost_Small_Value",
				DRCommonUIUtility.GetTotalCostAndMaxCostString(totalCost,
				DRDataManager.Instance.UserManager.Player.PartyCostMax));
	}

	// 支援ユニットデータ全体の更新
	private void RefreshSupportUnitsData()
	{
		for (int i = 0; i < RefPartyList.Count; i++)
		{
			RefPartyList[i].RefreshSupportUnitList();
			RefPartyList[i].RefreshSetSupportUnitNumData();
		}
	}

	// 先行する編成リストからユニット情報を反映
	private void RefreshSupportFormationPartyData()
	{
		for (int i = 0; i < RefPartyList.Count; i++)
		{
			RefPartyList[i].RefreshSupportPartyUnitSelectFrame(
					(RefPartyList[i].GetPartyIndex() == NowFocusPartyListID)
					&& NowModeTypeID == ModeTypeID.Formation,
					LastSelectUnitIndex);
		}
	}

	// 解散ボタンとオート編成ボタンを編成リストデータに応じて更新
	private void RefreshFormationButtons(int partyIndex)
	{
		const bool isCorrect = true;

		DRSupportFormationPartyListData partyData
				= RefPartyList.Find(data => data.GetPartyIndex() == partyIndex);
		if (partyData == null)
		{
			return;
		}

		// 部隊ユニット枠に空きがあるかどうかで
		// 解散ボタンとオート編成ボタンの状態を切り替える
		bool hasEmptyPartyUnit = partyData.GetPartyData().PlayerUnitList.TrueForAll(
				data => data != null) != isCorrect;

		// The same two flags go to both buttons. The first is true when any party-unit slot is
		// empty and the second is its inverse, so dissolve and auto-formation share one state.
		DRCommonUIUtility.ChangeButtonGrayOut(
				hasEmptyPartyUnit, !hasEmptyPartyUnit, RefSupportDissolveButtonObj);
		DRCommonUIUtility.ChangeButtonGrayOut(
				hasEmptyPartyUnit, !hasEmptyPartyUnit, RefAutoSupportFormationButtonObj);
	}

	// 背景のスケールTween開始
	private void StartBackgroundTweenScale()
	{
		switch (NowModeTypeID)
		{
		case ModeTypeID.Detail:
			// 編成モードから切り替わる場合
			RefBackgroundTweenHeight.from = FormationModeBackgroundSize;
			RefBackgroundTweenHeight.to = DetailModeBackgroundSize;
			break;
		case ModeTypeID.Formation:
			// 詳細モードから切り替わる場合
			RefBackgroundTweenHeight.from = DetailModeBackgroundSize;
			RefBackgroundTweenHeight.to = FormationModeBackgroundSize;
			break;
		}
		// The tween is played forward, rewound to its start value, then enabled. It therefore
		// always animates from the full "from" height, even if a previous tween was interrupted.
		RefBackgroundTweenHeight.Play(true);
		RefBackgroundTweenHeight.ResetToBeginning();
		RefBackgroundTweenHeight.enabled = true;

		// 背景スケール変更中は誤タップされないようにする
		RefInputMaskObj.SetActive(true);
	}

	// 背景Tweenの拡縮アニメ完了時
	public void FinishedBackgroundTweenScale()
	{
		// 詳細モード時
		if (NowModeTypeID == ModeTypeID.Detail)
		{
			// The detail panel is hidden only after the shrink into detail mode finishes, so it
			// stays visible during the animation. The correction widgets become visible only once
			// formation mode has finished growing.
			SwitchSupportUnitDetailData(false);
		}

		// 補正値の表示切替
		SwitchCorrectionData(NowModeTypeID == ModeTypeID.Formation);
		// 背景スケールグラフ完了したのでタップしてきても問題ナシ
		RefInputMaskObj.SetActive(false);
	}

	// 支援ユニット解散ボタン押下時の確認ポップアップ ボタンコールバック
	private void OnSupportDissolvePopUpButtonClick(DRCommonPopUpFrameBase popupFrame, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		// はい以外だったら終了
		if (buttonType != DRCommonPopUpUIBase.EButtonType.Button1 )
		{
			// Any button other than Button1, including the back key mapped to Button2, closes the
			// popup without changing any data.
			popupFrame.Close();
			return;
		}

		// 支援ユニットデータから支援ユニットを解除する
		var supportUnitDataList
				= DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[LastFocusPartyListID];

		for (int i = 0, max = supportUnitDataList.Count; i < max; i++)
		{
			for (int j = 0, max2 = supportUnitDataList[i].SupportUnitList.Count; j < max2; j++)
			{
				// Only released slots are cleared. Slots that are not released keep whatever they
				// hold.
				bool isRelease = supportUnitDataList[i].IsReleaseSlotList[j];
				if (!isRelease)
				{
					continue;
				}

				supportUnitDataList[i].SupportUnitList[j] = null;
			}
		}

		// 関連する箇所を更新する(支援データ更新とか)
		RefreshSupportUnitsData();

		// 金額を更新する(支援ユニットと部隊ユニットの値が変わっているので)
		RefreshPartyCost();

		// 編成モードだったら、詳細ステータスと編成枠データも更新する
		if (NowModeTypeID == ModeTypeID.Formation)
		{
			RefreshSupportUnitDetailData(LastSelectUnitIndex);
			RefreshSupportFormationPartyData();
		}

		popupFrame.Close();
	}
}
