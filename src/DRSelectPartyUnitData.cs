/*
 * Shows one unit slot of a party in the party selection list. SetUpUnitData binds the unit, party
 * index, slot index and sortie state, refreshes labels and icons, and then decides whether the
 * slot can be chosen, based on the sortie lock, whether its party has focus, and cost overflow.
 * Every frame, Update handles long-press (suppressed while dragging), syncs tween alphas with
 * DRGlobalCalculateManager and updates the returning-sortie icon. Clicks are passed to
 * SelectPartyListData unless IsIgnoreButton is set. Focus and selection come from the shared
 * DRTemporaryGameData.SelectPartyUnitData. Under rarity sort, a rarity icon and label replace the
 * normal data label.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Party選択リスト内のユニットアイコンクラス
/// </summary>
public class DRSelectPartyUnitData : DRSelectableUnitIconBase
{
	//================================================================
	// public メンバ変数

	//! コストLabel情報
	public UILabel RefCostLabel;

	//! コスト過剰インジケーター情報
	public GameObject RefCostOverIconObj;

	//! Party選択List情報
	public DRSelectPartyListData SelectPartyListData;

	//! Rarityアイコン情報
	public UISprite RefRarityIconSprite;

	//! Rarity表記用Label情報
	public UILabel RefRarityLabel;

	//! サポートユニット数表記用の参照オブジェクト情報
	public GameObject RefSupportUnitPopUpObj;

	//! 出撃ロック用の参照オブジェクト情報
	public GameObject RefSortieLockObj;

	//! 出撃状態アイコン情報
	public UISprite RefSortieStatusIconSprite;

	//! 出撃ユニットアイコン情報
	public UISprite RefSortieUnitIconSprite;

	//! 空のデータラベル情報
	public UISprite RefEmptyLabelSprite;

	//! Collider情報
	public BoxCollider2D RefCollider;

	//================================================================
	// プライベートメンバ変数

	//! ドラッグ中かどうか
	private bool IsDragging = false;

	//! 無視するボタン情報
	private bool IsIgnoreButton = false;

	//! パーティIndex情報
	private int PartyIndex;

	//! パーティーユニットIndex情報
	private int PartyUnitIndex;

	//! サポートユニット確認ポップアップ
	private DRSupportUnitPopUp SupportUnitPopUp;

	//! 今のパーティが出撃中かどうか
	private bool IsNowPartySortie = false;

	//! 今のユニットが出撃中かどうか
	private bool IsNowUnitSortie = false;

	//================================================================
	// public メソッド

	private void Update()
	{
		// Per frame: long-press handling, data and option tween alphas, then the return-state
		// sprite.
		SelectUnitButtonKeepPress();
		UpdateUnitDataTween();
		UpdateUnitOptionDataTween();
		SetReturnState();
	}

	private void OnEnable()
	{
		// Gesture's drag events are subscribed here and removed in OnDisable, keeping the pairs
		// balanced.
		Gesture.onDraggingE += OnDragging;
		Gesture.onDraggingEndE += OnDraggingEnd;

		OnEnableObject();

		// The level and sub-data tween events are used only when IsEnableHaveUnitCountLabel is
		// false. OnDisable makes the same check, so the flag must not change while enabled, or the
		// subscriptions go out of balance.
		if (IsEnableHaveUnitCountLabel)
		{
			return;
		}

		DRGlobalCalculateManager.OnUnitLevelTweenStart += SettingLevelLabel;
		DRGlobalCalculateManager.OnUnitSubDataTweenStart += SettingSubDataLabel;
	}

	private void OnDisable()
	{
		Gesture.onDraggingE -= OnDragging;
		Gesture.onDraggingEndE -= OnDraggingEnd;

		OnDisableObject();

		if (IsEnableHaveUnitCountLabel)
		{
			return;
		}

		DRGlobalCalculateManager.OnUnitLevelTweenStart -= SettingLevelLabel;
		DRGlobalCalculateManager.OnUnitSubDataTweenStart -= SettingSubDataLabel;
	}

	private void OnDragging(DragInfo di)
	{
		// Gesture's events are raised for any drag, not only drags on this icon, so scrolling the
		// list also sets this flag.
		this.IsDragging = true;
	}

	private void OnDraggingEnd(Vector2 pos)
	{
		this.IsDragging = false;
	}

	/// <summary>
	/// UnitのIconデータを設定する
	/// </summary>
	/// <param name="unitData">ユニット情報</param>
	/// <param name="slideFadeUIData">ユニットアイコンの管理データ</param>
	/// <param name="partyIndex">パーティIndex</param>
	/// <param name="partyUnitIndex">パーティユニットIndex</param>
	public void SetUpUnitData(DRData.DRDataPlayerUnitInstance unitData,
						     DRUIMoveSceneStart slideFadeUIData, int partyIndex, int partyUnitIndex, bool isNowSortie)
	{
		// These fields are read later by the option data, the support popup and SetReturnState, so
		// they are set before anything else.
		PlayerUnitData = unitData;
		SlideFadeUIData = slideFadeUIData;
		PartyIndex = partyIndex;
		PartyUnitIndex = partyUnitIndex;
		IsNowPartySortie = isNowSortie;

		bool isEmptyUnitData = CheckEmptyUnitData();
		// Hides the unit texture for an empty slot and shows the no-card object instead; both are
		// set again after the option data.
		UnitData.UnitIconTexture.gameObject.SetActive(!(isEmptyUnitData == true));
		if (null != UnitData.NoCardDataObj)
		{
			UnitData.NoCardDataObj.SetActive(isEmptyUnitData);
		}

		// The icon-button and button-message lists are rebuilt from the UIButtonMessage components
		// now on the select button object.
		UnitIconButtonDataList.Clear();

		ButtonMessageList.Clear();

		UIButtonMessage[] buttonMessage = UnitData.UnitSelectButtonObj.GetComponents<UIButtonMessage>();
		ButtonMessageList.AddRange(buttonMessage);

		if (RefSortieLockObj != null)
		{
			// The lock overlay shows whenever the whole party is on sortie, even for an empty
			// slot.
			RefSortieLockObj.SetActive(IsNowPartySortie);
		}

		// True only when this party is not itself on sortie and the unit belongs to some party
		// whose SortieStatus has a value, that is, the unit is out with another party.
		IsNowUnitSortie = !IsNowPartySortie && PlayerUnitData != null && PlayerUnitData.PartyList.Find(data => data.SortieStatus.HasValue == true) != null;

		if (RefSortieUnitIconSprite != null)
		{
			RefSortieUnitIconSprite.gameObject.SetActive(IsNowUnitSortie);
		}

		// Textのデータの設定
		SettingLevelLabel();
		SettingSkillLevelLabel();
		SettingEquipmentIcon();
		SettingMyHeroIcon();
		SettingLimitBreakIcon(false);
		SettingOverMaxLevelIcon();

		// ユニットコストの設定
		string costText = PlayerUnitData != null ? PlayerUnitData.TotalCost.ToString() : "0";
		// An empty slot shows a cost of "0", formatted through the localized "Formation_Cost"
		// string.
		RefCostLabel.text = string.Format(Localization.Get("Formation_Cost"), costText);

		// ボタンメッセージの設定
		SettingButtonMessage("OnUnitSelectButtonPress", UIButtonMessage.Trigger.OnPress);
		SettingButtonMessage("OnUnitSelectButtonClick", UIButtonMessage.Trigger.OnClick);

		// アイコンボタンの情報が無くなるため、再度格納
		SettingIconButton(UnitIconButtonDataList);

		// オプションデータの設定
		ResetOptionData();
		// ResetOptionData restores the default visuals first; SetUpOptionData then applies the
		// sortie, focus and cost checks on top.
		SetUpOptionData();

		// Applies the empty state again, because the steps above may have changed these objects.
		if (null != UnitData.NoCardDataObj)
		{
			UnitData.NoCardDataObj.SetActive(isEmptyUnitData);
		}
		UnitData.UnitIconTexture.gameObject.SetActive(!isEmptyUnitData);

		if (!isEmptyUnitData)
		{
			// Loads the unit's asset bundle only for a slot that holds a unit.
			base.SettingUnitAssetBundle(null);
		}
	}

	/// <summary>
	/// UnitのIconデータを設定する
	/// </summary>
	/// <param name="sortButtonManager">ユニットソートボタンマネージャ</param>
	public void SettingSortManager(DRSortButtonManager sortButtonManager)
	{
		// For an empty slot, SubDataValue keeps its previous value.
		this.SortButtonManager = sortButtonManager;

		if (PlayerUnitData == null)
		{
			// 空の場合には再計算しない
			return;
		}

		// ソートデータの取得
		this.SubDataValue = DRCommonUIUtility.GetSubDataValue(PlayerUnitData, SortButtonManager.NowSortType);
	}

	/// <summary>
	/// ユニットが選択された時の処理
	/// </summary>
	public void OnUnitSelectButtonPress()
	{
		UnitSelectButtonPress();
	}

	/// <summary>
	/// ユニットが選択された時の処理
	/// </summary>
	public void OnUnitSelectButtonClick()
	{
		// An ignored slot plays the error sound instead of selecting; the base
		// UnitSelectButtonClick runs in both cases.
		if (!IsIgnoreButton)
		{
			SelectPartyListData.SelectPartyListUnit(this.gameObject);
		}
		else
		{
			SysGame.Sound.PlaySE("SE_Cmn_Error_Unit");
		}

		UnitSelectButtonClick();
	}

	/// <summary>
	/// プレイヤー情報を返す
	/// </summary>
	public DRData.DRDataPlayerUnitInstance GetPlayerData()
	{
		return PlayerUnitData;
	}

	/// <summary>
	/// ユニット選択枠の表示切り替え
	/// </summary>
	/// <param name="enabled">表示できるかどうか</param>
	public void SwitchUnitSelectFrame(bool enabled)
	{
		if (enabled)
		{
			// Resets the frame's alpha to 1 when it is shown, so it appears fully opaque.
			UnitData.UnitSelectFrameObj.GetComponent<TweenAlpha>().value = 1.0f;
		}
		UnitData.UnitSelectFrameObj.SetActive(enabled);
	}

	/// <summary>
	///  パーティユニットのオプションデータを更新する処理
	/// </summary>
	public void RefreshPartyUnitOptionData()
	{
		ResetOptionData();
		SetUpOptionData();
	}

	/// <summary>
	///  ソートデータを再取得し表示を更新する
	/// </summary>
	public void RefreshSubDataValue()
	{
		// Needs both a unit and a sort manager. It shows the plain data label and hides the rarity
		// objects; under rarity sort, those come back only through SettingSubDataLabel.
		if (this.PlayerUnitData == null)
		{
			return;
		}

		if (SortButtonManager == null)
		{
			return;
		}

		this.RefRarityIconSprite.gameObject.SetActive(false);
		this.RefRarityLabel.gameObject.SetActive(false);
		this.UnitData.UnitDataLabel.gameObject.SetActive(true);

		// ソートタイプの取得
		SubDataValue = DRCommonUIUtility.GetSubDataValue(this.PlayerUnitData, this.SortButtonManager.NowSortType);

		// ソートデータのセット
		this.SettingLevelLabel();
	}

	/// <summary>
	/// 情報の取得
	/// </summary>
	public int GetPartyIndex()
	{
		return PartyIndex;
	}

	/// <summary>
	/// 情報の取得
	/// </summary>
	public int GetPartyUnitIndex()
	{
		return PartyUnitIndex;
	}

	/// <summary>
	/// サポートユニットポップアップを表示する
	/// </summary>
	public void OnSupportUnitNumButtonClick()
	{
		//! @memo Prefabの複製
		GameObject supportDataPopUp = DRUtility.Instantiate(RefSupportUnitPopUpObj,
										this.gameObject.transform);

		//! 子要素のデータを取得し、データを作る
		DRPopUpOriginalBox.Settings defaultOriginalPopupSettings =
			DRPopUpUtility.GetDefaultOriginalPopupSettings();
		// The popup is instantiated under this icon, placed at the origin without centring, uses a
		// dark fade and sits at Game priority.
		defaultOriginalPopupSettings.Panel = supportDataPopUp.GetComponent<UIPanel>();
		defaultOriginalPopupSettings.CenterPanel = false;
		defaultOriginalPopupSettings.Location = new Vector2(0f, 0f);
		defaultOriginalPopupSettings.UseDarkFade = true;
		defaultOriginalPopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.Game;

		defaultOriginalPopupSettings.OnCloseDelegate = OnCloseSupportUnitPopupDelegate;

		SupportUnitPopUp = supportDataPopUp.GetComponent<DRSupportUnitPopUp>();
		SupportUnitPopUp.Settings = defaultOriginalPopupSettings;

		// The support data is indexed first by party and then by slot, using the indexes stored in
		// SetUpUnitData.
		SupportUnitPopUp.Initialize(
			this.PlayerUnitData,
			DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[PartyIndex][PartyUnitIndex],
			true);

		// Registered only after OnCloseDelegate is set, so closing the popup reaches
		// OnCloseSupportUnitPopupDelegate.
		DRPopUpUtility.Add(defaultOriginalPopupSettings);
	}

	/// <summary>
	/// Collider状態の切り替え
	/// </summary>
	public void SetSelectable(bool enabled)
	{
		// Writes the collider state only when it differs.
		if (RefCollider.enabled != enabled)
		{
			RefCollider.enabled = enabled;
		}
	}

	//================================================================
	// protected メソッド

	/// <summary>
	/// Levelのラベルデータの設定
	/// </summary>
	protected override void SettingLevelLabel()
	{
		// Under rarity sort, this step hides the rarity objects and shows the data label;
		// SettingSubDataLabel later swaps them the other way.
		base.SettingLevelLabel();

		if (SortButtonManager == null)
		{
			return;
		}

		// レアリティソートを行っている場合、レアリティデータの
		if (SortButtonManager.NowSortType == DRSortUtility.SortTypeID.Rarity)
		{
			// 別オブジェクトを描画するための対応
			this.RefRarityIconSprite.gameObject.SetActive(false);
			this.RefRarityLabel.gameObject.SetActive(false);

			this.UnitData.UnitDataLabel.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// SubDataのラベルデータの設定
	/// </summary>
	protected override void SettingSubDataLabel()
	{
		base.SettingSubDataLabel();

		if (SortButtonManager == null)
		{
			return;
		}

		// A negative SubDataValue leaves the base display as it is.
		if (SubDataValue < 0)
		{
			return;
		}

		if (SortButtonManager.NowSortType == DRSortUtility.SortTypeID.Rarity)
		{
			// 別オブジェクトを描画するための対応
			this.RefRarityIconSprite.gameObject.SetActive(true);
			this.RefRarityLabel.gameObject.SetActive(true);

			this.RefRarityLabel.text = SubDataValue.ToString();

			this.UnitData.UnitDataLabel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// ユニットデータのTween更新
	/// </summary>
	protected override void UpdateUnitDataTween()
	{
		base.UpdateUnitDataTween();

		// NullCheck
		if (SortButtonManager == null)
		{
			return;
		}

		// レアリティソートを行っている場合、レアリティデータの
		if (SortButtonManager.NowSortType == DRSortUtility.SortTypeID.Rarity)
		{
			// The rarity icon and label take the shared alpha from DRGlobalCalculateManager, so
			// every icon fades in step.
			RefRarityIconSprite.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
			RefRarityLabel.alpha = DRGlobalCalculateManager.Inst.RefUnitDataSyncTweenAlpha.value;
		}
	}

	/// <summary>
	/// Option情報のTween更新
	/// </summary>
	protected override void UpdateUnitOptionDataTween()
	{
		// ベースのTween情報の更新
		base.UpdateUnitOptionDataTween();

		// オプションのTween情報を更新する
		if (RefSortieUnitIconSprite != null && RefSortieUnitIconSprite.gameObject.activeSelf)
		{
			// The sortie icon follows the shared set-icon alpha only while it is active.
			RefSortieUnitIconSprite.alpha = DRGlobalCalculateManager.Inst.RefUnitSetIconSyncTweenAlpha.value;
		}
	}

	//================================================================
	// プライベートメソッド

	/// <summary>
	/// ユニット選択時のキープレス処理
	/// </summary>
	private void SelectUnitButtonKeepPress()
	{
		// While dragging, the long-press wait flags and counter are reset every frame, so a press
		// held during a scroll never counts toward "UnitSelectScene".
		if (IsDragging)
		{
			IsWaitStartButtonPress = false;
			WaitCounter = 0.0f;
			IsChangingScene = false;
			return;
		}

		UnitButtonKeepPress("UnitSelectScene");
	}

	/// <summary>
	/// オプションデータを初期化する
	/// </summary>
	private void ResetOptionData()
	{
		// Default visuals: no cost-over icon, the empty label shown, rarity objects hidden and no
		// selection frame.
		RefCostOverIconObj.SetActive(false);
		RefEmptyLabelSprite.gameObject.SetActive(true);

		// 別オブジェクトを描画するための対応
		this.RefRarityIconSprite.gameObject.SetActive(false);
		this.RefRarityLabel.gameObject.SetActive(false);

		// ユニット選択枠の表示切り替え
		SwitchUnitSelectFrame(false);
	}

	/// <summary>
	/// オプションデータを初期化する
	/// </summary>
	private void SetUpOptionData()
	{
		// 表示更新フラグ
		bool enabled = true;

		// ユニットが空じゃなかった場合に出撃位置設定済みの場合
		// 出撃位置に設定されているユニットを入れ替えることはできない
		if (PlayerUnitData != null && IsNowPartySortie)
		{
			// A unit in a party that is on sortie is shown with the texture-colour switch off and
			// cannot be chosen.
			DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, false);
			IsIgnoreButton = true;
			enabled = false;
		}

		// フォーカスされていないパーティのユニットは表示を更新しない
		int focusIndex = DRTemporaryGameData.SelectPartyUnitData.GetNowFocusPartyIndex();
		// Slots in parties without focus skip the checks and the selectable visuals, and
		// IsIgnoreButton keeps whatever value it had.
		if (focusIndex != PartyIndex)
		{
			// 表示を切り替える
			enabled = false;
		}

		// Party内にユニットが選ばれていないかどうかチェック
		if (enabled)
		{
			// @memo ユニット一覧からユニットが選択中かどうかをチェック
			if (DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList == null
				&& DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList != null)
			{
				//　 @memo ユニット一覧からユニットが選択された状態の時、コストオーバーに見えてしまう処理を抑制する。

				// 現在のパーティのコストの計算
				int nowPartyCost = 0;
				// The cost check runs only when a unit is picked in the unit list and none is
				// picked in the party list. The total is the focused party's unit TotalCost, plus
				// support Cost, plus the picked unit's TotalCost, minus this slot's TotalCost.
				int maxPartyCost = DRData.DRDataManager.Instance.UserManager.Player.PartyCostMax;

				// Partyのコストの計算
				List<DRData.DRDataPlayerUnitInstance> unitList = new List<DRData.DRDataPlayerUnitInstance>();
				unitList = DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[focusIndex];
				maxPartyCost = DRData.DRDataManager.Instance.UserManager.Player.PartyCostMax;

				for (int j = 0; j < unitList.Count; j++)
				{
					if (unitList[j] == null)
					{
						continue;
					}
					nowPartyCost = nowPartyCost + unitList[j].TotalCost;
				}

				// サポートの計算
				for (int k = 0; k < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[focusIndex].Count; ++k)
				{
					for (int l = 0; l < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[focusIndex][k].SupportUnitList.Count; ++l)
					{
						if (DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[focusIndex][k].SupportUnitList[l] == null)
						{
							continue;
						}
						nowPartyCost = nowPartyCost + DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[focusIndex][k].SupportUnitList[l].Cost;
					}
				}

				// ユニット一覧からユニットが選択された時のコストの計算
				DRData.DRDataPlayerUnitInstance nowSelectedUnit = DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInUnitList;
				if (nowSelectedUnit != null)
				{
					nowPartyCost = nowPartyCost + nowSelectedUnit.TotalCost;
				}

				// 現在のユニットを入れ替えた時の値を一旦取得しておく
				int nowUnitCost = PlayerUnitData != null ? PlayerUnitData.TotalCost : 0;
				// Example with a max of 100: party 80, support 10, picked 25 and this slot 10
				// gives 105, which is over the cap, so the slot is marked. An empty slot gives
				// 115. A total exactly equal to the max is allowed.
				int overCost = nowPartyCost - nowUnitCost;
				if (overCost > maxPartyCost)
				{
					DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, true);
					RefCostOverIconObj.SetActive(true);
					RefEmptyLabelSprite.gameObject.SetActive(false);

					IsIgnoreButton = true;
					enabled = false;
				}
			}
		}

		// 選択できない場合
		if (!enabled)
		{
			// Returning here keeps the visuals set by ResetOptionData or by the cost-over branch.
			return;
		}

		DRCommonUIUtility.SwitchTextureColor(UnitData.UnitIconTexture, false);
		RefCostOverIconObj.SetActive(false);
		RefEmptyLabelSprite.gameObject.SetActive(true);

		// ユニット選択枠の表示切り替え
		bool selectUnit = DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList != null &&
							this.gameObject == DRTemporaryGameData.SelectPartyUnitData.SelectedUnitInPartyList;
		// The frame shows only on the icon whose GameObject is the unit selected in the party
		// list.
		SwitchUnitSelectFrame(selectUnit);

		IsIgnoreButton = false;
	}

	/// <summary>
	/// サポートユニットのポップアップを閉じた時に編成画面に移動するかどうかの処理
	/// </summary>
	private void OnCloseSupportUnitPopupDelegate()
	{
		// Acts only if the popup asked to go to support formation. A changed formation goes
		// through OnFlagCheckSceneChange; otherwise OnSceneChange runs directly.
		if (SupportUnitPopUp == null)
		{
			return;
		}

		// 編成画面へ移動するかのチェック
		if (!SupportUnitPopUp.IsGoToSupportFormation)
		{
			return;
		}

		// 編成が行われた場合には、他の挙動へ変更する
		if (SupportUnitPopUp.IsCheckFormationChange)
		{
			// 移動する前の情報をチェックし、移動する
			SupportUnitPopUp.RefSceneChange.OnFlagCheckSceneChange();
			return;
		}

		// 編成が行われていない場合はそのまま移動する
		SupportUnitPopUp.RefSceneChange.OnSceneChange();
		return;
	}

	/// <summary>
	/// 帰還状態にユニットの表示を更新する
	/// </summary>
	public void SetReturnState()
	{
		// Called every frame from Update; it applies only to a non-empty unit in a party on
		// sortie.
		if (RefSortieLockObj == null || RefSortieStatusIconSprite == null)
		{
			return;
		}
		if (PlayerUnitData == null || IsNowPartySortie == false)
		{
			return;
		}

		// SelectPartyListData.IsReturnedParty picks between the returned sprite and the returning
		// sprite.
		RefSortieStatusIconSprite.spriteName = SelectPartyListData.IsReturnedParty()
			? "Card_Add_GateReturned" : "Card_Add_GateReturning";

		RefSortieStatusIconSprite.MakePixelPerfect();
	}
}
