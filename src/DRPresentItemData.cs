/*
 * One present-box row that shows either a present or yell with a receive button, or a serial code
 * with its code label and store link, depending on which setter ran last. Receiving checks stamina
 * for yells and holding room for units and equipment, then sends a receive request for this
 * present alone. Its success shows a one-button system popup whose close goes back to the list
 * manager, and refreshes the home badge.
 */
using UnityEngine;
using System.Collections.Generic;
using static DRConstant;

/// <summary>
/// プレゼントボックスのリスト1行分（プレゼント・応援・シリアルコード）
/// </summary>
public class DRPresentItemData : MonoBehaviour
{
	/// <summary>スライドイン演出で動かす親</summary>
	public Transform RefTweenParentTransform;

	public UILabel RefItemNameLabel;
	public UILabel RefMessageLabel;
	public UILabel RefLimitPeriodLabel;
	public UITexture RefItemIconTexture;
	public GameObject RefRecieveButtonObj;

	/// <summary>シリアルコード表示用</summary>
	public GameObject RefSerialObj;
	public UILabel RefSerialCodeLabel;

	private DRData.DRDataPresent PresentData;
	private DRData.DRSerialCode SerialData;
	private DRPresentListManager PresentListManager;

	private DRCommonPopUpMessageBox.Settings ItemRecievePopUpSetting;

	/// <summary>プレゼント（応援）を設定する</summary>
	public void SetPresentItemData(DRData.DRDataPresent presentData, DRPresentListManager manager)
	{
		PresentData = presentData;
		PresentListManager = manager;

		if (RefSerialObj != null)
		{
			RefSerialObj.SetActive(false);
		}
		// Present rows show the receive button and hide the serial block; SetSerialData does the
		// opposite.
		RefRecieveButtonObj.SetActive(true);

		RefItemNameLabel.text = DRCommonUIUtility.GetRewardDataName(PresentData.Reward);
		RefMessageLabel.text = PresentData.Message;
		// Without an expiry time the label shows the "none" text instead of a date.
		RefLimitPeriodLabel.text = PresentData.TimeExpires.HasValue ?
			string.Format(Localization.Get("Common_Period"), PresentData.TimeExpires.Value.ToString("MM/dd HH:mm")) :
			Localization.Get("Common_None");

		DRUtility.AsyncLoadAssetBundle(DetailedAssetBundleType.TexItem, PresentData.Reward, RefItemIconTexture);
	}

	/// <summary>シリアルコードを設定する</summary>
	public void SetSerialData(DRData.DRSerialCode serialData, DRPresentListManager manager)
	{
		SerialData = serialData;
		PresentListManager = manager;
		// With PresentData cleared, OnRecieveButtonClick does nothing on a serial row.
		PresentData = null;

		if (RefSerialObj != null)
		{
			RefSerialObj.SetActive(true);
		}
		RefRecieveButtonObj.SetActive(false);

		RefItemNameLabel.text = SerialData.Title;
		RefMessageLabel.text = SerialData.Content;
		RefMessageLabel.fontSize = SerialData.FontSize;
		RefLimitPeriodLabel.text = string.Format(Localization.Get("Common_Period"), SerialData.ExpiredAt.ToString("MM/dd HH:mm"));
		if (RefSerialCodeLabel != null)
		{
			RefSerialCodeLabel.text = SerialData.Code;
		}
	}

	/// <summary>シリアルコードの連携先ストアを開く</summary>
	public void OnSerialStoreButtonClick()
	{
		// Nothing opens when the serial code has no store URL.
		if (!string.IsNullOrEmpty(SerialData.StoreUrl))
		{
			Application.OpenURL(SerialData.StoreUrl);
		}
	}

