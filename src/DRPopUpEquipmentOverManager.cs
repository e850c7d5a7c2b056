/*
 * Handles the buttons of the equipment-over warning popup: expanding equipment capacity with magic
 * stones, going to the attach selection scene, or going to the unit sale selection. Expansion
 * first checks the server cap. It then compares the expansion cost for this platform with the
 * stones owned, and opens a purchase confirmation, a not-enough-stones confirmation, or a notice
 * when payment is disabled. Each confirmation's click handler stores the clicked button in
 * ButtonClickType, and its close callback acts on that stored value. A confirmed purchase posts a
 * shop exchange and shows a success alert. Closing that alert moves on once the count fits the new
 * cap.
 */
using UnityEngine;

public class DRPopUpEquipmentOverManager : MonoBehaviour
{
	/// <summary>
	/// PopUpオブジェクト
	/// </summary>
	public GameObject PurchaseMagicStonePopUpObj;

	/// <summary>
	/// どちらのボタンが押されたか
	/// </summary>
	private DRPopUpUtility.ButtonClickType ButtonClickType;

	/// <summary>
	/// 石購入確認ポップアップの設定
	/// </summary>
	private DRCommonPopUpMessageBox.Settings PurchasePopUpSetting;

	/// <summary>
	/// 所持魔法石不足ポップアップの設定
	/// </summary>
	private DRCommonPopUpMessageBox.Settings InsufficientPopUpSetting;

	/// <summary>
	/// プラットフォームに応じてジェムセット情報を取得するためのキー情報
	/// </summary>
	private DRData.EPlatformType TempPlatformType;

	/// <summary>
	/// The settings this warning popup was registered with. Every path that closes the warning
	/// passes this to DRPopUpUtility.Close.
	/// </summary>
	public DRCommonPopUpUIBase.Settings Settings { get; set; }

	/// <summary>
	/// Set by DREquipmentOverManager when it creates this popup. The purchase popup's close
	/// delegate needs it to show the warning again.
	/// </summary>
	public DREquipmentOverManager EquipmentOverManager { get; set; }

