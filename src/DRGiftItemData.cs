/*
 * Shows one gift-box entry and claims it. SettingGiftItemData must run first: it stores the
 * present and the owning DRGiftBoxManager, fills the labels and icon, and shows the expiry. On a
 * click, unit and equipment rewards are checked against holding limits. If storage is already
 * full, an alert stops the claim. If the reward would only overflow, a warning popup appears, and
 * its close callback starts the request when the manager allows it. A successful request queues a
 * result popup. Closing that popup either closes the gift box or asks the manager to rebuild its
 * entries.
 */
using UnityEngine;
using System.Collections.Generic;
using static DRConstant;

public class DRGiftItemData : MonoBehaviour
{
    /// <summary>아이템 이름 Label</summary>
    public UILabel ItemNameLabel;

    /// <summary>보내는 사람 타이틀 Label</summary>
    public UILabel GiftTitleLabel;

    /// <summary>선물 받을 수 있는 기간</summary>
    public UILabel GiftRecieveLimitPeriodLabel;

    /// <summary>아이템 Icon Texture</summary>
    public UITexture ItemIconTexture;

    /// <summary>
    /// Rebuilt on every successful claim in OnSuccess; its close delegate leads back to
    /// OnItemRecievePopUpClose.
    /// </summary>
    private DRCommonPopUpMessageBox.Settings ItemRecievePopUpSetting;
    /// <summary>
    /// The present shown by this entry; every handler reads it, so it must be set through
    /// SettingGiftItemData before any button is used.
    /// </summary>
    private DRData.DRDataPresent PresentData;

    /// <summary>
    /// Owner of the list, used for the warning popup, the IsStartGetPresent check, and closing or
    /// rebuilding the gift box.
    /// </summary>
    private DRGiftBoxManager GiftBoxManager;

    /// <summary>Gift Item Data 정보를 설정 한다.</summary>
    /// <param name="presentData"></param>
    /// <param name="giftBoxManager"></param>
    public void SettingGiftItemData(DRData.DRDataPresent presentData, DRGiftBoxManager giftBoxManager)
    {
        this.PresentData = presentData;
        this.GiftBoxManager = giftBoxManager;
        // Runs after both fields are assigned, because it reads PresentData to fill the title,
        // icon and name.
        this.InitializeGiftData();

        // Expiry is optional; with no value the localized "none" text replaces a date.
        if (this.PresentData.TimeExpires.HasValue)
        {
            System.DateTime giftRecieveLimitDate = this.PresentData.TimeExpires
                .Value;
            // The expiry is shown as month/day with 24-hour time and no year, placed into the
            // localized Common_Period pattern.
            this.GiftRecieveLimitPeriodLabel.text = string.Format(Localization.Get("Common_Period"), giftRecieveLimitDate.ToString("MM/dd HH:mm"));
        }
        else
        {
            this.GiftRecieveLimitPeriodLabel.text = Localization.Get("Common_None");
        }
    }

    /// <summary>유닛 버튼 클릭시 처리</summary>
    public void OnItemRecieveButtonClick()
    {
        // Full when the owned count has reached the maximum; for example, 100 owned with a maximum
        // of 100 counts as full.
        bool IsUnitFullCount = DRData.DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Count >= DRData.DRDataManager.Instance.UnitManager.UnitCountMyMax; // 최대 보유 갯수가 이미 내 유닛 갯수보다 작거나 같다면 받을 수 없다. 미리 체크 한다.

        // Stays false when EquipmentCountMyMax has no value, so with no equipment limit the
        // equipment is never treated as full.
        bool IsEquipmentFullCount = false;
        if (DRData.DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax != null)
        {
            // Compares the count returned for EEquipmentState.OFF with the limit, using the same
            // reached-or-over rule as units.
            IsEquipmentFullCount = DRData.DRDataManager.Instance.EquipmentManager.GetEquipedUnitCount(DRData.EEquipmentState.OFF) >= DRData.DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax.Value;
        }

        // 유닛이 선물로 받아왔지만, 게임상 보유 갯수가 다 찼을 경우.
        // 상점에서 Unit이 선물로 일어왔을 경우에 나타나게 된다.
        if (this.PresentData.Reward.Type == DRData.ERewardType.Unit)
        {
            // Reached only when CheckGetUnitNumOver reports that taking Reward.Amount units goes
            // over the limit; otherwise the claim goes straight to the request below.
            if (DRCommonUIUtility.CheckGetUnitNumOver(this.PresentData.Reward.Amount))
            {
                // Storage is already full, so a system-priority alert is shown and no request is
                // sent.
                if (IsUnitFullCount)
                {
                    DRPopUpUtility.CreateAlertPopup(string.Empty, Localization.Get("GiftBox_Already_UnitOver"), Localization.Get("Common_Yes"), DRCommonPopUpFrameBase.EButtonStyle.Green, DRCommonPopUpUIBase.EPriorityLevel.System, null);
                    return;
                }

                // The request waits until the warning closes, and it is sent only if the manager's
                // IsStartGetPresent is true at that moment, so the warning can end without a
                // claim.
                DRCommonPopUpUIBase.OnCloseDelegateType ClosedAlertMessage = () =>
                {
                    if (this.GiftBoxManager.IsStartGetPresent == true)
                    {
                        this.OnCommunicationGetPresent();
                    }
                };
                this.GiftBoxManager.CreateAlertPopUp(Localization.Get("GiftBox_AlertMessage"), ClosedAlertMessage);
                return;
            }
        }
        else if (this.PresentData.Reward.Type == DRData.ERewardType.Equipment)
        {
            // Same flow as the unit branch, with the equipment-specific messages.
            if (DRCommonUIUtility.CheckGetEquipmentNumOver(this.PresentData.Reward.Amount))
            {
                if (IsEquipmentFullCount)
                {
                    DRPopUpUtility.CreateAlertPopup(string.Empty, Localization.Get("GiftBox_Already_EquipmentOver"), Localization.Get("Common_Yes"), DRCommonPopUpFrameBase.EButtonStyle.Green, DRCommonPopUpUIBase.EPriorityLevel.System, null);
                    return;
                }

                DRCommonPopUpUIBase.OnCloseDelegateType ClosedAlertMessage = () =>
                {
                    if (this.GiftBoxManager.IsStartGetPresent == true)
                    {
                        this.OnCommunicationGetPresent();
                    }
                };
                this.GiftBoxManager.CreateAlertPopUp(Localization.Get("GiftBox_AlertMessage_Equipment"), ClosedAlertMessage);

                return;
            }
        }

        //정상적이라면 여기를 실행한다.
        this.OnCommunicationGetPresent();
    }


