/*
 * Drives a gift-box screen with three tabs: ordinary presents, yell presents and active serial
 * codes. Entering the scene or clicking a tab sets NowListType and the tab visuals. Initialize
 * then rebuilds a filtered, newest-first list from the economy data, updates the badges, the
 * all-receive button and the counters, and hands row layout and slide-in animation to
 * InitializeListData and the scroll list. The all-receive button checks unit and equipment
 * capacity and may ask for confirmation through a popup that sets IsStartGetPresent. It then sends
 * up to ten present IDs to the server, and closing the result popup from OnSuccess rebuilds the
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRPresentListManager : MonoBehaviour {
	///////////////////////////////////////////////////////////////////////////
	// enum.

	public enum ListTypeID
	{
		/// <summary>
		/// Present and Yell rows both come from PresentItemDataList, split by whether the reward is
		/// a yell item; Serial rows come from SerialCodeDataList.
		/// </summary>
		Present,
		Yell,
		Serial,
	}

	/// <summary>
	/// UI parts for one tab, toggled by SwitchTabButton; Initialize shows the badge when that tab
	/// has any entries.
	/// </summary>
	[System.Serializable]
	public class SwitchTabButtonData{
		public UISprite BackgroundSprite;
		public UISprite ArrowIconSprite;
		public BoxCollider2D ButtonCollider;
		public GameObject BadgeIconObj;
	}

	[SerializeField]
	private DRUIMoveSceneStart RefSlideFadeUIData;
	[SerializeField]
	private DRSceneChange RefSceneChange;
	[SerializeField]
	private GameObject RefAllRecieveButton;

	/// 画面をプレゼントが無い時専用のナビゲーション
	[SerializeField]
	private Transform RefNoPresentNaviTransform;
	[SerializeField]
	private UILabel RefNoPresentNaviMessageLabel;
	[SerializeField]
	private GameObject RefNaviObj;

	[SerializeField]
	private DRScrollListData RefScrollListData;
	[SerializeField]
	private SwitchTabButtonData RefPresentTabData;
	[SerializeField]
	private SwitchTabButtonData RefYellTabData;
	[SerializeField]
	private SwitchTabButtonData RefSerialTabData;

	/// シリアルコードなどの所持数を表示するUI　0の場合は非表示
	[SerializeField]
	private DRPresentBoxListItemCount RefPresentItemCount;
	[SerializeField]
	private DRPresentBoxListItemCount RefYellItemCount;

	[SerializeField]
	private DRSimpleTween RefPresentListScrollTween;
	/// スクロールバーが少し動くようにするTween

	/// プレゼントのパーツをリストに出し入れするときに使うターン制御クラスのリスト
	[SerializeField]
	private List<DRPresentItemData> RefPresentItemDataElementList = new List<DRPresentItemData>();

	/// 受取可能なプレゼントのリスト
	private List<DRData.DRDataPresent> PresentItemDataList = new List<DRData.DRDataPresent>();

	/// 表示するアクティブなSerialCodeのリスト
	private List<DRData.DRSerialCode> SerialCodeDataList = new List<DRData.DRSerialCode>();

	/// <summary>
	/// Row count for the current tab: the filtered present count for Present or Yell, the serial
	/// code count for Serial. Zero shows the empty-list navigation and grays out all-receive.
	/// </summary>
	private int PresentItemListCount = 0;
	/// 上のリストのCount

	private int PresentAndYellOffset = 145;
	/// プレゼントのリストのオフセット
	private int SerialOffset = 185;
	/// シリアルのリストのオフセット

	private int JustFitPresentAndYellElementCount = 3;
	/// <summary>
	/// Present and yell rows are 145 units apart and 3 of them fill the view; serial rows are 185
	/// apart and 2 fill it. InitializeListData copies the pair for the current tab into the scroll
	/// list.
	/// </summary>
	private int JustFitSerialElementCount = 2;
	///ジャストフィットの要素数

	private bool IsListOnlySlideMove = false;
	/// スライドインせずにスライドのみをするか
	private ListTypeID NowListType = ListTypeID.Present;
	/// プレゼントか叫びかシリアルコード
	public bool IsStartGetPresent { get; set; }
	/// プレゼント受け取り処理を開始させるかどうかのフラグ

	private DRCommonPopUpMessageBox.Settings AllRecievePopUpSetting;

	/// <summary>
	/// Saved by SaveScrollBarPosition and applied by SetScrollBar after a rebuild; scene end and
	/// every tab switch set it back to 0, so a new tab starts at the top.
	/// </summary>
	private float _scrollValue = 0f;
	///プレゼント数が多いときに設定されているスクロールバー位置を保存する変数

	private void OnEnable()
	{
		// Drag notifications are registered only while the component is enabled and are removed
		// again in OnDisable.
		RefScrollListData.AddDragNotification();
	}
	
	private void OnDisable()
	{
		RefScrollListData.RemoveDragNotification();
	}

	// ■シーン開始時の処理■
	private void OnStartScene()
	{
		// Coming back from the yell notice scene, Back goes to the quest's return scene, or to the
		// quest category scene when that name is null or empty; otherwise Back returns to the
		// previous scene.
		if(DRTemporaryGameData.DRSceneNameHistory.PrevSceneName == "YellReceivingNoticeScene")
		{
			RefSceneChange.NextSceneName = !string.IsNullOrEmpty(DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName) ?
				DRTemporaryGameData.DRQuestSelectData.QuestFinishBackSceneName : "MainQuestCategoryScene";
		}
		else
		{
			RefSceneChange.NextSceneName = DRTemporaryGameData.DRSceneNameHistory.PrevSceneName;
		}

		// Scene start uses the full move-in rather than the slide-only path.
		IsListOnlySlideMove = false;

		// Opens on the Yell tab when the network yell count is positive; zero or less opens
		// Present.
		if(DRTemporaryGameData.Network.YellCount <= 0)
		{
			SelectPresentList();
		}
		else
		{
			SelectYellList();
		}

		// Both counters are initialised with 50 before Initialize sets their counts.
		RefPresentItemCount.Init(50);
		RefYellItemCount.Init(50);

		this.Initialize();
	}

	// ■シーン終了時の処理■
	private void OnFinishScene()
	{
		ResetScrollBarPosition();
	}

	// ■プレゼントボタン押した時の処理■
	public void OnPresentButtonClick()
	{
		// Sets the tab type, drops the saved scroll position, and names ReCreatePresentList as the
		// method for the slide helper to call.
		SelectPresentList();
		ResetScrollBarPosition();
		RefSlideFadeUIData.EndTempMoveUIDataMove(gameObject, "ReCreatePresentList");
	}

	// ■叫びボタン押した時の処理■
	public void OnYellButtonClick()
	{
		SelectYellList();
		ResetScrollBarPosition();
		RefSlideFadeUIData.EndTempMoveUIDataMove(gameObject, "ReCreatePresentList");
	}

	// ■シリアルボタン押した時の処理■
	public void OnSerialButtonClick()
	{
		SelectSerialList();
		ResetScrollBarPosition();
		RefSlideFadeUIData.EndTempMoveUIDataMove(gameObject, "ReCreatePresentList");
	}

	// ■戻るボタン押した時の処理■
	public void OnBackButtonClick()
	{
		// The destination depends on the equipment selection list type; any other value leaves the
		// scene unchanged.
		switch (DREquipmentSelectUIUtility.ListType)
		{
			case DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment:
				DRCommonUIUtility.ChangeScene("AttachEquipScene", RefSlideFadeUIData);
				break;
			case DREquipmentSelectUIUtility.ListTypeID.EquipmentSale:
			case DREquipmentSelectUIUtility.ListTypeID.PossessionEquipment:
				DRCommonUIUtility.ChangeScene("FormationTopScene", RefSlideFadeUIData);
				break;
		}
	}

	// ■リストを再生成させる■
	public void ReCreatePresentList()
	{
		// Setting this before Initialize makes InitializeListData call StartTempMoveUIDataMove
		// instead of StartMoveUI; InitializeListData clears it afterwards.
		IsListOnlySlideMove = true;
		this.Initialize();
	}

	// ■スクロールバー位置を保存■
	public void SaveScrollBarPosition()
	{
		_scrollValue = RefScrollListData.ListScrollBar.value;
	}

	// ■保存された位置にスクロールバーを設定する■
	private void ResetScrollBarPosition()
	{
		// Only clears the saved value to 0, so the next SetScrollBar puts the bar at the top.
		_scrollValue = 0f;
	}

	// ■全受け取りボタン押した時の処理■
	public void OnAllRecieveButtonClick()
	{
		// Refers to the displayed, already sorted list rather than a copy.
		List<DRData.DRDataPresent> GiftBoxList = PresentItemDataList;

		int unitCnt = 0;
		int equipmentCnt = 0;
		// True when owned units already reach the cap. equipmentOwned compares the count from
		// GetEquipedUnitCount(OFF) with the equipment cap, and is false when that cap is null.
		bool unitOwned = DRData.DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Count >= DRData.DRDataManager.Instance.UnitManager.UnitCountMyMax;
		bool equipmentOwned;
		int? maxCount = DRData.DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax;

		if (maxCount != null)
		{
			equipmentOwned = DRData.DRDataManager.Instance.EquipmentManager.GetEquipedUnitCount(DRData.EEquipmentState.OFF) >= maxCount.Value;
		}
		else
		{
			equipmentOwned = false;
		}

		// Only the first 10 gifts are counted, matching the 10-item cap in
		// OnCommunicationGetPresent; e.g. 12 unit gifts of amount 1 give unitCnt 10.
		for (int i = 0; i < GiftBoxList.Count; i++)
		{
			if (i >= 10)
			{
				break;
			}
			else
			{
				if (GiftBoxList[i].Reward.Type == DRData.ERewardType.Unit)
				{
					unitCnt += GiftBoxList[i].Reward.Amount;
				}
				if (GiftBoxList[i].Reward.Type == DRData.ERewardType.Equipment)
				{
					equipmentCnt += GiftBoxList[i].Reward.Amount ;
				}
			}
		}

		// The capacity check is skipped on the Yell tab, so yell gifts go straight to receiving.
		if (NowListType != ListTypeID.Yell)
		{
			// When either check reports an overflow, the message depends on which cap is already
			// reached: both, units only, equipment only, or the general warning when neither is.
			if(DRCommonUIUtility.CheckGetUnitNumOver(unitCnt) || DRCommonUIUtility.CheckGetEquipmentNumOver(equipmentCnt))
			{
				string message = string.Empty;
				if (unitOwned && equipmentOwned)
				{
					message = Localization.Get("GiftBox_Already_UnitAndEquipmentOver_AllRecieve");
				}
				else if (unitOwned)
				{
					message = Localization.Get("GiftBox_Already_UnitOver_AllRecieve");
				}
				else if (equipmentOwned)
				{
					message = Localization.Get("GiftBox_Already_EquipmentOver_AllRecieve");
				}
				else
				{
					message = Localization.Get("GiftBox_AlertMessage");
				}

				// Receiving continues on close only if Yes set IsStartGetPresent; CreateAlertPopUp
				// clears the flag, so No or the back key leaves it false.
				DRCommonPopUpUIBase.OnCloseDelegateType d = () =>
				{
					if(IsStartGetPresent)
					{
						OnCommunicationGetPresent();
					}
				};

				CreateAlertPopUp(message, d);
				return;
			}
		}
		OnCommunicationGetPresent();
	}

	/// <summary>
	/// Shows a Yes/No system popup. The flag is cleared first, the click handler sets it only for
	/// Button1 (Yes) and closes the popup for either button, and closeDelegate runs on close, so it
	/// can read the flag.
	/// </summary>
	public void CreateAlertPopUp(string message, DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate)
	{
		IsStartGetPresent = false;
		DRCommonPopUpMessageBox.Settings PopupSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

		DRCommonPopUpFrameBase.OnClickDelegateType d = delegate(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
		{
			if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
			{
				IsStartGetPresent = true;
			}
			DRPopUpUtility.Close(PopupSettings);
		};
		
		PopupSettings.Location = new Vector2(0, 0);
		PopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		PopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
		PopupSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
		PopupSettings.Button1Text = Localization.Get("Common_Yes");
		PopupSettings.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
		PopupSettings.Button2Text = Localization.Get("Common_No");
		// The back key acts as No.
		PopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
		PopupSettings.Message = message;
		PopupSettings.MessageSize = 24;
		PopupSettings.OnClickDelegate = d;
		PopupSettings.OnCloseDelegate = closeDelegate;
		DRPopUpUtility.Add(PopupSettings);
	}

	// ■受け取りポップアップが閉じたときのイベント通知■
	public void OnRecievePopUpClose()
	{
		// Rebuilds the list through the slide-only path once the result popup closes.
		this.ReCreatePresentList();
	}

	// ■リストタイプを返す■
	public ListTypeID GetNowListTypeID()
	{
		return NowListType;
	}

	// ■初期化を行う処理■
	private void Initialize()
	{
		// プレゼントボックスリストを取得。
		List<DRData.DRDataPresent> presentList = new List<DRData.DRDataPresent>(DRData.DRDataManager.Instance.EconomyManager.PresentBox.Values);
		

		// The whole present box is copied and then filtered per tab; serial codes are copied from
		// the active list.
		SerialCodeDataList = new List<DRData.DRSerialCode>(DRData.DRDataManager.Instance.EconomyManager.ActiveSerialCodeList);

		switch (NowListType)
		{
			case ListTypeID.Present:
				// Present keeps every reward that is not a yell item, and Yell keeps only item
				// rewards whose item type is Yell. Serial leaves PresentItemDataList as it was.
				PresentItemDataList = presentList.FindAll(delegate(DRData.DRDataPresent item)
				{
					return (item.Reward.Type != DRData.ERewardType.Item || (item.Reward as DRData.DRRewardItem).Item.Type != DRData.EItemType.Yell);
				});
				break;
			case ListTypeID.Yell:
				PresentItemDataList = presentList.FindAll(delegate(DRData.DRDataPresent item)
				{
					return (item.Reward.Type == DRData.ERewardType.Item && (item.Reward as DRData.DRRewardItem).Item.Type == DRData.EItemType.Yell);
				});
				break;
		}

		if (NowListType == ListTypeID.Present || NowListType == ListTypeID.Yell)
		{
			// 受取可能の下部の委譲で入手日時の新しからプレゼントの並びを変える
			PresentItemDataList.Sort(delegate(DRData.DRDataPresent gift1, DRData.DRDataPresent gift2)
			{
				// Newest TimeReceived first; equal times fall back to the higher ID first, e.g.
				// IDs 5 and 9 at the same time sort as 9, 5.
				int sort = System.DateTime.Compare(gift2.TimeReceived, gift1.TimeReceived);
				return sort == 0 ? gift2.ID.CompareTo(gift1.ID) : sort;
			});

			PresentItemListCount = PresentItemDataList.Count;
		}
		else
		{
			PresentItemListCount = SerialCodeDataList.Count;
		}

		// 取得済み＆受取可能なデータ数
		int presentCount = presentList.FindAll(delegate(DRData.DRDataPresent item)
		{
			return (item.Reward.Type != DRData.ERewardType.Item || (item.Reward as DRData.DRRewardItem).Item.Type != DRData.EItemType.Yell);
		}).Count;
		// Badge counts use the whole box with the same two filters, whichever tab is shown.
		int yellCount = presentList.FindAll(delegate(DRData.DRDataPresent item)
		{
			return (item.Reward.Type == DRData.ERewardType.Item && (item.Reward as DRData.DRRewardItem).Item.Type == DRData.EItemType.Yell);
		}).Count;

		int serialCount = SerialCodeDataList.Count;

		// バッチ表示
		RefPresentTabData.BadgeIconObj.SetActive(presentCount > 0);
		RefYellTabData.BadgeIconObj.SetActive(yellCount > 0);
		RefSerialTabData.BadgeIconObj.SetActive(serialCount > 0);

		// 全受け取りボタンのグレーアウト処理
		bool gray = PresentItemListCount <= 0 || NowListType == ListTypeID.Serial;
		// All-receive is grayed out when the tab is empty or on Serial; the second argument is its
		// inverse.
		DRCommonUIUtility.ChangeButtonGrayOut (gray, !gray, RefAllRecieveButton);

		this.InitializeListData();

		// Scroll bar, panel clip offset and scroll view position are reset after the rows are laid
		// out; SetScrollBar may then restore the saved value.
		RefScrollListData.ListScrollBar.value = 0f;
		RefScrollListData.ListScrollView.panel.clipOffset = Vector2.zero;
		RefScrollListData.ListScrollView.transform.localPosition = Vector3.zero;

		// 所有リストのナンバーを更新する
		RefPresentItemCount.SetCount(DRTemporaryGameData.Network.PresentTotalCount);

		// 叫びの所有リストの設定
		RefYellItemCount.SetCount(DRTemporaryGameData.Network.YellTotalCount);

		SetScrollBar();
	}

	// ■スクロールバー関連の設定■
	private void SetScrollBar()
	{
		// Nothing is restored while the bar is hidden, which InitializeListData does for empty
		// lists.
		if (!RefScrollListData.ListScrollView.verticalScrollBar.gameObject.activeSelf) {
			return;
		}
		RefScrollListData.ListScrollView.UpdateScrollbars();
		// With a PresentTotalCount under 4 the bar stays at 0; this uses the network total, not
		// the current tab's count.
		if(DRTemporaryGameData.Network.PresentTotalCount < 4){
			return;
		}

		RefScrollListData.ListScrollBar.value = _scrollValue;
		const float _delay = 0.3f;
		// MoveScrollBar is called by name after 0.3 seconds.
		this.Invoke("MoveScrollBar", _delay);
	}

	// ■スクロールバーを少し動かす■
	private void MoveScrollBar()
	{
		const float MOVE_SCROLL_BAR_POSITION = 0.0001f;
		const float MOVE_SCROLL_BAR_TIME = 0.1f;
		float currentPosition = RefScrollListData.ListScrollBar.value;
		// Nudges the bar by 0.0001 over 0.1 seconds, downward when it is at or above 0.9; e.g.
		// 0.95 tweens to 0.9499 and 0.2 tweens to 0.2001.
		float movePosition = (currentPosition >= 0.9f ? -MOVE_SCROLL_BAR_POSITION : MOVE_SCROLL_BAR_POSITION);
		float destPosition = currentPosition + movePosition;
		RefPresentListScrollTween.StopTween();
		RefPresentListScrollTween.StartTween(currentPosition, destPosition, MOVE_SCROLL_BAR_TIME, OnUpdateTween);
	}
	
	// ■スクロール位置の反映■
	private void OnUpdateTween(float value)
	{
		RefScrollListData.ListScrollBar.value = value;
	}

	// ■リストのデータを初期化する■
	private void InitializeListData()
	{
		// アニメーションをリセットする
		RefSlideFadeUIData.InitializeMoveUI();

		// The empty-list navigation is parked off-screen at x 800 before each rebuild and slides
		// in to 0 only when the list is empty.
		RefNoPresentNaviTransform.localPosition = new Vector3(800, 0, 0);

		// プレゼントか叫びかシリアルコードでタブごとに表示の管理
		switch (NowListType)
		{
			case ListTypeID.Present:
				RefNoPresentNaviMessageLabel.text = Localization.Get("GiftBox_Zero_Recieve");
				RefScrollListData.WrapContent.itemSize = PresentAndYellOffset;
				RefScrollListData.FitElementNum = JustFitPresentAndYellElementCount;
				break;
			case ListTypeID.Yell:
				RefNoPresentNaviMessageLabel.text = Localization.Get("GiftBox_Zero_Recieve_Yell");
				RefScrollListData.WrapContent.itemSize = PresentAndYellOffset;
				RefScrollListData.FitElementNum = JustFitPresentAndYellElementCount;
				break;
			case ListTypeID.Serial:
				RefNoPresentNaviMessageLabel.text = Localization.Get("GiftBox_Zero_Recieve_Serial");
				RefScrollListData.WrapContent.itemSize = SerialOffset;
				RefScrollListData.FitElementNum = JustFitSerialElementCount;
				break;
		}

		bool active = PresentItemListCount <= 0;

		if(active)
		{
			RefSlideFadeUIData.AddMoveUI(RefNoPresentNaviTransform.gameObject, false, new Vector3(800, 0, 0), new Vector3(0, 0, 0), RefNoPresentNaviTransform.gameObject, string.Empty, RefNoPresentNaviTransform);
		}

		RefNaviObj.SetActive(active);

		// ++ 不要な物はOFF
		float posY = 0;
		for (int i = 0; i < RefPresentItemDataElementList.Count; i++)
		{
			// Each pooled row sits itemSize lower than the one before and is shown only while its
			// index is below PresentItemListCount. E.g. with 2 presents and 4 pool rows, rows 0
			// and 1 show at y 0 and -145.
			bool isRowShown = (i <= PresentItemListCount -1);

			RefPresentItemDataElementList[i].gameObject.transform.localPosition = new Vector3(0, posY, 0);
			RefPresentItemDataElementList[i].gameObject.SetActive(isRowShown);

			if(isRowShown)
			{
				Transform refTweenParentTransform = RefPresentItemDataElementList[i].RefTweenParentTransform;
				Vector3 fromPosition = new Vector3(800, refTweenParentTransform.localPosition.y, 0);
				Vector3 toPosition = new Vector3(0, refTweenParentTransform.localPosition.y, 0);
				// Shown rows slide from x 800 to 0 and keep their tween parent's y;
				// OnFinishSlideInMove is named as the finish callback.
				RefSlideFadeUIData.AddMoveUI(RefPresentItemDataElementList[i].RefTweenParentTransform.gameObject, false, fromPosition, toPosition, RefPresentItemDataElementList[i].gameObject, "OnFinishSlideInMove", RefPresentItemDataElementList[i].transform);
			}
			posY -= RefScrollListData.WrapContent.itemSize;
		}

		// リストのスクロールバーの設定を行う
		RefScrollListData.ListScrollView.verticalScrollBar.gameObject.SetActive(PresentItemListCount > 0);
		RefScrollListData.DammyElementWidget.height = 1;

		// The scroll list is refreshed only when there are rows; OnPresentItemElementVisible fills
		// each visible element.
		if (!active)
		{
			// リストの更新
			RefScrollListData.RefreshList(DRScrollListData.ListType.Vertical, PresentItemListCount, OnPresentItemElementVisible, true, false);
		}

		RefSlideFadeUIData.SortingAdditionalUIDataHeight();

		// A first open plays the full move-in, while tab switches and popup closes take the
		// slide-only path. The flag is then cleared, so the next Initialize defaults to the full
		// move.
		if (!IsListOnlySlideMove)
		{
			RefSlideFadeUIData.StartMoveUI();
		}
		else
		{
			RefSlideFadeUIData.StartTempMoveUIDataMove(string.Empty);
		}
		
		IsListOnlySlideMove = false;
	}

	// ■プレゼントボックスリストを選択■
	private void SelectPresentList()
	{
		NowListType = ListTypeID.Present;
		SwitchTabButton(RefPresentTabData, true);
		SwitchTabButton(RefYellTabData, false);
		SwitchTabButton(RefSerialTabData, false);
	}

	// ■叫びの受け取りリストを選択■
	private void SelectYellList()
	{
		NowListType = ListTypeID.Yell;
		SwitchTabButton(RefPresentTabData, false);
		SwitchTabButton(RefYellTabData, true);
		SwitchTabButton(RefSerialTabData, false);
	}

	// ■シリアルリストを選択■
	private void SelectSerialList()
	{
		NowListType = ListTypeID.Serial;
		SwitchTabButton(RefPresentTabData, false);
		SwitchTabButton(RefYellTabData, false);
		SwitchTabButton(RefSerialTabData, true);
	}

	// ■タブボタンの切り替え■
	private void SwitchTabButton(SwitchTabButtonData tabData, bool isEnable)
	{
		// The selected tab shows its arrow and selected sprite and loses its collider, so it can't
		// be clicked while selected.
		tabData.ArrowIconSprite.gameObject.SetActive(isEnable);
		tabData.BackgroundSprite.spriteName = isEnable ? "Shop_LimitButton_Select" : "Shop_LimitButton";
		tabData.ButtonCollider.enabled = !(isEnable);
	}

	// ■プレゼントボックスのリスト処理■
	private void OnPresentItemElementVisible(GameObject elementObject, int wrapIndex, int realIndex)
	{
		// Negative indexes become their absolute value; an index past the end of the current data
		// leaves the element unchanged.
		realIndex = Mathf.Abs(realIndex);

		// プレゼントボックスのデータ設定
		DRPresentItemData item = elementObject.GetComponent<DRPresentItemData>();
		if (item == null)
		{
			return;
		}

		switch (NowListType)
		{
			case ListTypeID.Present:
			case ListTypeID.Yell:
				if (realIndex > PresentItemDataList.Count - 1)
				{
					return;
				}
				item.SetPresentItemData(PresentItemDataList[realIndex], this);
				break;
			case ListTypeID.Serial:
				if (realIndex > SerialCodeDataList.Count - 1)
				{
					return;
				}
				item.SetSerialData(SerialCodeDataList[realIndex], this);
				break;
		}

		RefSlideFadeUIData.RefreshAdditionalUIDataPosition(elementObject);
	}

	// ■受け取りの通信開始■
	private void OnCommunicationGetPresent()
	{
		List<long> idList = new List<long>();
		const int MAX_ID_LENGTH = 50;
		// This limit allows up to 50 IDs, but the loop also stops at 10, so one request sends at
		// most 10 presents.
		int rewardsCountLimit = (MAX_ID_LENGTH < PresentItemDataList.Count ? MAX_ID_LENGTH : PresentItemDataList.Count);

		int sumStamina = 0;
		int playerStamina = 0;
		bool isTrueEnd = false;
		int addStamina = 0;

		for (int i = 0; i < rewardsCountLimit; i++)
		{
			if (i >= 10)
			{
				break;
			}

			// On Yell each gift adds ReceiverStaminaRecoveryValue times its amount. The loop stops
			// before a gift when stamina was already at or over max and would exceed it. E.g.
			// stamina 95, max 100, value 10: gift one is sent, gift two stops the loop.
			if(NowListType == ListTypeID.Yell)
			{
				bool maxOver = DRData.DRDataManager.Instance.UserManager.Player.Stamina + addStamina >= DRData.DRDataManager.Instance.UserManager.Player.StaminaMax;
				addStamina += DRData.DRDataManager.Instance.ParameterManager.YellParameters.ReceiverStaminaRecoveryValue * PresentItemDataList[i].Reward.Amount;
				sumStamina = DRData.DRDataManager.Instance.UserManager.Player.Stamina + addStamina;

				if (sumStamina > DRData.DRDataManager.Instance.UserManager.Player.StaminaMax && maxOver)
				{
					isTrueEnd = true;
					break;
				}
			}
			idList.Add(PresentItemDataList[i].ID);
		}

		// Shows a popup and sends nothing only when the first yell gift already meets the stop
		// condition; otherwise the collected IDs, possibly none, are sent.
		if(idList.Count <= 0 && isTrueEnd)
		{
			DRPopUpUtility.CreateAlertPopup( string.Empty , Localization.Get("GiftBox_Yell_Not_Receive_Message"), Localization.Get("Common_Close"), DRCommonPopUpFrameBase.EButtonStyle.Blue, DRCommonPopUpUIBase.EPriorityLevel.Game);
			return;
		}

		// The request controller is started first, then Init gives it the IDs and the OnSuccess
		// handler.
		DRPutUserPresentReceiveNetworkCtrl comm = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUserPresentsReceive) as DRPutUserPresentReceiveNetworkCtrl;

		// 通信設定からを初期化
		DRNetworkEvent<DRPutUserPresentReceiveNetworkCtrl.Result> evt = new DRNetworkEvent<DRPutUserPresentReceiveNetworkCtrl.Result>();
		evt.OnSuccess = new DRNetworkEvent<DRPutUserPresentReceiveNetworkCtrl.Result>.SuccessEvent(OnSuccess);

		comm.Init(idList, evt);
	}

	// ■通信が成功したときにコールされるメソッド■
	private void OnSuccess(DRPutUserPresentReceiveNetworkCtrl.Result result)
	{
		string message = string.Empty;
		// Present reports the reward count, and Yell also totals the stamina from the returned
		// amounts; Serial leaves the message empty.
		if (result.Rewards.Count > 0)
		{
			switch (NowListType)
			{
				case ListTypeID.Present:
					message = string.Format(Localization.Get("GiftBox_AllRecieve_Message"), result.Rewards.Count.ToString());
					break;
				case ListTypeID.Yell:
					int sumStamina = 0;
					for (int i = 0; i < result.Rewards.Count; i++)
					{
						sumStamina += DRData.DRDataManager.Instance.ParameterManager.YellParameters.ReceiverStaminaRecoveryValue * result.Rewards[i].Amount;
					}
					message = string.Format(Localization.Get("GiftBox_Yell_AllRecieve_Message"), result.Rewards.Count.ToString(), sumStamina.ToString());
					break;
			}
			// If any returned reward is a ticket, the ticket check key is stored as 0.
			if (result.Rewards.Find(delegate(DRData.DRReward data)
				{
					return data.Type == DRData.ERewardType.Ticket;
				}) != null)
			{
				DRPlayerPrefs.SetInt(DRCommonUIUtility.TicketGetCheckSaveKey, 0);
			}
		}
		else
		{
			message = Localization.Get("GiftBox_Zero_Recieve");
		}

		AllRecievePopUpSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		AllRecievePopUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
		
		AllRecievePopUpSetting.Message = message;
		AllRecievePopUpSetting.Button1Text = Localization.Get("GiftBox_RecievePopUp_Btn");
		AllRecievePopUpSetting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
		AllRecievePopUpSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		AllRecievePopUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		// Closing this popup calls OnRecievePopUpClose, which rebuilds the list.
		AllRecievePopUpSetting.OnCloseDelegate = OnRecievePopUpClose;
		
		DRPopUpUtility.Add(AllRecievePopUpSetting);

		// ホームボタンと共通ボタンのバッチ表示を再更新する
		DRSharedUIUtility.ChangeHomeBadge();
		DRSharedUIUtility.ChangeGachaBadge();
	}
}