	private void OnEnable()
	{
		// The platform type is the key into ProductExpansionEquipmentsDict. Platforms other than
		// iPhone and Android, such as the editor, use the iOS entry.
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			TempPlatformType = DRData.EPlatformType.iOS;
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			TempPlatformType = DRData.EPlatformType.Android;
		}
		else
		{
			TempPlatformType = DRData.EPlatformType.iOS;
		}
	}

	/// <summary>
	/// 装備枠拡張ボタン押下
	/// </summary>
	public void OnExtensionButtonClick()
	{
		// 所持数が、装備描写上限数の場合は動作しない
		if (DRData.DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax != null)
		{
			// When the server cap is already reached, only an alert is shown. For example, a
			// server max of 500 and an own max of 500 stop here. If EquipmentCountMyMax is null
			// this check is skipped.
			if (DRData.DRDataManager.Instance.EquipmentManager.EquipmentCountServerMax <= DRData.DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax.Value)
			{
				string titleString   = Localization.Get("MagicStoneShop_EquipmentExpansionOver");
				string button1String = Localization.Get("Common_Close");

				DRPopUpUtility.CreateAlertPopup(string.Empty, titleString, button1String, DRCommonPopUpFrameBase.EButtonStyle.Blue, DRCommonPopUpUIBase.EPriorityLevel.System);
				return;
			}
		}

		// 拡張するのに必要な魔法石数を取得する
		int extensionCost = DRData.DRDataManager.Instance.EconomyManager.ProductExpansionEquipmentsDict[TempPlatformType].Cost;
		
		// 現在所持している魔法石が足りるかどうか確認する
		if (DRData.DRDataManager.Instance.EconomyManager.MagicStones >= extensionCost)
		{
			// 問題ないのでまずはポップアップを表示して確認を取る
			string titleString   = string.Empty;
			// The message is filled with the amount the product adds and the current own maximum,
			// in that order.
			string messageString = string.Format(Localization.Get("MagicStoneShop_PopUpEquipment"), 
			                                     DRData.DRDataManager.Instance.EconomyManager.ProductExpansionEquipmentsDict[TempPlatformType].Item.Amount.ToString(),
			                                     DRData.DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax.ToString());
			string button1String = Localization.Get("MagicStoneShop_PopUpEquipment_Btn_Yes");
			string button2String = Localization.Get("MagicStoneShop_PopUpEquipment_Btn_No");

			// The click handler and the close handler are separate. OnPurchasePopUpButtonClick
			// stores the choice, and OnPurchasePopUpClose acts on it.
			PurchasePopUpSetting = DRPopUpUtility.CreateTowButtonMessageBoxPopup(titleString, 
			                                                                     messageString,
			                                                                     button1String,
			                                                                     button2String,
			                                                                     DRCommonPopUpUIBase.EBackKeyButtonType.Button2,
			                                                                     DRCommonPopUpUIBase.EPriorityLevel.System,
			                                                                     OnPurchasePopUpButtonClick,
			                                                                     OnPurchasePopUpClose);

			DRPopUpUtility.Add(PurchasePopUpSetting);
		}
		else
		{
			//課金が封鎖されているかどうかで分岐する
			if (!DRData.DRDataManager.Instance.ParameterManager.UserParameters.DisablePayment)
			{
				// 所持魔法石が足りないのでポップアップを表示
				string titleString   = Localization.Get("UnitCheck_PurchaseMagicStone_PopUpTitle");			// 魔法石足りない	ポップアップタイトル
				string messageString = Localization.Get("UnitCheck_PurchaseMagicStone_PopUpMessage");			// 魔法石足りない	ポップアップ説明文
				string button1String = Localization.Get("Common_Yes");											// はいボタン
				string button2String = Localization.Get("Common_No");											// いいえボタン

				InsufficientPopUpSetting = DRPopUpUtility.CreateTowButtonMessageBoxPopup(titleString, 
				                                                                         messageString,
				                                                                         button1String,
				                                                                         button2String,
				                                                                         DRCommonPopUpUIBase.EBackKeyButtonType.Button2,
				                                                                         DRCommonPopUpUIBase.EPriorityLevel.System,
				                                                                         OnInsufficientPopUpButtonClick,
				                                                                         OnInsufficientPopUpClose);

				DRPopUpUtility.Add(InsufficientPopUpSetting);
			}
			else
			{
				// 課金封鎖されているので通知
				string titleString   = Localization.Get("UnitCheck_PurchaseMagicStone_PopUpTitle");						// 魔法石足りない	ポップアップタイトル
				string messageString = Localization.Get("UnitCheck_PurchaseMagicStone_PopUpNotifyMessage");				// 魔法石足りない	ポップアップ説明文(通知用)
				string button1String = Localization.Get("Common_Close");
				
				DRPopUpUtility.CreateAlertPopup(titleString, messageString, button1String, DRCommonPopUpFrameBase.EButtonStyle.Blue, DRCommonPopUpUIBase.EPriorityLevel.System);
			}
		}
	}

	/// <summary>
	/// 装備外しボタン押下
	/// </summary>
	public void OnAttachEquipButtonClick()
	{
		// ガチャの一時的な選択物を削除する
		DRTemporaryGameData.GachaResultData.RemovePresents();

		// 装備選択情報を削除する
		DRTemporaryGameData.FormationEquipmentData.SelectEquipmentData = null;
		// Both selection fields are cleared so the selection scene opens with nothing preselected.
		DRTemporaryGameData.FormationEquipmentData.SelectAttachEquipTargetUnitData = null;

		// Prepares the attach-equipment selection list with FormationTopScene as the scene to
		// return to, then changes scene and closes this warning.
		DREquipmentSelectUIUtility.SetUpEquipmentSelectUI(DREquipmentSelectUIUtility.ListTypeID.SelectAttachEquipment, "FormationTopScene", "Formation_EquipmentSelect_Select");
		DRCommonUIUtility.ChangeScene("EquipmentSelectScene");

		//PopUpを閉じる
		DRPopUpUtility.Close(Settings);
	}

	/// <summary>
	/// 売却ボタン押下
	/// </summary>
	public void OnSaleButtonClick()
	{
		// ガチャの一時的な選択物を削除する
		DRTemporaryGameData.GachaResultData.RemovePresents();
		// Clears the stored scroll position, the unit sale data and the equipment sale list before
		// the unit list is set up in sale mode.
		DRTemporaryGameData.FormationEquipmentData.ResetPreviousScrollData();
		DRTemporaryGameData.SaleUnitData.ResetSaleUnitData();
		DRTemporaryGameData.FormationEquipmentData.SaleEquipmentDataList.Clear();

		DRFormationDataListUIUtility.SetUpUnitSelectUI(DRFormationDataListUIUtility.ListTypeID.Unit, DRFormationDataListUIUtility.UITypeID.SaleUnitSelect, 
		                                               DRFormationDataListUIUtility.SelectTypeID.Sale, "FormationTopScene", "Common_Sale");

		// 売却シーンチェンジ
		DRCommonUIUtility.ChangeScene("UnitSelectScene");

		//PopUpを閉じる
		DRPopUpUtility.Close(Settings);
	}

	/// <summary>
	/// 石購入確認ポップアップボタン
	/// </summary>
	/// <param name="popupBox">ポップアップボックス</param>
	/// <param name="buttonType">ボタンタイプ</param>
	private void OnPurchasePopUpButtonClick(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		// Closes the confirmation and records the choice. ButtonClickType is written after Close
		// is called, so the close callback sees the new value only if it runs after this handler
		// returns. Other button types leave the earlier value in place.
		switch (buttonType)
		{
			case DRCommonPopUpUIBase.EButtonType.Button1:
				DRPopUpUtility.Close(PurchasePopUpSetting);
				ButtonClickType = DRPopUpUtility.ButtonClickType.Button1Click;
				break;
			case DRCommonPopUpUIBase.EButtonType.Button2:
				DRPopUpUtility.Close(PurchasePopUpSetting);
				ButtonClickType = DRPopUpUtility.ButtonClickType.Button2Click;
				break;
		}
	}
	
	/// <summary>
	/// 石購入確認ポップアップクローズ
	/// </summary>
	private void OnPurchasePopUpClose()
	{
		switch (ButtonClickType)
		{
			case DRPopUpUtility.ButtonClickType.Button1Click:
				// Only a Yes choice starts the exchange. The communication object is cast to
				// DRPostShopExchangeNetworkCtrl and set up with this platform's expansion product
				// ID.
				DRPostShopExchangeNetworkCtrl networkCtrl = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PostShopExchange) as DRPostShopExchangeNetworkCtrl;
				// 通信基底クラス
				DRNetworkEventDefault networkEvent = new DRNetworkEventDefault();
				networkEvent.OnSuccess = new DRNetworkEventDefault.SuccessEvent(OnSuccessPutShopExchangeComplete);
				// If the communication ends in a fatal error popup, closing that popup also closes
				// this warning.
				networkEvent.OnCloseFatalPopUp = new DRNetworkEventBase.OnCloseEvent(OnCloseFatalErrorPopUp);

				// 初期化
				networkCtrl.Init(DRData.DRDataManager.Instance.EconomyManager.ProductExpansionEquipmentsDict.DRGetValue(TempPlatformType).ID, 1, networkEvent);
				break;
			case DRPopUpUtility.ButtonClickType.Button2Click:
				break;
		}
	}

	/// <summary>
	/// PopUp閉じる通信成功
	/// </summary>
	private void OnSuccessPutShopExchangeComplete()
	{
		//成功message作成
		string messageString = string.Empty;
		string button1String = string.Empty;
		// EquipmentCountMyMax is read after the exchange succeeded and is inserted into the
		// success message.
		messageString = string.Format(Localization.Get("MagicStoneShop_PopUpEquipmentSuccess"), DRData.DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax);
		button1String = Localization.Get("MagicStoneShop_PopUpEquipmentSuccess_OK");

		// 全てPopUpが閉じたらチェック用のポップアップを出す
		DRPopUpUtility.CreateAlertPopup(string.Empty, messageString, button1String, DRCommonPopUpFrameBase.EButtonStyle.Green, DRCommonPopUpUIBase.EPriorityLevel.System, OnPurchaseCheckPopUpClose);
	}

	/// <summary>
	/// 致命的なエラーポップアップ閉じる通信失敗
	/// </summary>
	private void OnCloseFatalErrorPopUp()
	{
		// closeする
		DRPopUpUtility.Close(Settings);
	}

	/// <summary>
	/// 購入終了装備リミットチェック窓でのクローズ
	/// </summary>
	private void OnPurchaseCheckPopUpClose()
	{
		// 所持数が、装備描写上限数の場合は動作しない
		if (DRData.DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax != null)
		{
			// If the count returned for EEquipmentState.OFF is still at or above the new maximum,
			// the warning stays open. For example, a count of 505 against a new max of 510 moves
			// on.
			if (DRData.DRDataManager.Instance.EquipmentManager.GetEquipedUnitCount(DRData.EEquipmentState.OFF) >= DRData.DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax.Value)
			{
				return;
			}
		}

		//一部機能遷移処理
		string nextSceneName = DRTemporaryGameData.UnitCheckData.UnitOverNextSceneName;

		// If ChangeSceneWithUnitOverCheck returns true it has handled the move and the warning is
		// only closed. Otherwise UnitOverNextSceneName is pushed with a dark fade before the
		// warning closes.
		if (DRCommonUIUtility.ChangeSceneWithUnitOverCheck(nextSceneName))
		{
			DRPopUpUtility.Close(Settings);
		}
		else
		{
			DRSceneTransCtrl.Inst.PushScene(nextSceneName, DRFadeManager.FadeType.DarkFade, true, false);
			// closeする
			DRPopUpUtility.Close(Settings);
		}
	}

	/// <summary>
	/// 所持魔法石不足ポップアップボタン
	/// </summary>
	/// <param name="popupBox">ポップアップボックス</param>
	/// <param name="buttonType">ボタンタイプ</param>
	private void OnInsufficientPopUpButtonClick(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
	{
		// Works like OnPurchasePopUpButtonClick and shares the same ButtonClickType field, so only
		// the most recent confirmation's choice is stored.
		switch (buttonType)
		{
			case DRCommonPopUpUIBase.EButtonType.Button1:
				DRPopUpUtility.Close(InsufficientPopUpSetting);
				ButtonClickType = DRPopUpUtility.ButtonClickType.Button1Click;
				break;
			case DRCommonPopUpUIBase.EButtonType.Button2:
				DRPopUpUtility.Close(InsufficientPopUpSetting);
				ButtonClickType = DRPopUpUtility.ButtonClickType.Button2Click;
				break;
		}
	}
	
	/// <summary>
	/// 所持魔法石不足ポップアップクローズ
	/// </summary>
	private void OnInsufficientPopUpClose()
	{
		switch (ButtonClickType)
		{
			case DRPopUpUtility.ButtonClickType.Button1Click:
				// The warning is closed before the purchase popup is created. It comes back
				// through that popup's close delegate.
				DRPopUpUtility.Close(Settings);
				CreatePurchaseMagicStonePopup();
				break;
			case DRPopUpUtility.ButtonClickType.Button2Click:
				break;
		}
	}

	/// <summary>
	/// 魔法石の購入ポップアップPrefabを作成する
	/// </summary>
	private void CreatePurchaseMagicStonePopup()
	{
		GameObject PopUpObj = DRUtility.Instantiate(PurchaseMagicStonePopUpObj, this.gameObject.transform);

		// ポップポッップの設定
		DRPopUpOriginalBox.Settings PopupSettings            = DRPopUpUtility.GetDefaultOriginalPopupSettings();
		PopupSettings.Panel                                  = PopUpObj.GetComponent<UIPanel>();
		PopupSettings.CenterPanel                            = false;
		PopupSettings.Location                               = new Vector2(0.0f, 5.0f);
		// System priority matches the alerts and confirmations this class opens.
		PopupSettings.PriorityLevel                          = DRCommonPopUpUIBase.EPriorityLevel.System;


		// 破棄する時に生成し直す、再生成用のデリゲート
		PopupSettings.OnCloseDelegate = () =>
		{
			// Closing the purchase popup, whether stones were bought or not, shows the
			// equipment-over warning again through the DREquipmentOverManager that created this
			// popup.
			EquipmentOverManager.ReCreatePopUp();
		};

		DRPopUpPurchaseMagicStoneManager Manager = PopUpObj.GetComponent<DRPopUpPurchaseMagicStoneManager>();
		Manager.Settings = PopupSettings;
		
		// PopUpマネージャーにPopUp登録
		DRPopUpUtility.Add(PopupSettings);
	}
}