    /// <summary>팝업 뒤에 있는 팝업을 열어주는 처리. 첫번째 팝업이 닫힐 때에 호출되는 부분</summary>
    public void OnItemRecievePopUpClose()
    {
        // After a claim, the whole gift box is closed once the economy's PresentBox is empty;
        // otherwise the manager rebuilds the entries for the remaining presents.
        if (DRData.DRDataManager.Instance.EconomyManager.PresentBox.Count <= 0)
        {
            DRPopUpUtility.Close(this.GiftBoxManager.Settings);
        }
        else
        {
            this.GiftBoxManager.CreateGiftItemData();
        }
    }

    /// <summary>Gift 데이터를 초기화 한다.</summary>
    private void InitializeGiftData()
    {
        this.GiftTitleLabel.text = this.PresentData.Message;
        // The icon loads asynchronously, so the labels can appear before the texture.
        DRUtility.AsyncLoadAssetBundle(DRConstant.DetailedAssetBundleType.TexItem, this.PresentData.Reward, this.ItemIconTexture);
        this.ItemNameLabel.text = DRCommonUIUtility.GetRewardDataName(this.PresentData.Reward);
    }

    /// <summary> Item 수령 처리 커뮤니케이션 시작</summary>
    private void OnCommunicationGetPresent()
    {
        // The request carries a one-element list holding only this present's ID.
        var presentReceiveCtrl = DRCommunicationManager.StartCommunication(ECommunicationType.PutUserPresentsReceive) as DRPutUserPresentReceiveNetworkCtrl;
        var receiveReqs = new List<long> { this.PresentData.ID };
        presentReceiveCtrl.Init(receiveReqs, new DRNetworkEvent<DRPutUserPresentReceiveNetworkCtrl.Result>()
        {
            OnSuccess = this.OnSuccess,
            OnCloseFatalPopUp = this.OnCloseFatalErrorPopUp,
        });
    }

    /// <summary>선물 수락 Communication 성공할 경우 처리하는 부분.</summary>
    /// <param name="result"></param>
    private void OnSuccess(DRPutUserPresentReceiveNetworkCtrl.Result result)
    {
        string getRewardMessage = string.Empty;

        if (this.PresentData.Reward.Type == DRData.ERewardType.Item)
        {
            DRData.DRRewardItem itemData = this.PresentData.Reward as DRData.DRRewardItem;
            // A non-empty server Alert replaces the localized text. Item rewards are named through
            // GetRewardItemName after a cast to DRRewardItem.
            getRewardMessage = string.IsNullOrEmpty(result.Alert) ? string.Format(Localization.Get("GiftBox_ItemRecieve_Message_Item"), DRCommonUIUtility.GetRewardItemName(itemData)) : result.Alert;
        }
        else
        {
            // Other reward types use the reward's Name and Amount in the generic message.
            getRewardMessage = string.IsNullOrEmpty(result.Alert) ? string.Format(Localization.Get("GiftBox_ItemRecieve_Message"), this.PresentData.Reward.Name, this.PresentData.Reward.Amount.ToString()) : result.Alert;
        }

        this.ItemRecievePopUpSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();
        // The popup has one green button, and the back key acts as that button, so both paths run
        // OnItemRecievePopUpClose.
        this.ItemRecievePopUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
        this.ItemRecievePopUpSetting.Message = getRewardMessage;
        this.ItemRecievePopUpSetting.Button1Text = Localization.Get("GiftBox_RecievePopUp_Btn");
        this.ItemRecievePopUpSetting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
        this.ItemRecievePopUpSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
        this.ItemRecievePopUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
        this.ItemRecievePopUpSetting.OnCloseDelegate = this.OnItemRecievePopUpClose;
        DRPopUpUtility.Add(this.ItemRecievePopUpSetting);

        // Refreshes the home badge after a present has been claimed.
        DRSharedUIUtility.ChangeHomeBadge();
    }

    /// <summary>네트워크 FatalError 팝업을 닫을 떄 처리</summary>
    private void OnCloseFatalErrorPopUp()
    {
        // A fatal network error closes the whole gift box through the manager's popup settings.
        DRPopUpUtility.Close(this.GiftBoxManager.Settings);
    }
}
