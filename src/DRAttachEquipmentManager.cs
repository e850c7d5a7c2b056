/*
 * Drives the equip screen for one unit: it shows the unit's stats, the equipment it already wears
 * and a chosen replacement, and lets the player attach, detach or discard through confirmation
 * popups. OnStartScene fills everything from DRTemporaryGameData, and the attach and detach costs
 * are recomputed whenever the shown equipment changes. Each button handler first stores
 * EquipCommunicationType, because the shared popup click and close callbacks branch on it. A Yes
 * click sends the PutUnitsEquipment request, a success callback stores the returned unit and
 * closes the popup, and the close callback then redraws the screen and starts the attach or detach
 * effect. Update tints unaffordable costs and times a long press on the unit button.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 装備管理クラス
/// </summary>
public class DRAttachEquipmentManager : MonoBehaviour
{
	/// <summary>
	/// ユニットの必要データ
	/// </summary>
	[System.Serializable]
	public class UnitParameterData
	{
		/// <summary>
		/// レベル
		/// </summary>
		public UILabel LevelLabel;

		/// <summary>
		/// HP
		/// </summary>
		public UILabel HpValueLabel;

		/// <summary>
		/// 攻撃
		/// </summary>
		public UILabel AttackValueLabel;

		/// <summary>
		/// 回復
		/// </summary>
		public UILabel RecoveryValueLabel;

		/// <summary>
		/// コスト
		/// </summary>
		public UILabel CostValueLabel;

		/// <summary>
		/// 限界突破
		/// </summary>
		public UISprite LimitBreakSprite;

		/// <summary>
		/// LVMAX突破
		/// </summary>
		public UISprite OverMaxLevelSprite;

		/// <summary>
		/// ユニットの顔
		/// </summary>
		public UITexture UnitIconTexture;

	}

	/// <summary>
	/// ボタンの必要データ
	/// </summary>
	[System.Serializable]
	public class ButtonData
	{
		/// <summary>
		/// ボタン
		/// </summary>
		public UIButton Button;

		/// <summary>
		/// ラベル
		/// </summary>
		public UILabel ButtonLabel;
	}

	/// <summary>
	/// 装備通信種別
	/// </summary>
	public enum EquipCommunicationTypeID
	{
		/// <summary>
		///　装備装着
		/// </summary>
		AttachEquipment,

		/// <summary>
		///　装備破棄
		/// </summary>
		DiscardEquipment,

		/// <summary>
		///　装備はずす
		/// </summary>
		DetachEquipment
	}

	// シーン切り替えタイプ
	public DRUIMoveSceneStart RefSlideFadeUIData;

	// アタッチ時演出管理
	public DRAttachEquipmentEffectManager RefAttachEquipmentEffectManager;
	
	// デタッチ時演出管理
	public DRDetachEquipmentEffectManager RefDetachEquipmentEffectManager;

	// 選択したユニットのパラメータ
	public UnitParameterData RefSelectedUnitParameterData;

	// アタッチ済みの装備データ
	public DREquipmentWindowData RefAttachedEquipmentData;

	// 選択した装備データ
	public DREquipmentWindowData RefSelectEquipmentData;

	// 装備必要金額
	public UILabel RefAttachEquipNeedMoneyLabel;
	/// <summary>
	/// Cost of only removing the current equipment; it is coloured the same way as the attach cost
	/// label when gold is short.
	/// </summary>
	public UILabel RefDetachEquipNeedMoneyLabel;

	// 装備ボタンデータ
	public ButtonData RefEquipButtonData;

	// 外すボタンデータ
	public ButtonData RefDetachEquipmentButtonData;

	// 廃棄ボタンデータ
	public ButtonData RefDiscardEquipmentButtonData;

	// ユニット情報へ飛べるかの待機フラグ
	bool IsWaitStartButtonPress = false;

	// ユニット情報に飛ぶ為の加算変数
	float WaitCounter = 0.0f;

	// 選択したユニットデータ
	DRData.DRDataPlayerUnitInstance SelectedUnitData;

	// 選択した装備データ
	DRData.DRDataUserEquipment SelectedEquipmentData;

	// 装備する際の金額
	int NeedMoneyValue = 0;

	// 装備する為の金額が足りない
	bool IsShortageGold = false;

	// 外す際の金額
	int DetachNeedMoneyValue = 0;

	// 外すのが足りない
	bool IsShortageGoldDetach = false;

	// 装備するやりとり設定
	DRCommonPopUpMessageBox.Settings EquipConfirmationSetting;

	// ボタン種別
	DRPopUpUtility.ButtonClickType ButtonClickType;

	// 装備通信種別
	EquipCommunicationTypeID EquipCommunicationType;

	// Update is called once per frame
	void Update ()
	{
		//SelectUnitButtonキープ判定
		SelectUnitButtonKeepPress();

		//金額が足りない間中央に表示している値の色を変える
		if (IsShortageGold)
		{
			// While gold is short, this overwrites the red set in SettingNeedMoney on every frame
			// with the shared tween colour from DRGlobalCalculateManager, so the cost follows that
			// colour animation.
			RefAttachEquipNeedMoneyLabel.color = DRGlobalCalculateManager.Inst.RefInsufficientMoneySyncTweenColor.value;
		}

		// Checked apart from the attach flag, since detaching costs only the current equipment's
		// DetachCost and can be affordable when attaching is not.
		if (IsShortageGoldDetach)
		{
			RefDetachEquipNeedMoneyLabel.color = DRGlobalCalculateManager.Inst.RefInsufficientMoneySyncTweenColor.value;
		}
	}

	/// <summary>
	/// シーン開始時に呼ばれる
	/// </summary>
	void OnStartScene()
	{
		// Clears any long press left from before the scene started, so SelectUnitButtonKeepPress
		// cannot jump to the unit detail screen on its own.
		IsWaitStartButtonPress = false;
		WaitCounter = 0.0f;

		//ユニットが見つからない時は編成トップへ戻す
		if (DRData.DRDataManager.Instance.UnitManager.GetPlayerUnitOwned(DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData.ID) == null)
		{
			//先頭シーンへ
			DRCommonUIUtility.ChangeScene("FormationTopScene", null, true, true);
			// Returning here skips every Setting call, which would otherwise read a unit the
			// player no longer owns.
			return;
		}

		// Must run first: it sets SelectedUnitData, which the following Setting calls dereference.
		SettingSelectedUnitData();
		SettingAttachedEquipmentData();
		// Re-reads the chosen equipment and loads it into RefSelectEquipmentData; it must come
		// before SettingButtonData, which enables the equip button from SelectedEquipmentData.
		SettingSelectEquipmentData();

		SettingButtonData();

		// SettingAttachedEquipmentData already priced the costs, but before RefSelectEquipmentData
		// held the current selection; this second call prices the attach cost from the selection
		// just loaded.
		SettingNeedMoney();

		// リストのスクロール位置をリセット
		DRTemporaryGameData.FormationEquipmentData.ResetPreviousScrollData();

	}

	/// <summary>
	/// シーン終了時に呼ばれる
	/// </summary>
	void OnFinishScene()
	{
		// 必要金額
		NeedMoneyValue = 0;
		// Only the amounts are cleared here; the shortage flags keep their values until the next
		// SettingNeedMoney.
		DetachNeedMoneyValue = 0;
	}

	#region << ユニット選択ボタン >>

	/// <summary>
	/// 選択したユニットボタンがクリックされた時
	/// </summary>
	public void OnSelectedUnitClick()
	{
		// A completed click cancels the pending long press, so the same touch cannot also open the
		// unit detail screen.
		IsWaitStartButtonPress = false;
		WaitCounter = 0.0f;

		// Going back to unit selection happens only while an equipment is chosen; with none chosen
		// the click only cancels the long press.
		if (DRTemporaryGameData.FormationEquipmentData.SelectEquipmentData != null)
		{
			// ユニット選択用ユニット一覧生成
			DRFormationDataListUIUtility.SetUpUnitSelectUI(
				DRFormationDataListUIUtility.ListTypeID.Unit,
				DRFormationDataListUIUtility.UITypeID.BaseUnitSelect,
				DRFormationDataListUIUtility.SelectTypeID.AttachEquipmentBase,
				"AttachEquipScene",
				"Formation_UnitSelect_Equipment_Unit");
	
			// 選択したユニットボタンを押したのでシーン移動
			DRCommonUIUtility.ChangeScene("UnitSelectScene", RefSlideFadeUIData);
		}
	}

	/// <summary>
	/// 選択したユニットボタンが押された開始時
	/// </summary>
	public void OnSelectedUnitPress()
	{
		// Starts the hold timer that Update advances through SelectUnitButtonKeepPress; a click or
		// the timeout clears it again.
		IsWaitStartButtonPress = true;
		WaitCounter = 0.0f;

		// ボタン音
		SysGame.Sound.PlaySE("SE_Cmn_Button_Unit");
	}

	#endregion

	#region << 装着ボタン >>

	/// <summary>
	/// 装着ボタンがクリックされた時
	/// </summary>
	public void OnEquipButtonClick()
	{
		// Set before any early return, because OnEquipConfirmationPopUpClick and
		// OnEquipConfirmationPopUpClose pick their branch from this value.
		EquipCommunicationType = EquipCommunicationTypeID.AttachEquipment;

		// 所持金額が足りない時
		if (IsShortageGold)
		{
			string messageStr = Localization.Get("Formation_Equipment_InsufficientGoldPopUp_Message");
			string cautionStr = Localization.Get("Common_Close");

			// A plain alert with no click or close delegates, so no request is sent and the screen
			// is not redrawn.
			DRPopUpUtility.CreateAlertPopup(string.Empty, messageStr, cautionStr, DRCommonPopUpFrameBase.EButtonStyle.Blue, DRCommonPopUpUIBase.EPriorityLevel.Normal);
			return;
		}

		// 編成パーティのコスト数
		if (CheckPartyCostOver())
		{
			// Shown when CheckPartyCostOver finds a party that would exceed PartyCostMax; with no
			// delegates set, closing it sends nothing.
			DRCommonPopUpMessageBox.Settings setting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

			// タイトル
			setting.Title = Localization.Get("Formation_Equipment_PartyCostOverPopUp_Title");

			// メッセージ
			setting.Message = Localization.Get("Formation_Equipment_PartyCostOverPopUp_Message");
			setting.MessageSize = 23;

			// ボタン
			setting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
			setting.Button1Text = Localization.Get("Common_Close");
			setting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;

			// システム戻るボタンを許す
			setting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;

			// ポップアップボックスが生成したものを登録する
			DRPopUpUtility.Add(setting);

			return;
		}

		// メッセージ作成
		string messageText = SelectedUnitData.UserEquipment != null ? Localization.Get("Formation_Equipment_AlreadyEquip") : Localization.Get("Formation_Equipment_Equip_Alert");

		// ポップアップを生成する。同時にポップアップの設定を取得
		EquipConfirmationSetting = DRPopUpUtility.CreateTowButtonMessageBoxPopup(
			string.Empty,
			messageText,
			Localization.Get("Common_Yes"),
			Localization.Get("Common_No"),
			DRCommonPopUpUIBase.EBackKeyButtonType.Button2,
			priorityLevel: DRCommonPopUpUIBase.EPriorityLevel.Normal,
			clickDelegate: OnEquipConfirmationPopUpClick,
			closeDelegate: OnEquipConfirmationPopUpClose);

		// ポップアップボックスが生成したものを登録する
		DRPopUpUtility.Add(EquipConfirmationSetting);
	}

	#endregion

	#region << 外すボタン >>

	/// <summary>
	/// 外すボタンがクリックされた時
	/// </summary>
	public void OnDetachEquipmentButtonClick()
	{
		// Stored first for the shared popup callbacks, as in OnEquipButtonClick.
		EquipCommunicationType = EquipCommunicationTypeID.DetachEquipment;

		// 所持金額が足りない時
		if (IsShortageGoldDetach)
		{
			string messageStr = Localization.Get("Formation_Equipment_Detach_InsufficientGoldPopUp_Message");
			string cautionStr = Localization.Get("Common_Close");

			// Shown when DetachNeedMoneyValue exceeds the gold held; it returns before any
			// confirmation popup.
			DRPopUpUtility.CreateAlertPopup(string.Empty, messageStr, cautionStr, DRCommonPopUpFrameBase.EButtonStyle.Blue, DRCommonPopUpUIBase.EPriorityLevel.Normal);
			return;
		}


		// 装備数Maxに達しているか
		//装備の数がマックスなら廃棄画面に飛ばす
		if (DRData.DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax != null 
			&& DRData.DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax <= DRData.DRDataManager.Instance.EquipmentManager.GetEquipedUnitCount(DRData.EEquipmentState.OFF) )
		{
			// The count limit applies only when EquipmentCountMyMax is set and the count returned
			// for EEquipmentState.OFF has reached it; Yes then leads to
			// OnEquipSaleConfirmationPopUpClick and the sale list instead of a detach request.
			// Example: a limit of 100 with 100 counted takes this branch, while 99 counted shows
			// the normal detach confirmation.
			string messageText = Localization.Get("Formation_Equipment_Over");

			// ポップアップを生成する。同時にポップアップの設定を取得
			EquipConfirmationSetting = DRPopUpUtility.CreateTowButtonMessageBoxPopup(
				string.Empty,
				messageText,
				Localization.Get("Common_Yes"),
				Localization.Get("Common_No"),
				DRCommonPopUpUIBase.EBackKeyButtonType.Button2,
				priorityLevel: DRCommonPopUpUIBase.EPriorityLevel.Normal,
				clickDelegate: OnEquipSaleConfirmationPopUpClick,
				closeDelegate: OnEquipConfirmationPopUpClose);
		}
		else
		{
			// メッセージ作成
			string messageText = Localization.Get("Formation_Equipment_Detach");

			// ポップアップを生成する。同時にポップアップの設定を取得
			EquipConfirmationSetting = DRPopUpUtility.CreateTowButtonMessageBoxPopup(
				string.Empty,
				messageText,
				Localization.Get("Common_Yes"),
				Localization.Get("Common_No"),
				DRCommonPopUpUIBase.EBackKeyButtonType.Button2,
				priorityLevel: DRCommonPopUpUIBase.EPriorityLevel.Normal,
				clickDelegate: OnEquipConfirmationPopUpClick,
				closeDelegate: OnEquipConfirmationPopUpClose);
		}

		// ポップアップボックスが生成したものを登録する
		DRPopUpUtility.Add(EquipConfirmationSetting);
	}


	/// <summary>
	/// ユニット選択に飛ばす
	/// </summary>
	void GotoUnitSelectScene()
	{
		// ユニット選択用ユニット一覧生成
		DRFormationDataListUIUtility.SetUpUnitSelectUI(
			DRFormationDataListUIUtility.ListTypeID.Equipment,
			DRFormationDataListUIUtility.UITypeID.SaleUnitSelect,
			DRFormationDataListUIUtility.SelectTypeID.Sale,
			"AttachEquipScene",
			"Common_Sale");

		// ユニット選択シーンへ移動
		DRCommonUIUtility.ChangeScene("UnitSelectScene");
	}
	#endregion

	#region << 廃棄ボタン >>
	/// <summary>
	/// 廃棄ボタンがクリックされた時
	/// </summary>
	public void OnDiscardEquipmentButtonClick()
	{
		// Discarding checks neither gold nor the equipment count; its confirmation goes straight
		// to the shared handlers.
		EquipCommunicationType = EquipCommunicationTypeID.DiscardEquipment;

		string messageText = Localization.Get("Formation_Equipment_Discard");

		// ポップアップを生成する。同時にポップアップの設定を取得
		EquipConfirmationSetting = DRPopUpUtility.CreateTowButtonMessageBoxPopup(
			string.Empty,
			messageText,
			Localization.Get("Common_Yes"),
			Localization.Get("Common_No"),
			DRCommonPopUpUIBase.EBackKeyButtonType.Button2,
			priorityLevel: DRCommonPopUpUIBase.EPriorityLevel.Normal,
			clickDelegate: OnEquipConfirmationPopUpClick,
			closeDelegate: OnEquipConfirmationPopUpClose);

		// ポップアップボックスが生成したものを登録する
		DRPopUpUtility.Add(EquipConfirmationSetting);
	}
	#endregion

	#region << 装備データ >>

	/// <summary>
	/// 装備データをアップデートして再表示
	/// </summary>
	public void RefreshAttachedEquipmentData()
	{
		// Called by DRDetachEquipmentEffectManager.OnFinishedMove when the detach animation ends,
		// so the attached slot redraws with a tween and the costs are recomputed.
		SettingAttachedEquipmentData(true);
	}
	#endregion

	#region << 設定 >>
	/// <summary>
	/// 選択したユニットのデータ設定
	/// </summary>
	private void SettingSelectedUnitData()
	{
		// Reads the unit from temporary data on every call, so after a success callback has stored
		// the returned unit this redraw shows its new equipment and stats.
		SelectedUnitData = DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData;

		//---
		// Lv
		if (SelectedUnitData.Level >= SelectedUnitData.LevelMax)
		{
			
			// Lv MAX
			RefSelectedUnitParameterData.LevelLabel.text = Localization.Get("Common_Max_Level");
			// At or above LevelMax the label shows the max text in pale yellow instead of the
			// current level.
			RefSelectedUnitParameterData.LevelLabel.color = new Color(1.0f, 1.0f, 0.6f);
		}
		else
		{
			RefSelectedUnitParameterData.LevelLabel.text =string.Format(Localization.Get("Common_Now_Level"),SelectedUnitData.Level.ToString());
		}

		// HP
		RefSelectedUnitParameterData.HpValueLabel.text = SelectedUnitData.HPWithGrown.ToString();

		// 攻撃
		RefSelectedUnitParameterData.AttackValueLabel.text = SelectedUnitData.AttackWithGrown.ToString();

		// 回復
		RefSelectedUnitParameterData.RecoveryValueLabel.text = SelectedUnitData.RecoveryWithGrown.ToString();

		// コスト
		RefSelectedUnitParameterData.CostValueLabel.text = SelectedUnitData.Cost.ToString();

		//顔
		DRUtility.AsyncLoadAssetBundle( DRConstant.DetailedAssetBundleType.TexUnitFace, SelectedUnitData.PlayerUnitBase, RefSelectedUnitParameterData.UnitIconTexture );

		#region << 限界突破アイコン >>

		//---
		//限界突破
		bool isShowLimitBreak = false;
		int limitBreakCount = 0;

		// The limit break icon appears only when OverRank is above zero, and the same OverRank
		// becomes the icon count.
		isShowLimitBreak = (SelectedUnitData != null && SelectedUnitData.PlayerUnitBase.OverRank > 0) ? true : false;

		//突破
		limitBreakCount = SelectedUnitData != null ? SelectedUnitData.PlayerUnitBase.OverRank : 0;

		DRCommonUIUtility.LimitBreakIcon(RefSelectedUnitParameterData.LimitBreakSprite, null, isShowLimitBreak, limitBreakCount,10);

		#endregion

		#region LVMAX突破アイコン

		// LVMAX突破
		bool isShowOverMaxLevel = false;
		int overMaxLevelCount = 0;

		overMaxLevelCount = SelectedUnitData != null ? SelectedUnitData.OverMaxLevelCount : 0;

		// The over-max-level icon needs both a GrowthUpLimitId and a positive OverMaxLevelCount.
		isShowOverMaxLevel = (SelectedUnitData != null && SelectedUnitData.GrowthUpLimitId != null) ?
			(overMaxLevelCount > 0 ? true : false) : false;

		DRCommonUIUtility.LimitBreakIcon(RefSelectedUnitParameterData.OverMaxLevelSprite, null, isShowOverMaxLevel, overMaxLevelCount, 10);

		//アイコンの高さ補正
		float startHeight = RefSelectedUnitParameterData.LimitBreakSprite.transform.localPosition.y;
		// The over-max-level icon is placed 10 units lower per OverRank than the limit break
		// sprite; for example with that sprite at y 40 and OverRank 3 it goes to y 10.
		float overMaxHeight = startHeight - limitBreakCount * 10; 
		Vector3 overMaxPos = RefSelectedUnitParameterData.OverMaxLevelSprite.transform.localPosition;
		overMaxPos.y = overMaxHeight;
		RefSelectedUnitParameterData.OverMaxLevelSprite.transform.localPosition = overMaxPos;

		#endregion
	}

	/// <summary>
	/// ボタンのデータ設定
	/// </summary>
	private void SettingButtonData()
	{
		// The equip button needs a chosen equipment, while discard and detach need equipment
		// already on the unit; disabled buttons keep a white label at half alpha.
		bool isOnSelectEquipment = (SelectedEquipmentData != null ? true : false);		// 選択装備がON
		bool isOnAttachEquipment = (SelectedUnitData.UserEquipment != null ? true : false);		// 装備装備はON

		// 装備ボタン
		RefEquipButtonData.Button.isEnabled = isOnSelectEquipment;

		// ボタンラベルの色
		RefEquipButtonData.ButtonLabel.color = (RefEquipButtonData.Button.isEnabled ? Color.white : new Color(1.0f, 1.0f, 1.0f, 0.5f));


		// 廃棄ボタン
		RefDiscardEquipmentButtonData.Button.isEnabled = isOnAttachEquipment;
		RefDiscardEquipmentButtonData.ButtonLabel.color = (RefDiscardEquipmentButtonData.Button.isEnabled ? Color.white : new Color(1.0f, 1.0f, 1.0f, 0.5f));

		// 外すボタン
		RefDetachEquipmentButtonData.Button.isEnabled = isOnAttachEquipment;
		RefDetachEquipmentButtonData.ButtonLabel.color = (RefDetachEquipmentButtonData.Button.isEnabled ? Color.white : new Color(1.0f, 1.0f, 1.0f, 0.5f));
	}

	#endregion

	#region << 判定 >>

	/// <summary>
	/// 選択ユニットボタンの長押し判定
	/// </summary>
	private void SelectUnitButtonKeepPress()
	{
		// Without a pending press the counter stays at zero, so every new press is timed from
		// zero.
		if (!IsWaitStartButtonPress)
		{
			WaitCounter = 0.0f;
			return;
		}

		WaitCounter += Time.deltaTime;
		// Once the held time passes DRConstant.KeepPressing, the flag is cleared before changing
		// scene so the jump happens only once per press.
		if (WaitCounter > DRConstant.KeepPressing)
		{
			IsWaitStartButtonPress = false;

			// ユニット詳細シーンへ移動
			DRCommonUIUtility.ChangeUnitDetailScene("AttachEquipScene", DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData, false);
		}
	}
	#endregion
	#region << 装備表示 >>
	/// <summary>
	/// 装備データの設定
	/// </summary>
	private void SettingAttachedEquipmentData(bool isTweenRefresh = false)
	{

		// チップボタンのイベント
		List<DRCommonUIUtility.IconButtonData> onButtonEventData = new List<DRCommonUIUtility.IconButtonData>();
		// Tapping the attached equipment sends OnEquipmentDetailButtonClick; the list is rebuilt
		// on every call.
		onButtonEventData.Add(DRCommonUIUtility.SettingButtonMessageData("OnEquipmentDetailButtonClick", UIButtonMessage.Trigger.OnClick));

		// データ設定（装備用）
		RefAttachedEquipmentData.SettingEquipmentData(SelectedUnitData.UserEquipment, onButtonEventData);

		// The tween path is used after attach, discard or detach so the change animates; scene
		// start uses the plain refresh.
		if (isTweenRefresh)
		{
			// 装備データをTweenアニメを使用してリフレッシュ
			RefAttachedEquipmentData.TweenRefreshEquipmentUI(true);
		}
		else
		{
			// 装備データをリフレッシュ
			RefAttachedEquipmentData.RefreshEquipmentUI();
		}

		// The costs depend on the attached equipment's DetachCost, so they are recomputed after
		// every redraw of this slot.
		SettingNeedMoney();
	}

	/// <summary>
	///  選択装備データの設定
	/// </summary>
	private void SettingSelectEquipmentData(bool isTweenRefresh = false)
	{
		SelectedEquipmentData = DRTemporaryGameData.FormationEquipmentData.SelectEquipmentData;
		
		// 所持装備がなくなっていたら初期化する
		if (SelectedEquipmentData != null)
		{
			// Looking the selection up again by ID yields null when the equipment manager no
			// longer has it, and the stored selection is then cleared as well.
			SelectedEquipmentData = DRData.DRDataManager.Instance.EquipmentManager.GetUserEquipment(SelectedEquipmentData.ID);

			if (SelectedEquipmentData == null)
			{
				DRTemporaryGameData.FormationEquipmentData.ResetSelectEquipmentData();
			}
		}

		// チップボタンのイベント
		List<DRCommonUIUtility.IconButtonData> onButtonEventData = new List<DRCommonUIUtility.IconButtonData>();

		// With no selection the slot only opens equipment selection on click; with one, a press
		// also opens its detail.
		if (SelectedEquipmentData == null)
        {
        	onButtonEventData.Add(DRCommonUIUtility.SettingButtonMessageData("OnSelectAttachEquipmentButtonClick", UIButtonMessage.Trigger.OnClick));
        }
        else
        {
			onButtonEventData.Add(DRCommonUIUtility.SettingButtonMessageData("OnSelectAttachEquipmentButtonClick", UIButtonMessage.Trigger.OnClick));
			onButtonEventData.Add(DRCommonUIUtility.SettingButtonMessageData("OnEquipmentDetailButtonPress", UIButtonMessage.Trigger.OnPress));
        }

		// データ設定（装備用）
		RefSelectEquipmentData.SettingEquipmentData(SelectedEquipmentData, onButtonEventData);

		if (isTweenRefresh)
		{
			// 装備データをTweenアニメを使用してリフレッシュ
			RefSelectEquipmentData.TweenRefreshEquipmentUI(true);
		}
		else
		{
			// 装備データをリフレッシュ
			RefSelectEquipmentData.RefreshEquipmentUI();
		}
	}
	#endregion

	#region << ポップアップ >>

	#region << 編成上限を超えているかの確認ポップアップ >>

	/// <summary>
	/// 編成上限を超えているかの確認ポップアップ
	/// </summary>
	private bool CheckPartyCostOver()
	{
		// Returns true as soon as one party holding the unit would exceed PartyCostMax after the
		// swap. The party being edited in temporary data is used when it has both main and support
		// lists; otherwise the unit's saved PartyList is checked. Example: main units total 80 and
		// supports 20, giving 100; removing a worn equipment of cost 5 and adding one of cost 12
		// gives 107, over a PartyCostMax of 105 but not of 107.
		int checkPartyCost = 0;                //判定算出用
		bool isPartyCostOver = false;         //コスト上限を超えていたらtrue
		bool IsSupportUnitParty = false;     //相方ユニットなのでtrue

		//------
		//編成中のパーティデータがある時
		if (DRTemporaryGameData.SelectPartyUnitData.PartyUnitList.Count > 0
			&& DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList.Count > 0)
		{

			//---
			// パーティごとに判定
			for (int i = 0; i < DRTemporaryGameData.SelectPartyUnitData.PartyUnitList.Count; i++)
			{
				// Reset for each party, so each party is judged on its own sum.
				checkPartyCost = 0;
				isPartyCostOver = false;
				IsSupportUnitParty = false;

				// 対象ユニット要素がリストにないならcontinuで抜け次に行く
				if (DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[i].Find(data => data != null && data.ID == SelectedUnitData.ID) == null)
					continue;

				//メインパーティ
				for (int j = 0; j < DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[i].Count; j++)
				{
					// エラー回避
					if (DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[i][j] == null)
						continue;

					// メインコストを足す
					checkPartyCost += DRTemporaryGameData.SelectPartyUnitData.PartyUnitList[i][j].TotalCost;
				}

				//サポート
				for (int j = 0; j < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[i].Count; j++)
				{
					// Support units add only their Cost, whereas the main units above add
					// TotalCost.
					for (int k = 0; k < DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[i][j].SupportUnitList.Count; k++)
					{
						// エラー回避
						if (DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[i][j].SupportUnitList[k] == null)
							continue;


						checkPartyCost += DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[i][j].SupportUnitList[k].Cost;

						//相方ユニットならtrue
						if (SelectedUnitData.ID == DRTemporaryGameData.SelectPartyUnitData.SupportUnitDataList[i][j].SupportUnitList[k].ID)
						{
							// When the unit sits in this party as a support, the equipment swap
							// below is not applied to the sum.
							IsSupportUnitParty = true;
						}
					}
				}

				// 相方ユニットじゃない時
				if (!IsSupportUnitParty)
				{
					// 装備している時
					if (SelectedUnitData.UserEquipment != null)
					{
						// Subtracting the worn equipment's cost before adding the new one prices a
						// replacement, not an addition.
						checkPartyCost -= SelectedUnitData.UserEquipment.MasterEquipMent.Cost;
					}

					//装備すると増えるコストの確認
					checkPartyCost += SelectedEquipmentData.MasterEquipMent.Cost;
				}

				// コスト数より高いかどうかの判定
				if (checkPartyCost > DRData.DRDataManager.Instance.UserManager.Player.PartyCostMax) isPartyCostOver = true;

				//超えていたら抜ける
				if (isPartyCostOver) break;
			}
		}
		else
		{
			//パーティユニットが未編成
			if (SelectedUnitData.PartyList.Count <= 0)
				return isPartyCostOver;


			// Saved parties: each main unit j has its own support slots at SupportSlots[j].
			for (int i=0; i<SelectedUnitData.PartyList.Count;i++)
			{
				checkPartyCost = 0;
				//メインパーティ
				for (int j = 0; j < SelectedUnitData.PartyList[i].PlayerUnitList.Count; j++)
				{
					checkPartyCost += SelectedUnitData.PartyList[i].PlayerUnitList[j].TotalCost;

					//サポート
					for (int k = 0; k < SelectedUnitData.PartyList[i].SupportSlots[j].Count; k++)
					{
						// Locked slots and empty slots add nothing to the sum.
						if (!SelectedUnitData.PartyList[i].SupportSlots[j][k].IsReleased)
							continue;

						if (SelectedUnitData.PartyList[i].SupportSlots[j][k].DBData.PlayerUnit == null)
							continue;


						checkPartyCost += SelectedUnitData.PartyList[i].SupportSlots[j][k].DBData.PlayerUnit.Cost;

						//相方ユニットならtrue
						if ( SelectedUnitData.ID == SelectedUnitData.PartyList[i].SupportSlots[j][k].DBData.PlayerUnit.ID)
						{
							IsSupportUnitParty = true;
						}
					}

				}

				// 相方ユニットじゃない時
				if (!IsSupportUnitParty)
				{
					// 装備している時
					if (SelectedUnitData.UserEquipment != null)
					{
						checkPartyCost -= SelectedUnitData.UserEquipment.MasterEquipMent.Cost;
					}

					//装備すると増えるコストの確認
					checkPartyCost += SelectedEquipmentData.MasterEquipMent.Cost;
				}

				// コスト数より高いかどうかの判定
				if (checkPartyCost > DRData.DRDataManager.Instance.UserManager.Player.PartyCostMax) isPartyCostOver = true;

				//超えていたら抜ける
				if (isPartyCostOver) break;
			}
		}

		return (isPartyCostOver);
	}

	#endregion


	/// <summary>
	/// 装着・廃棄・外すの確認ポップアップクリック時の処理
	/// </summary>
	/// <param name="popupBox"></param>
	/// <param name="buttonType"></param>
	private void OnEquipConfirmationPopUpClick(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		// Button1 is Yes and Button2 is No, matching the two-button popups the handlers above
		// create.
		switch (buttonType)
		{
			case DRCommonPopUpUIBase.EButtonType.Button1:
				//　通信を開始
				ButtonClickType = DRPopUpUtility.ButtonClickType.Button1Click;
				{
					//装備装着通信
					DRPutUnitsEquipmentNetworkCtrl putUnitEquipment = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUnitsEquipment) as DRPutUnitsEquipmentNetworkCtrl;
					// The event hands the unit returned on success to the chosen OnSuccess
					// callback.
					DRNetworkEvent<DRData.DRDataPlayerUnitInstance> networkEvent = new DRNetworkEvent<DRData.DRDataPlayerUnitInstance>();

					// One request type serves all three actions; only the equipment ID and the
					// last flag differ: attach sends the chosen equipment's ID with false, discard
					// sends null with true, and detach sends null with false.
					switch (EquipCommunicationType)
					{
						case EquipCommunicationTypeID.AttachEquipment:
							// OnSuccessEquip also clears the equipment selection, so the redraw
							// after the popup closes shows an empty selection slot.
							networkEvent.OnSuccess = OnSuccessEquip;
							networkEvent.OnCloseFatalPopUp = OnCloseFatalErrorPopUp;        //ポップアップが出て固まらないようにする
							putUnitEquipment.Init(
							    SelectedUnitData.ID,              // ユニットID
							    SelectedEquipmentData.ID,         // 装備ID
							    networkEvent,                     // 通信結果
							    false
							);
							break;
						case EquipCommunicationTypeID.DiscardEquipment:
							networkEvent.OnSuccess = OnSuccessDiscardEquipment;
							networkEvent.OnCloseFatalPopUp = OnCloseFatalErrorPopUp;        //ポップアップが出て固まらないようにする
							putUnitEquipment.Init(
							    SelectedUnitData.ID,              // ユニットID
							    null,                             // 装備ID なし
							    networkEvent,                     // 通信結果
							    true
							);
							break;
						case EquipCommunicationTypeID.DetachEquipment:
							networkEvent.OnSuccess = OnSuccessDetachEquip;
							networkEvent.OnCloseFatalPopUp = OnCloseFatalErrorPopUp;        //ポップアップが出て固まらないようにする
							putUnitEquipment.Init(
							    SelectedUnitData.ID,              // ユニットID
							    null,                             // 装備ID なし
							    networkEvent,                     // 通信結果
							    false
							);
							break;
					}

				}
				break;
			// ButtonClickType is recorded before closing, because OnEquipConfirmationPopUpClose
			// redraws only after a Button1 click.
			case DRCommonPopUpUIBase.EButtonType.Button2:
				//　ポップアップを閉じる
				ButtonClickType = DRPopUpUtility.ButtonClickType.Button2Click;
				DRPopUpUtility.Close(EquipConfirmationSetting);
				break;
		}
	}

	/// <summary>
	/// 装備数上限時の確認ポップアップクリック時の処理
	/// </summary>
	/// <param name="popupBox"></param>
	/// <param name="buttonType"></param>
	private void OnEquipSaleConfirmationPopUpClick(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		switch (buttonType)
		{
			// Yes on the count-limit popup closes it and opens the sale list through
			// GotoUnitSelectScene; no request is sent.
			case DRCommonPopUpUIBase.EButtonType.Button1:
				//　ポップアップを閉じる
				ButtonClickType = DRPopUpUtility.ButtonClickType.Button1Click;
				DRPopUpUtility.Close(EquipConfirmationSetting);

				//ユニット選択に飛ばす
				GotoUnitSelectScene();
				break;
			case DRCommonPopUpUIBase.EButtonType.Button2:
				//　ポップアップを閉じる
				ButtonClickType = DRPopUpUtility.ButtonClickType.Button2Click;
				DRPopUpUtility.Close(EquipConfirmationSetting);
				break;
		}
	}

	/// <summary>
	/// 装着・廃棄・外すの確認ポップアップが閉じた後の処理
	/// </summary>
	private void OnEquipConfirmationPopUpClose()
	{
		// No or back leaves the screen as it was; only after a Yes click, normally followed by a
		// success callback that stored the new unit, is the screen redrawn.
		if (ButtonClickType != DRPopUpUtility.ButtonClickType.Button1Click)
		{
			return;
		}

		//ユニット情報の設定
		SettingSelectedUnitData();

		switch (EquipCommunicationType)
		{
			// Attach: the effect uses the chosen equipment's icon, and the selection slot is
			// redrawn, now empty because OnSuccessEquip reset the selection.
			case EquipCommunicationTypeID.AttachEquipment:
				// アニメーション開始
				RefAttachEquipmentEffectManager.StartAttachEffect(RefSelectEquipmentData.RefEquipmentParameterData.EquipmentIconTexture, this);

				// 選択装備欄をTweenアニメで再表示
				SettingSelectEquipmentData(true);

				break;
			case EquipCommunicationTypeID.DiscardEquipment:
				// 装備欄をTweenアニメで再表示
				SettingAttachedEquipmentData(true);
				break;
			// Detach: the attached slot redraws now and again when the effect manager calls
			// RefreshAttachedEquipmentData at the end of its move.
			case EquipCommunicationTypeID.DetachEquipment:
				// アニメーション開始
				RefDetachEquipmentEffectManager.StartDetachEffect(RefAttachedEquipmentData.RefEquipmentParameterData.EquipmentIconTexture, this);

				// 装備欄をTweenアニメで再表示
				SettingAttachedEquipmentData(true);

				break;
		}

		//ボタン設定
		SettingButtonData();
	}

	/// <summary>
	/// 装備装着成功時
	/// </summary>
	/// <param name="unitData"></param>
	void OnSuccessEquip(DRData.DRDataPlayerUnitInstance unitData)
	{
		// 選択対象ユニットデータ更新
		DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData = unitData;

		// 装備選択リセット
		DRTemporaryGameData.FormationEquipmentData.ResetSelectEquipmentData();

		// ポップアップを閉じる
		DRPopUpUtility.Close(EquipConfirmationSetting);
	}

	/// <summary>
	/// 装備外し成功時
	/// </summary>
	/// <param name="unitData"></param>
	void OnSuccessDetachEquip(DRData.DRDataPlayerUnitInstance unitData)
	{
		// 選択対象ユニットデータ更新
		DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData = unitData;

		// ポップアップを閉じる
		DRPopUpUtility.Close(EquipConfirmationSetting);
	}

	/// <summary>
	/// 装備廃棄成功時
	/// </summary>
	/// <param name="unitData"></param>
	void OnSuccessDiscardEquipment(DRData.DRDataPlayerUnitInstance unitData)
	{
		// 選択対象ユニットデータ更新
		DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData = unitData;

		// ポップアップを閉じる
		DRPopUpUtility.Close(EquipConfirmationSetting);

		//装備破棄
		SysGame.Sound.PlaySE("SE_Cmn_Delete_Equip");
	}

	/// <summary>
	/// 通信エラー時にポップアップが残って止まらない様にする
	/// </summary>
	void OnCloseFatalErrorPopUp()
	{
		DRPopUpUtility.Close(EquipConfirmationSetting);
	}

	#endregion

	#region << 計算 >>

	/// <summary>
	/// 装備の着脱に必要な金額の計算
	/// </summary>
	private void SettingNeedMoney()
	{
		//初期化
		NeedMoneyValue = 0;
		DetachNeedMoneyValue = 0;

		// The attach cost is priced from what RefSelectEquipmentData holds: its EquippingCost plus
		// the DetachCost of equipment the unit already wears. Example: EquippingCost 300 with a
		// worn DetachCost of 100 gives 400; with nothing worn it stays 300; with no selection it
		// is 0.
		if (RefSelectEquipmentData.GetEquipmentData() != null)
		{
			//装着金額の取得
			NeedMoneyValue = RefSelectEquipmentData.GetEquipmentData().MasterEquipMent.EquippingCost;
			
			//装着しているのあったら加算
			if (SelectedUnitData.UserEquipment != null)
			{
				NeedMoneyValue += SelectedUnitData.UserEquipment.MasterEquipMent.DetachCost;
			}

		}

		//装備しているか
		if (SelectedUnitData.UserEquipment != null)
		{
			//外す際の金額取得
			DetachNeedMoneyValue = SelectedUnitData.UserEquipment.MasterEquipMent.DetachCost;
		}


		//所持金と必要金額の比較
		IsShortageGold = NeedMoneyValue > DRData.DRDataManager.Instance.EconomyManager.Gold ? true : false;
		// Gold equal to the cost is enough; only a strictly larger cost counts as a shortage.
		IsShortageGoldDetach = DetachNeedMoneyValue > DRData.DRDataManager.Instance.EconomyManager.Gold ? true : false;


		// Colour and alpha are reset because Update may have left the tween colour on the label
		// from an earlier shortage.
		RefAttachEquipNeedMoneyLabel.color = Color.white;
		RefAttachEquipNeedMoneyLabel.alpha = 1.0f;
		RefAttachEquipNeedMoneyLabel.text = NeedMoneyValue.ToString();


		RefDetachEquipNeedMoneyLabel.color = Color.white;
		RefDetachEquipNeedMoneyLabel.alpha = 1.0f;
		RefDetachEquipNeedMoneyLabel.text = DetachNeedMoneyValue.ToString();

		if (IsShortageGold)
		{
			// Red is only the first shortage colour; Update replaces it with the shared tween
			// colour from the next frame on.
			RefAttachEquipNeedMoneyLabel.color = new Color(1.0f, 0.0f, 0.0f, 1.0f);
		}

		if (IsShortageGoldDetach)
		{
			RefDetachEquipNeedMoneyLabel.color = new Color(1.0f, 0.0f, 0.0f, 1.0f);
		}

	}
	#endregion


}
