/*
 * Shows the player's pending presents as a scrolling list of pooled rows and claims them in bulk.
 * CreateGiftItemData returns the previous rows to the pool, sorts presents newest first and spawns
 * up to 50 rows stacked downward. OnAllRecieveButtonClick totals the unit and equipment rewards.
 * If receiving them would go over a limit, it shows a Yes/No alert whose close callback sends the
 * request only when Yes was pressed; otherwise it sends at once. OnCommunicationGetPresent posts
 * at most 10 present IDs. OnSuccess shows a result popup, and closing it either closes the window
 * when the box is empty or rebuilds the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using PathologicalGames;

public class DRGiftBoxManager : DRPopUpWindowBase
{
    /// <summary>
    /// Row prefab spawned from the "GiftItemDataPool" pool; each copy needs a DRGiftItemData
    /// component, which is looked up on every spawned row.
    /// </summary>
    public GameObject RefGiftItemDataObj;
    public UIScrollBar RefScrollBar;

    /// <summary>
    /// Row i is placed at y = StartHeight - ListHeight * i, so with the defaults the third row (i =
    /// 2) sits at 190 - 260 = -70.
    /// </summary>
    public float StartHeight = 190f;
    public float ListHeight = 130f;
    /// <summary>
    /// Rows currently spawned, kept so they can be despawned back to the pool before the next
    /// rebuild.
    /// </summary>
    private List<GameObject> GiftBoxItemList = new List<GameObject>();

    private float NowHeight = 190f;
    /// <summary>
    /// Settings of the latest result popup, replaced on every successful receive.
    /// </summary>
    private DRCommonPopUpMessageBox.Settings AllRecievePopUpSetting;
    private int HeightCount;
    /// <summary>
    /// Set to false when the alert opens and to true only by its Button1 (Yes); the alert's close
    /// callback reads it to decide whether to send the request.
    /// </summary>
    public bool IsStartGetPresent { get; set; }

    private void Start()
    {
        this.CreateGiftItemData();
    }

    private void Update()
    {
        // The Android back button closes the window the same way the close button does.
        if (base.IsPushingAndroidBackButton())
        {
            this.OnCloseButtonClick();
        }
    }

    public void OnCloseButtonClick()
    {
        DRPopUpUtility.Close(this.Settings);
    }

    public void OnAllRecieveButtonClick()
    {
        List<DRData.DRDataPresent> presentList = new List<DRData.DRDataPresent>(DRData.DRDataManager.Instance.EconomyManager.PresentBox.Values);

        int unitCount = 0;
        int equipmentCount = 0;

        // Only Unit and Equipment rewards are counted, each by its Amount; for example, two unit
        // presents of amount 1 and 3 give unitCount 4.
        for (int i = 0; i < presentList.Count; i++)
        {
            if (presentList[i].Reward.Type == DRData.ERewardType.Unit)
            {
                unitCount += presentList[i].Reward.Amount;
            }
            if (presentList[i].Reward.Type == DRData.ERewardType.Equipment)
            {
                equipmentCount += presentList[i].Reward.Amount;
            }
        }

        // True when the owned units already reach the maximum; this only picks which alert text is
        // shown.
        bool isArmorUnit = (DRData.DRDataManager.Instance.UnitManager.PlayerUnitOwnedDict.Count >= DRData.DRDataManager.Instance.UnitManager.UnitCountMyMax);
        bool isArmorEquipment;
        {
            // With no equipment maximum set, equipment is treated as not full; the count compared
            // is GetEquipedUnitCount with the OFF state.
            int? nullable = DRData.DRDataManager.Instance.EquipmentManager.EquipmentCountMyMax;
            isArmorEquipment = nullable.HasValue ? (DRData.DRDataManager.Instance.EquipmentManager.GetEquipedUnitCount(DRData.EEquipmentState.OFF) >= nullable.Value) : false;
        }

        // The alert appears only when the incoming totals would overflow; the text then names
        // whichever limit is already reached, or falls back to the generic alert when neither is
        // full yet.
        if (DRCommonUIUtility.CheckGetUnitNumOver(unitCount) || DRCommonUIUtility.CheckGetEquipmentNumOver(equipmentCount))
        {
            string message = string.Empty;

            if (isArmorUnit && isArmorEquipment)
            {
                message = Localization.Get("GiftBox_Already_UnitAndEquipmentOver_AllRecieve");
            }
            else if (isArmorUnit)
            {
                message = Localization.Get("GiftBox_Already_UnitOver_AllRecieve");
            }
            else if (isArmorEquipment)
            {
                message = Localization.Get("GiftBox_Already_EquipmentOver_AllRecieve");
            }
            else
            {
                message = Localization.Get("GiftBox_AlertMessage");
            }

            // Runs when the alert closes by any button, so it sends only if Yes set
            // IsStartGetPresent.
            DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate = delegate()
            {
                if (this.IsStartGetPresent)
                {
                    this.OnCommunicationGetPresent();
                }
            };

            this.CreateAlertPopUp(message, closeDelegate);
            // Returning here defers the request until the player has answered the alert.
            return;
        }

        this.OnCommunicationGetPresent();
    }

    public void CreateGiftItemData()
    {
        // Each rebuild scrolls the list back to the top.
        RefScrollBar.value = 0;

        SpawnPool pool = PoolManager.Pools["GiftItemDataPool"];

        // Old rows go back to the pool before the list is cleared; otherwise they would stay
        // spawned with no reference to them.
        for (int i = 0; i < GiftBoxItemList.Count; i++)
        {
            pool.Despawn(GiftBoxItemList[i].transform);
        }
        GiftBoxItemList.Clear();

        NowHeight = StartHeight;

        HeightCount = 0;
        Transform newItem;
        List<DRData.DRDataPresent> presentList = new List<DRData.DRDataPresent>(DRData.DRDataManager.Instance.EconomyManager.PresentBox.Values);
        // Compare(d2, d1) reverses the usual order, so the newest TimeReceived comes first.
        presentList.Sort(
            delegate(DRData.DRDataPresent gift1, DRData.DRDataPresent gift2)
                {
                    DateTime d1 = gift1.TimeReceived;
                    DateTime d2 = gift2.TimeReceived;

                    return DateTime.Compare(d2, d1);
                });

        // At most 50 rows are shown: 73 presents give 50 rows, 12 give 12.
        int maxCount = 50 < presentList.Count ? 50 : presentList.Count;
        for (int i = 0; i < maxCount; i++)
        {
            newItem = pool.Spawn(RefGiftItemDataObj.transform);
            newItem.localPosition = new Vector3(0f, NowHeight - (ListHeight * HeightCount), 0f);

            newItem.gameObject.GetComponent<DRGiftItemData>().SettingGiftItemData(presentList[i], this);

            GiftBoxItemList.Add(newItem.gameObject);
            HeightCount++;
        }

    }

    /// <summary>
    /// Close callback of the result popup: an empty present box closes the whole window, otherwise
    /// the list is rebuilt from the current present data.
    /// </summary>
    public void OnRecievePopUpClose()
    {
        if (DRData.DRDataManager.Instance.EconomyManager.PresentBox.Count <= 0)
        {
            DRPopUpUtility.Close(this.Settings);
        }
        else
        {
            CreateGiftItemData();
        }
    }

    /// <summary>
    /// Builds a two-button popup where Button2 is also the back-key button; IsStartGetPresent is
    /// reset first, so No or back leaves it false.
    /// </summary>
    public void CreateAlertPopUp(String message, DRCommonPopUpUIBase.OnCloseDelegateType closeDelegate)
    {
        this.IsStartGetPresent = false;

        var PopupSettings = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

        DRCommonPopUpFrameBase.OnClickDelegateType OnClickDelegate;
        OnClickDelegate = delegate(DRCommonPopUpFrameBase popupBox, DRCommonPopUpUIBase.EButtonType buttonType)
        {
            if (buttonType == DRCommonPopUpUIBase.EButtonType.Button1)
            {
                this.IsStartGetPresent = true;
            }
            // Either button closes the popup, after which the caller's OnCloseDelegate runs.
            DRPopUpUtility.Close(PopupSettings);
        };

        PopupSettings.Location = new Vector2(0f, 0f);
        PopupSettings.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
        PopupSettings.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.Two;
        PopupSettings.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
        PopupSettings.Button1Text = Localization.Get("Common_Yes");
        PopupSettings.Button2Style = DRCommonPopUpFrameBase.EButtonStyle.Blue;
        PopupSettings.Button2Text = Localization.Get("Common_No");
        PopupSettings.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button2;
        PopupSettings.Message = message;
        PopupSettings.MessageSize = 24;
        PopupSettings.OnClickDelegate = OnClickDelegate;
        PopupSettings.OnCloseDelegate = closeDelegate;
        DRPopUpUtility.Add(PopupSettings);
    }

    //=================
    //Communication
    //=================
    private void OnCommunicationGetPresent()
    {
        // The controller is created first and only given the ID list and callbacks by Init at the
        // end.
        DRPutUserPresentReceiveNetworkCtrl Sender = DRCommunicationManager.StartCommunication(DRConstant.ECommunicationType.PutUserPresentsReceive, false, false) as DRPutUserPresentReceiveNetworkCtrl;

        List<DRData.DRDataPresent> presentList = new List<DRData.DRDataPresent>(DRData.DRDataManager.Instance.EconomyManager.PresentBox.Values);
        // Same newest-first order as the displayed list, so the IDs come from the newest presents.
        presentList.Sort(
            delegate(DRData.DRDataPresent gift1, DRData.DRDataPresent gift2)
            {
                DateTime d1 = gift1.TimeReceived;
                DateTime d2 = gift2.TimeReceived;
                return DateTime.Compare(d2, d1);
            });

        List<long> List_Present = new List<long>();
        // Looks at no more than the 50 newest presents and stops once 10 IDs are collected;
        // skipped Yell items do not count, so if 3 of the 13 newest are Yell items, the other 10
        // are sent.
        int maxCount = 50 < presentList.Count ? 50 : presentList.Count;
        for (int i = 0; i < maxCount; i++)
        {
            if (List_Present.Count >= 10)
            {
                break;
            }
            
            if (presentList[i].Reward.Type == DRData.ERewardType.Item) //予防線
            {
                // The cast relies on every Item-type reward being a DRRewardItem.
                DRData.DRRewardItem item = presentList[i].Reward as DRData.DRRewardItem;
                if (item.Item.Type == DRData.EItemType.Yell)
                {
                    continue;
                }
            }

            List_Present.Add(presentList[i].ID);
        }
        

        DRNetworkEvent<DRPutUserPresentReceiveNetworkCtrl.Result> Event = new DRNetworkEvent<DRPutUserPresentReceiveNetworkCtrl.Result>();
        // A fatal error goes to OnCloseFatalErrorPopUp, which closes this window.
        Event.OnSuccess = OnSuccess;
        Event.OnCloseFatalPopUp = OnCloseFatalErrorPopUp;

        Sender.Init(List_Present, Event);
    }

    /// <summary>
    /// Both branches set the same popup options and differ only in the message; a non-zero reward
    /// count is formatted into the message text, and the home badge is refreshed in either case.
    /// </summary>
    private void OnSuccess(DRPutUserPresentReceiveNetworkCtrl.Result result)
    {
        AllRecievePopUpSetting = DRPopUpUtility.GetDefaultPopupMessageBoxSettings();

        if (result.Rewards.Count > 0)
        {
            AllRecievePopUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
            AllRecievePopUpSetting.Message = string.Format(Localization.Get("GiftBox_AllRecieve_Message"), result.Rewards.Count.ToString());
            AllRecievePopUpSetting.Button1Text = Localization.Get("GiftBox_RecievePopUp_Btn");
            AllRecievePopUpSetting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
            AllRecievePopUpSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
            AllRecievePopUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
            AllRecievePopUpSetting.OnCloseDelegate = OnRecievePopUpClose;

            DRPopUpUtility.Add(AllRecievePopUpSetting);
        }
        else
        {
            AllRecievePopUpSetting.NumberOfButtons = DRCommonPopUpUIBase.EButtonNumber.One;
            AllRecievePopUpSetting.Message = Localization.Get("GiftBox_Zero_Recieve");
            AllRecievePopUpSetting.Button1Text = Localization.Get("GiftBox_RecievePopUp_Btn");
            AllRecievePopUpSetting.Button1Style = DRCommonPopUpFrameBase.EButtonStyle.Green;
            AllRecievePopUpSetting.BackButtonType = DRCommonPopUpUIBase.EBackKeyButtonType.Button1;
            AllRecievePopUpSetting.PriorityLevel = DRCommonPopUpUIBase.EPriorityLevel.System;
            AllRecievePopUpSetting.OnCloseDelegate = OnRecievePopUpClose;

            DRPopUpUtility.Add(AllRecievePopUpSetting);
        }

        DRSharedUIUtility.ChangeHomeBadge();
    }

    /// <summary>
    /// Closing the fatal error popup also closes the gift box window.
    /// </summary>
    private void OnCloseFatalErrorPopUp()
    {
        DRPopUpUtility.Close(this.Settings);
    }
}