	/// <summary>受け取りボタン。所持数を超える場合は確認してから受け取る</summary>
	public void OnRecieveButtonClick()
	{
		if (PresentData == null)
		{
			return;
		}

		// On the yell tab only the stamina check runs; the unit and equipment holding check below
		// applies to the other tabs.
		if (PresentListManager.GetNowListTypeID() == DRPresentListManager.ListTypeID.Yell)
		{
			// スタミナが最大以上の場合は応援を受け取れない
			if (DRData.DRDataManager.Instance.UserManager.Player.Stamina >= DRData.DRDataManager.Instance.UserManager.Player.StaminaMax)
			{
				// Stamina equal to the maximum, for example 100 of 100, also blocks, and only an
				// alert is shown.
				DRPopUpUtility.CreateAlertPopup(string.Empty, Localization.Get("GiftBox_Yell_Not_Receive_Message"), Localization.Get("Common_Close"), DRCommonPopUpFrameBase.EButtonStyle.Blue, DRCommonPopUpUIBase.EPriorityLevel.Game);
				return;
			}
		}
		else if ((PresentData.Reward.Type == DRData.ERewardType.Unit && DRCommonUIUtility.CheckGetUnitNumOver(PresentData.Reward.Amount)) ||
			(PresentData.Reward.Type == DRData.ERewardType.Equipment && DRCommonUIUtility.CheckGetEquipmentNumOver(PresentData.Reward.Amount)))
		{
			// When a unit or equipment reward would go over the holding limit, the alert text is
			// chosen by reward type, and receiving continues only from the alert's callback.
			string message = (PresentData.Reward.Type == DRData.ERewardType.Unit) ? Localization.Get("GiftBox_AlertMessage") : Localization.Get("GiftBox_AlertMessage_Equipment");
			PresentListManager.CreateAlertPopUp(message, () =>
			{
				// The callback receives only while the list manager's IsStartGetPresent is true.
				if (PresentListManager.IsStartGetPresent)
				{
					OnCommunicationGetPresent();
				}
			});
			return;
		}

		OnCommunicationGetPresent();
	}

	/// <summary>受け取り通信開始（このプレゼント1件）</summary>
	private void OnCommunicationGetPresent()
	{
		PresentListManager.SaveScrollBarPosition();
		var comm = DRCommunicationManager.StartCommunication(ECommunicationType.PutUserPresentsReceive) as DRPutUserPresentReceiveNetworkCtrl;
		// The request carries a single ID, the present of this row.
		var receiveReqs = new List<long> { PresentData.ID };
		comm.Init(receiveReqs, new DRNetworkEvent<DRPutUserPresentReceiveNetworkCtrl.Result>()
		{
			OnSuccess = OnSuccess,
		});
	}

	private void OnSuccess(DRPutUserPresentReceiveNetworkCtrl.Result result)
	{
		string message;
		if (PresentData.Reward.Type == DRData.ERewardType.Item)
		{
			DRData.DRRewardItem itemData = PresentData.Reward as DRData.DRRewardItem;
			// In both branches a non-empty server Alert replaces the localized text. Item rewards
			// show the item's name, and other rewards show the reward name and amount.
			message = string.IsNullOrEmpty(result.Alert) ? string.Format(Localization.Get("GiftBox_ItemRecieve_Message_Item"), DRCommonUIUtility.GetRewardItemName(itemData)) : result.Alert;
		}
		else
		{
			message = string.IsNullOrEmpty(result.Alert) ? string.Format(Localization.Get("GiftBox_ItemRecieve_Message"), PresentData.Reward.Name, PresentData.Reward.Amount.ToString()) : result.Alert;
		}

		if (PresentData.Reward.Type == DRData.ERewardType.Ticket)
		{
			// Receiving a ticket sets the ticket check key back to 0.
			DRPlayerPrefs.SetInt(DRCommonUIUtility.TicketGetCheckSaveKey, 0);
		}

		// The back key acts as the single button. System priority places the popup in the system
		// root at depth 600 or above, over normal and game popups, and closing it calls the list
		// manager.
		ItemRecievePopUpSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
		ItemRecievePopUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
		ItemRecievePopUpSetting.Message = message;
		ItemRecievePopUpSetting.Button1Text = Localization.Get("GiftBox_RecievePopUp_Btn");
		ItemRecievePopUpSetting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
		ItemRecievePopUpSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
		ItemRecievePopUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
		ItemRecievePopUpSetting.OnCloseDelegate = PresentListManager.OnRecievePopUpClose;
		DRPopUpUtility.Add(ItemRecievePopUpSetting);

		// The badge refresh runs right after the popup is added, without waiting for it to close.
		DRSharedUIUtility.ChangeHomeBadge();
	}
}
